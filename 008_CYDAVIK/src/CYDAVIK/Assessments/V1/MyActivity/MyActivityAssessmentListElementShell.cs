/*
 * Stands in for an assessment row and creates the full MyActivityAssessmentListElement only while
 * the row is visible, destroying it again when it becomes invisible. Build gives the element
 * navigation and result-window callbacks from the services wrapper, plus BuildActivities.
 * BuildActivities later fills the element's content with one row per assigned activity and inserts
 * "assess again" buttons. AssessmentData, the icon and the disabled parent should be set before
 * the shell first becomes visible, because each Build reads them.
 */
using CYDAVIK.Assessments.Utils;
using CYDAVIK.KrakenIoc.Core.V1;
using CYDAVIK.WebServices.V1;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace CYDAVIK.Assessments.V1.MyActivity
{
    public class MyActivityAssessmentListElementShell : MonoBehaviour
    {

        public MyActivityAssessmentData AssessmentData;

        #region Instance Members

        private GameObject _myActivityActivityPrefab;

        private GameObject _assessAgainPrefab;

        private GameObject _myActivityAssessmentPrefab;

        private IAssessmentServicesWrapper _servicesWrapper;

        private Sprite _icon;

        private MyActivityAssessmentListElement _element;
        #endregion

        /// <summary>
        /// Passed on to every activity row built here, so filtering can move rows into a disabled
        /// container.
        /// </summary>
        public Transform DisabledParentTransfom { get; set; }

        #region Lifecycle

        private void Awake()
        {
            _myActivityActivityPrefab = Resources.Load("MyActivityActivityListElementShell") as GameObject;
            _assessAgainPrefab = Resources.Load("AssessAgain") as GameObject;
            _myActivityAssessmentPrefab = Resources.Load("MyActivityAssessmentListElement") as GameObject;
            // Resolved from the AssessmentContext container instead of through injection.
            _servicesWrapper = Context.GetContext<AssessmentContext>().Container.Resolve<IAssessmentServicesWrapper>();
        }
        #endregion

        #region Instance Methods

        /// <summary>
        /// The icon is cached so that elements rebuilt later still get it; a live element is
        /// updated at once.
        /// </summary>
        public void SetIcon(Sprite icon)
        {
            _icon = icon;

            if (_element != null)
            {
                _element.SetIcon(icon);
            }
        }

        private void Build()
        {
            var obj = Instantiate(_myActivityAssessmentPrefab, transform);
            _element = obj.GetComponent<MyActivityAssessmentListElement>();
            obj.NormalizeNewPanel();

            if (_icon != null)
            {
                _element.SetIcon(_icon);
            }

            // The element only sees delegates: a skill-link click navigates to the skill index for
            // the id, and a details click opens the result window.
            _element.Setup(AssessmentData, _servicesWrapper.AssessmentNavigationService.NavigateToMyActivitySkillIndex,_servicesWrapper.AssessmentModalService.ShowResultWindow);
            _element.SetBuildAction(BuildActivities);
        }

        private void BuildActivities(MyActivityAssessmentData assessmentData, Transform parent)
        {
            // A null list builds nothing. ReassessPositions is read without a null check, so it
            // must be set whenever AssignedActivities is.
            if (assessmentData.AssignedActivities == null)
            {
                return;
            }
            // Copied into a local variable so each button's lambda captures this assessment's id.
            int id = assessmentData.Id;
            int reassessList = 0;
            // reassessList walks ReassessPositions in order, and a button is added after activity
            // i only when the next position equals i. For example, [1,3] with 5 activities puts
            // buttons after activities 1 and 3. Positions must be ascending: with [3,1], the
            // button after 3 never comes, because the pointer waits at 3 and the later 1 is never
            // reached.
            for (int i = 0; i < assessmentData.AssignedActivities.Count; i++)
            {
                var activity = assessmentData.AssignedActivities[i];
                BuildActivity(activity, assessmentData.Id, parent);

                // Build assessAgain button
                if (assessmentData.ReassessPositions.Length > 0 && reassessList < assessmentData.ReassessPositions.Length && assessmentData.ReassessPositions[reassessList] == i)
                {
                    var reassessObject = BuildAssessAgain(parent);

                    reassessObject.SetupLink(() => AssessAgain(id));
                    reassessList++;
                }
            }
        }

        protected void BuildActivity(ActivityData activity, int id, Transform parent)
        {
            // Null activities are skipped but still take up an index that reassess positions count
            // against.
            if (activity != null)
            {
                var obj = Instantiate(_myActivityActivityPrefab, parent);
                obj.NormalizeNewPanel();
                obj.name = activity.Name;
                var element = obj.GetComponent<MyActivityActivityListElementShell>();
                element.Label = activity.Name;
                element.AssessmentId = id;
                element.ActivityInfo = activity;
                element.DisabledParentTransfom = DisabledParentTransfom;
            }
        }

        protected MyActivityAssessAgainElement BuildAssessAgain(Transform parentTransform)
        {
            var obj = Instantiate(_assessAgainPrefab, parentTransform);
            obj.NormalizeNewPanel();
            return obj.GetComponent<MyActivityAssessAgainElement>();
        }

        private void AssessAgain(int id)
        {
            _servicesWrapper.AssessmentNavigationService.NavigateToAssessmentExperience(id);
        }

        /// <summary>
        /// The element is told first so it can hide its content; destroying it discards every built
        /// activity row, and the next visibility rebuilds them from scratch.
        /// </summary>
        private void OnBecomeInvisible()
        {
            if (_element != null)
            {
                _element.SendMessage("OnBecomeInvisible", SendMessageOptions.DontRequireReceiver);
                Destroy(_element.gameObject);
                _element = null;
            }
        }

        private void OnBecomeVisible()
        {
            if(_element == null)
            {
                Build();
            }
        }

        #endregion
    }
}
