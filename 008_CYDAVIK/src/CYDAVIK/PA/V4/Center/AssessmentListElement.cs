/*
 * Fills one assessment row of the assessment center list from an AssessmentData record and reports
 * button presses as events that carry the assessment id. Build sets the title, description, icon
 * and styling, numbers non-full rows by their parent's position, and sizes the row through the
 * LayoutElement above it. The icon arrives later from an asset bundle through OnBundleLoaded.
 * Subclasses for unstarted, in-progress and completed rows extend Build, wire their own buttons to
 * the protected click handlers, and override the analytics hooks that each handler calls before
 * raising its event. AddHighlight may be called after Build to place a highlight behind the row
 * and make it taller.
 */
using System;
using CYDAVIK.Assessments.V1;
using CYDAVIK.Assessments.V1.Utils;
using CYDAVIK.IOC.V1.Assets;
using CYDAVIK.KrakenIoc.Core.V1;
using CYDAVIK.PA.V1;
using CYDAVIK.PA.V3;
using CYDAVIK.PA.V4.Center;
using MovementEffects;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.PA.V4.Center
{
    public class AssessmentListElement : MonoBehaviour
    {
        #region Constants
        /// <summary>
        /// Bundle that holds every row's icon sprite; each row looks up its own sprite by the
        /// record's IconName.
        /// </summary>
        public const string ICON_BUNDLE_NAME = @"assessments_icons_white";

        /// <summary>
        /// Resources path of the highlight prefab that AddHighlight instantiates.
        /// </summary>
        private const string HIGHLIGHT_PREFAB = "AssessmentCenter/AssessmentsList/RecommendedHighlight";
        #endregion

        #region Variables

        [Header("Common")]
        [SerializeField]
        protected TextMeshProUGUI _assessmentTitleLabel;
        /// <summary>
        /// Title font sizes and colours: the Individual pair is used for rows whose scope is not
        /// "full", and the Full pair for scope "full".
        /// </summary>
        [SerializeField]
        private int _titleFontIndividual;
        [SerializeField]
        private int _titleFontFull;
        [SerializeField]
        private Color _titleColorIndividual;
        [SerializeField]
        private Color _titleColorFull;

        [SerializeField]
        protected Image _assessmentIcon;
        [SerializeField]
        protected TextMeshProUGUI _descriptionLabel;
        [SerializeField]
        private TMProLinkProcessor _moreInfoButton;
        [SerializeField]
        protected Button _takeAssessmentButton;

        [Header("Size")]
        [SerializeField]
        protected float _minHeight;
        [SerializeField]
        protected float _heightMinusDescriptionLabel;
        /// <summary>
        /// Extra height that SetHeight adds while a highlight exists; the next field is extra
        /// height for full-scope rows.
        /// </summary>
        [SerializeField]
        protected float _additonalHeightFromHighlight;
        [SerializeField]
        protected float _addtionalHeightForFull;
        /// <summary>
        /// AddHighlight moves the row up by this amount, and for full rows it sets the row's left
        /// offset to the x value below.
        /// </summary>
        [SerializeField]
        protected float _posYShiftForHighlight;
        [SerializeField]
        protected float _posXShiftForFullHighlight;

        /// <summary>
        /// Copied from the record in Build and sent with every event and analytics call.
        /// </summary>
        protected int _assessmentId;
        protected string _assessmentName;
        protected string _iconLink;

        /// <summary>
        /// Set to true when Build sees scope "full"; AddHighlight and SetHeight read it afterwards.
        /// </summary>
        private bool _fullAssessment;

        /// <summary>
        /// Instance created by AddHighlight; a non-null value means a highlight is present and
        /// blocks a second one.
        /// </summary>
        private GameObject _highlight;

        /// <summary>
        /// Shared by all rows and resolved from PAContext's container the first time a row with an
        /// icon is built, so PAContext must exist by then.
        /// </summary>
        private static IBundleResolver BundleResolver = null;

        /// <summary>
        /// Markup overrides for the div and p tags, passed to ParseMarkup when the description is
        /// built.
        /// </summary>
        private static Assessments.V1.Utils.HtmlTextParser.HtmlTextParserOverride[] _overrides = new Assessments.V1.Utils.HtmlTextParser.HtmlTextParserOverride[]
        {
            new Assessments.V1.Utils.HtmlTextParser.HtmlTextParserOverride()
            {
                TextToReplace = "div",
            },
            new Assessments.V1.Utils.HtmlTextParser.HtmlTextParserOverride()
            {
                TextToReplace = "p",
            }
        };
        #endregion

        #region delegates
        /// <summary>
        /// Each event is raised with the assessment id; the last three pass it as a string, and
        /// FullReportButtonClicked always passes false as its flag. Build clears all five events at
        /// its end, so subscribers must attach after Build returns.
        /// </summary>
        public event Action<int> StartAssessmentButtonClicked;
        public event Action<int> ResetAssessmentButtonClicked;
        public event Action<string, bool> FullReportButtonClicked;
        public event Action<string> LessonsButtonClicked;
        public event Action<string> MoreInfoButtonClicked;
        #endregion

        #region Callbacks
        /// <summary>
        /// Each handler calls its analytics hook first and raises its event only when something is
        /// subscribed. The take button is wired in Build; the reset, full report and lessons
        /// handlers are wired by subclasses.
        /// </summary>
        protected void OnTakeAssessmentButtonClicked()
        {
            SendAnalyticsAssessmentButton();
            if (StartAssessmentButtonClicked != null)
                StartAssessmentButtonClicked(_assessmentId);
        }
        protected void OnResetButtonClicked()
        {
            SendAnalyticsResetButton();
            if (ResetAssessmentButtonClicked != null)
                ResetAssessmentButtonClicked(_assessmentId);
        }
        protected void OnFullReportButtonClicked()
        {
            SendAnalyticsFullReportButton();
            if (FullReportButtonClicked != null)
                FullReportButtonClicked(_assessmentId.ToString(), false);
        }
        protected void OnLessonsButtonClicked()
        {
            SendAnalyticsLessonsButton();
            if (LessonsButtonClicked != null)
                LessonsButtonClicked(_assessmentId.ToString());
        }
        /// <summary>
        /// The link's int argument is ignored; the event sends the assessment id instead.
        /// </summary>
        protected void OnMoreInfoButtonClicked(int foo)
        {
            SendAnalyticsMoreInfoButton();
            if (MoreInfoButtonClicked != null)
                MoreInfoButtonClicked(_assessmentId.ToString());
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Overrides should call this first, as the subclasses do, because it stores the id and
        /// name their analytics use.
        /// </summary>
        public virtual void Build(AssessmentData data)
        {
            _assessmentId = data.Id;
            _assessmentName = data.Name;

            _assessmentTitleLabel.text = data.Name;

            // Rows whose scope is not "full" get a More Info link appended in TextMesh Pro link
            // markup; full rows show the description alone.
            string description = data.ShortDescription.ParseMarkup(_overrides);
            if(data.Scope != "full")
            {
                description += " <link=\"assessment1\"><color=#1F9DE9FF><u>More Info</u></color></link>";
            }
            _descriptionLabel.text = description;


            if (!string.IsNullOrEmpty(data.IconName))
            {
                // One-time lookup, shared by all rows.
                if(BundleResolver == null)
                    BundleResolver = Context.GetContext<PAContext>().Container.Resolve<IBundleResolver>();

                // Stored so that OnBundleLoaded, which may run later, knows which sprite to take
                // from the bundle.
                _iconLink = data.IconName;
                BundleResolver.LoadBundle(ICON_BUNDLE_NAME, OnBundleLoaded);
            }
            else
            {
                // Without an icon name, no bundle is loaded and the icon stays as the prefab set
                // it.
                UnityEngine.Debug.Log("No Icon information specified for " + data.Name);
            }

            if (data.Scope.Equals("full"))
            {
                _assessmentTitleLabel.alignment = TextAlignmentOptions.MidlineLeft;
                _assessmentTitleLabel.fontSize = _titleFontFull;
                _assessmentTitleLabel.color = _titleColorFull;

                _fullAssessment = true;

                // Keeps the More Info object's x position and sets its y to 0.
                _moreInfoButton.GetComponent<RectTransform>().anchoredPosition = new Vector2(_moreInfoButton.GetComponent<RectTransform>().anchoredPosition.x, 0);
            }
            else
            {
                // Rows are numbered from the parent's sibling index using integer division, so two
                // siblings share a number: index 0 or 1 gives "1. ", index 2 or 3 gives "2. ", and
                // index 4 gives "3. ". The division already yields a whole number, so CeilToInt
                // has nothing to round.
                _assessmentTitleLabel.text = string.Format("{0}. {1}", Mathf.CeilToInt(transform.parent.GetSiblingIndex() / 2 + 1), _assessmentTitleLabel.text);

                _assessmentTitleLabel.fontSize = _titleFontIndividual;
                _assessmentTitleLabel.color = _titleColorIndividual;
            }

            _takeAssessmentButton.onClick.AddListener(OnTakeAssessmentButtonClicked);

            _moreInfoButton.OnTMProLinkClick += OnMoreInfoButtonClicked;

            // Runs after the description and the full flag are set, because SetHeight reads both.
            SetHeight();
            ClearListeners();
        }

        /// <summary>
        /// adds recommended highlight graphics to the object
        /// </summary>
        public void AddHighlight()
        {
            // A second call only logs a warning and changes nothing.
            if (_highlight != null)
            {
                CYDAVIK.Core.Utils.V2.CYDAVIKLog.LogWarning(AssessmentLogCat.PACenter, "Attempting to add duplicate highlight");
                return;
            }

            RectTransform rTrans = GetComponent<RectTransform>();

            //move up to account for the graphic below
            Vector2 position = rTrans.anchoredPosition;
            // Shifts the row up by _posYShiftForHighlight; full rows also get their left edge set
            // to _posXShiftForFullHighlight.
            position.y += _posYShiftForHighlight;
            rTrans.anchoredPosition = position;
            if(_fullAssessment)
            {
                rTrans.offsetMin = new Vector2(_posXShiftForFullHighlight, rTrans.offsetMin.y);
            }

            // Loaded from Resources and parented without keeping world position, so it takes the
            // row's local layout. It is made the first sibling so it is drawn behind the row's
            // other children.
            _highlight = Instantiate(Resources.Load(HIGHLIGHT_PREFAB)) as GameObject;
            _highlight.transform.SetParent(transform, false);
            _highlight.transform.SetAsFirstSibling();

            // SetHeight now includes the highlight's extra height; the delayed call repeats the
            // same calculation 0.1 seconds later.
            SetHeight();

            //This next part is probably sketchy, and I don't know why it's necessary, but after we add an element we're sometimes left with only one frame where
            //the layout is wrong because I'm assuming the previous element hasn't been built yet?  I'm not 100% sure... Let's just call this again a little bit later
            Timing.CallDelayed(0.1f, SetHeight);
        }

        /// <summary>
        /// sets height to either calculated or minimum
        /// </summary>
        private void SetHeight()
        {
            // Worked example: with _minHeight 200, _heightMinusDescriptionLabel 120 and a
            // description that prefers 100, the height is 220. A highlight adds
            // _additonalHeightFromHighlight, and a full row adds _addtionalHeightForFull on top of
            // that.
            float height = Mathf.Max(_minHeight, _heightMinusDescriptionLabel + _descriptionLabel.preferredHeight);

            //make space for the highlight if it exists
            if (_highlight != null)
            {
                height += _additonalHeightFromHighlight;
            }

            if (_fullAssessment)
            {
                height += _addtionalHeightForFull;
            }

            // GetComponentInParent also checks this object itself. The height is written only when
            // the LayoutElement sits on the parent or grandparent; otherwise nothing changes.
            LayoutElement layout = GetComponentInParent<LayoutElement>();
            if(layout == null)
            {
                CYDAVIK.Core.Utils.V2.CYDAVIKLog.LogWarning(AssessmentLogCat.PACenter, "Could not find layout element for assessment " + _assessmentId);
                return;
            }

            if (layout.transform == this.transform.parent || layout.transform == this.transform.parent.parent)
            {
                layout.minHeight = height;
            }
        }

        /// <summary>
        /// Removes every subscriber from this row's five events.
        /// </summary>
        private void ClearListeners()
        {
            StartAssessmentButtonClicked = null;
            ResetAssessmentButtonClicked = null;
            FullReportButtonClicked = null;
            LessonsButtonClicked = null;
            MoreInfoButtonClicked = null;
        }

        #endregion

        private void OnBundleLoaded(AssetBundle bundle)
        {
            // Uses the name stored by Build. The icon is shown only if the bundle holds a sprite
            // with that name; otherwise a warning names the icon and the row title.
            if(!string.IsNullOrEmpty(_iconLink))
            {
                Sprite s = bundle.LoadAsset<Sprite>(_iconLink);
                if (s != null)
                {
                    _assessmentIcon.sprite = s;
                    _assessmentIcon.gameObject.SetActive(true);
                }
                else
                {
                    CYDAVIK.Core.Utils.V2.CYDAVIKLog.LogWarning("Could not find icon: " + _iconLink + " for " + _assessmentTitleLabel.text);
                }
            }
        }

        #region Analytics
        /// <summary>
        /// Analytics on the Assessment Takers side are based on who you are so we can't modify them for a specific level of user here
        /// </summary>
        protected virtual void SendAnalyticsLessonsButton()
        {
            //Nothing
        }

        protected virtual void SendAnalyticsAssessmentButton()
        {
            //Nothing
        }

        /// <summary>
        /// The only hook with a body in the base class. No subclass here overrides it, so every row
        /// sends More Info analytics.
        /// </summary>
        protected virtual void SendAnalyticsMoreInfoButton()
        {
            AnalyticsSender.AssessmentCenterAssessmentMoreInfo(_assessmentName, _assessmentId.ToString());
        }
        protected virtual void SendAnalyticsFullReportButton()
        {
            //Nothing
        }
        protected virtual void SendAnalyticsResetButton()
        {
            //Nothing
        }
        #endregion
    }
}
