/*
 * Displays one assessment row: a clickable name, an optional icon, and a score element created
 * from a resource prefab in Awake. Setup stores the data and two callbacks. A click on the name
 * passes the assessment id to the first callback. A click on the score details passes the id as a
 * string, plus true, to the second. Visibility messages sent with SendMessage show or hide the
 * content container, and the stored build action fills that container the first time the row
 * becomes visible.
 */
using System;
using CYDAVIK.Assessments.Utils;
using CYDAVIK.PA.V1;
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.Assessments.V1.MyActivity
{
    public class MyActivityAssessmentListElement : MonoBehaviour
    {

        #region Inspector Properties

        [SerializeField]
        private Image _icon;

        [SerializeField]
        private TMPro.TMP_Text _label;

        [SerializeField]
        private TMProLinkProcessor _assessmentLink;

        [SerializeField]
        private Transform _content;

        [SerializeField]
        private Transform _scoreContainer;

        #endregion

        #region Instance Members

        private MyActivityActivityScoreElement _myActivityActivityScore;

        /// <summary>
        /// Makes the build action run at most once per instance; hiding the row does not reset it,
        /// so built content is only hidden and shown again.
        /// </summary>
        private bool _hasBuiltActivities = false;

        public MyActivityAssessmentData AssessmentData;

        private Action<MyActivityAssessmentData, Transform> _buildActivitiesAction;

        private Action<int> _goToSKillIndexAction;
        private Action<string, bool> _detailLinkClickAction;
        #endregion

        #region Unity Lifecycle

        private void Awake()
        {
            // The "ScoreContainer" prefab must carry a MyActivityActivityScoreElement; otherwise
            // Setup and OnDestroy fail on a null score element.
            var scoreObject = Instantiate(Resources.Load("ScoreContainer"), _scoreContainer) as GameObject;
            _myActivityActivityScore = scoreObject.GetComponent<MyActivityActivityScoreElement>();
        }

        /// <summary>
        /// Removes the same method handlers that Setup added, so the link processors keep no
        /// reference to a destroyed row.
        /// </summary>
        private void OnDestroy()
        {
            _detailLinkClickAction = null;
            _goToSKillIndexAction = null;
            _myActivityActivityScore.RemoveLink(OnDetailsLinkClicked);
            if (_assessmentLink != null)
            {
                _assessmentLink.OnTMProLinkClick -= OnSkillLinkClicked;
            }
        }

        #endregion

        #region Instance Methods

        public void Setup(MyActivityAssessmentData assessmentData, Action<int> linkClickAction, Action<string, bool> detailLinkClickAction)
        {
            AssessmentData = assessmentData;
            _goToSKillIndexAction = linkClickAction;
            _detailLinkClickAction = detailLinkClickAction;

            // Wraps the name in a TMP link tag so the link processor reports clicks on it;
            // OnSkillLinkClicked ignores the link index it receives.
            _label.text = string.Format("<link=\\\"1\\\">{0}</link>", AssessmentData.Name);

            // Each call adds another subscription, so calling Setup twice makes each click invoke
            // the callbacks twice.
            _assessmentLink.OnTMProLinkClick += OnSkillLinkClicked;
            _myActivityActivityScore.SetupText(AssessmentData.PreviousInstanceScore, AssessmentData.PreviousInstanceProficiencyLevel);
            _myActivityActivityScore.SetupLink(OnDetailsLinkClicked);
        }

        private void OnSkillLinkClicked(int i)
        {
            if (_goToSKillIndexAction != null)
            {
                _goToSKillIndexAction.Invoke(AssessmentData.Id);
            }
        }

        private void OnDetailsLinkClicked(int index)
        {
            if (_detailLinkClickAction != null)
            {
                _detailLinkClickAction.Invoke(AssessmentData.Id.ToString(), true);
            }
        }

        public void SetIcon(Sprite icon)
        {
            _icon.sprite = icon;
            _icon.gameObject.SetActive(true);
        }

        public void SetBuildAction(Action<MyActivityAssessmentData,Transform> buildAction)
        {
            _buildActivitiesAction = buildAction;
        }

        /// <summary>
        /// Children are told first so nested rows can react before the container is deactivated;
        /// the child count check skips the broadcast when nothing has been built yet.
        /// </summary>
        private void OnBecomeInvisible()
        {
            if (_content != null)
            {
                if (_content.childCount > 0)
                {
                    _content.BroadcastMessage("OnBecomeInvisible", SendMessageOptions.DontRequireReceiver);
                }
                _content.gameObject.SetActive(false);
            }
        }

        private void OnBecomeVisible()
        {
            if (_content != null)
            {
                _content.gameObject.SetActive(true);
            }

            if (!_hasBuiltActivities && _buildActivitiesAction != null)
            {
                // The flag is set before the action runs, so the action cannot start a second
                // build if it triggers visibility again.
                _hasBuiltActivities = true;
                _buildActivitiesAction.Invoke(AssessmentData, _content);
            }
        }

        #endregion
    }
}
