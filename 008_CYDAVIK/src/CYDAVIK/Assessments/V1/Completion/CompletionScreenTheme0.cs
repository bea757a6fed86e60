/*
 * Drives the assessment completion screen. After injection in Awake, BuildScreen wraps the payload
 * in CompletionScreenData and fills three sections: the score and medallion at the top, the next
 * assessment at bottom left and assigned lessons at bottom right. It then plays the intro
 * animations and registers the button and back listeners. When the medallion animation finishes,
 * the stored callback gets the current assessment id once. Button presses send analytics and then
 * fade out to the assessment home or the next assessment, or open activity lists; _pageLoading
 * blocks presses while a fade runs. OnDestroy removes listeners, unloads two textures and drops
 * references.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using CYDAVIK.Assessments.V1.UI;
using System;
using CYDAVIK.KrakenIoc.Core.V1;
using CYDAVIK.KrakenIoc.Core.V1.Interfaces;
using CYDAVIK.Assessments.V1.Commands;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.WebServices.V1;
using CYDAVIK.Core.V1.Scenes;
using CYDAVIK.DalneTia.Webview;
using CYDAVIK.Analytics.V1;
using CYDAVIK.Core.Utils.V2;
using CYDAVIK.Core.V1.UI;

namespace CYDAVIK.Assessments.V1.Completion
{



    public class CompletionScreenTheme0 : MonoBehaviour
    {
        /// <summary>
        /// Injected services are null until Awake runs and are set back to null in OnDestroy.
        /// </summary>
        [Inject]                private ICommandDispatcher _commandDispatcher;
		[Inject]                private IAssessmentCompletionWebService _completionWebService;
        [Inject]                private IAssessmentCenterExperienceService _experienceService;
        [Inject]                private IAssessmentModalService _modalService;
        [Inject]                private IAnalyticsService _analyticsService;
        [Inject]                private IAssessmentServicesWrapper _servicesWrapper;
        [Inject]                private IAssessmentDataService _dataService;
        [Inject]                private IAssessmentNavigationService _navigationService;

        private CompletionScreenData _screenData;
        /// <summary>
        /// Called once from FinishPageLoading, then cleared.
        /// </summary>
        private Action<int> _postBuildCallback;
        /// <summary>
        /// Set to true by AnimateOut and cleared only by FinishPageLoading, which runs after the
        /// intro medallion animation; once a fade-out starts, every later press is ignored.
        /// </summary>
        private bool _pageLoading = false; // used to prevent multiple requests being sent / received for loading pages

        /// <summary>
        /// BuildScreen picks one of these by fullAssessment and stores it in _analyticsPagename,
        /// the location of every click sent from this screen.
        /// </summary>
        private const string ANALYTICS_PAGENAME_INDIVIDUAL = "assessment completion screen theme1";
        private const string ANALYTICS_PAGENAME_FULL = "assessment completion screen theme0";

        private string _analyticsPagename;

        // Used to tell the AssessmentCenterExperience which assessment we in last
        private int _assessmentId = 0;



        #region Fields

        [Header("Buttons - - - ")]
        [SerializeField] Button _buttonBack;
        [SerializeField] Button _buttonNext;
        [SerializeField] Button _buttonAssign;
        [SerializeField] Button _buttonCenter;

        [Header("Top Section - - - ")]
        [SerializeField] TextMeshProUGUI _score;
		[SerializeField] TextMeshProUGUI _thisAssessmentName;
        [SerializeField] Image _mouse1;
        [SerializeField] Image _mouse2;
        [SerializeField] Image _mouse3;
        [SerializeField] Image _mouse4;
        [SerializeField] Image _medallion;

		[SerializeField] Sprite _medallion1;
        [SerializeField] Sprite _medallion2;
        [SerializeField] Sprite _medallion3;
        [SerializeField] Sprite _medallion4;
        [SerializeField] Color _medallionColor1;
        [SerializeField] Color _medallionColor2;
        [SerializeField] Color _medallionColor3;
        [SerializeField] Color _medallionColor4;
        [SerializeField] DoTweenScale _medallionAnimation;
        /// <summary>
        /// Shown or hidden together by SetupBallons, matching fullAssessment, for proficiency
        /// levels 2 to 4.
        /// </summary>
        [SerializeField] GameObject[] _balloonParentObjs;

        [Header("Bottom Left - - - ")]
        [SerializeField] Color _nextTitleBestScore;
		[SerializeField] TextMeshProUGUI _nextButtonText;
        [SerializeField] GameObject _panelNextAssessment;
        [SerializeField] TextMeshProUGUI _nextAssessmentTitle;
        [SerializeField] TextMeshProUGUI _nextAssessmentName;
        [SerializeField] TextMeshProUGUI _nextAsessmentInfo;
        [SerializeField] GameObject _panelAllCompleteIndividual;
		[SerializeField] GameObject _panelAllCompleteFull;
        [SerializeField] GameObject _panelButtonNext;
        [SerializeField] GameObject _panelButtonCenter;

        [Header("Bottom Right - - - ")]
        [SerializeField] GameObject _panelRecommended;
        [SerializeField] GameObject _panelRecommendedRight;
        [SerializeField] GameObject _panelActivitiesAssigned;
        [SerializeField] GameObject _panelActivitiesAssignedRight;
        [SerializeField] TextMeshProUGUI _numberActivities;
        [SerializeField] GameObject _panelNoActivities;
        [SerializeField] GameObject _panelNoActivitiesRight;

        [Header("Other - - - ")]
        [SerializeField] DoTweenColor _bottomFaderAnimation;
        [SerializeField] DoTweenColor _fadeOutTweener;

        #endregion Fields



        #region Initialize Shutdown



        /// <summary>
        /// Fields marked [Inject] are filled from the AssessmentContext container here.
        /// </summary>
        private void Awake()
        {
            // perform dependency injection
            var context = Context.GetContext<AssessmentContext>();
            var injector = context.Container.Injector;
            injector.Inject(this);
        }



        /// <summary>
        /// Removes listeners first so no command reaches this object after its references are
        /// nulled below.
        /// </summary>
        protected void OnDestroy()
        {
            CYDAVIKLog.Log(AssessmentLogCat.Completion, "CompletionScreen OnDestroy()");

            // remove listeners
            RemoveListeners();

            // resources
            Resources.UnloadAsset(_medallion1.texture);
            Resources.UnloadAsset(_mouse1.sprite.texture);

            // null references
            _commandDispatcher = null;
            _completionWebService = null;
            _experienceService = null;
            _analyticsService = null;
            _servicesWrapper = null;
            _screenData = null;
			_dataService = null;
			_navigationService = null;

            _bottomFaderAnimation = null;
            _fadeOutTweener = null;
            _medallionAnimation = null;
            _balloonParentObjs = null;
        }



        /// <summary>
        /// Public because it is registered as a Transmitter listener; it only reports the return to
        /// the lifecycle and does not navigate, unlike Exit.
        /// </summary>
        public void BackButtonPressed( NativeBackButtonPressedSC command )
        {
            CYDAVIKLog.Log(AssessmentLogCat.Completion, "CompletionScreen BackButtonPressed()");
            _commandDispatcher.Dispatch(new AssessmentLifecycleUpdateCommand(_assessmentId, AssessmentLifecycleStatus.ReturnFromCompletion));
        }
        #endregion Initialize Shutdown



        #region Build Screen



        public void SetID(int id)
        {
            _assessmentId = id;
        }
        /// <summary>
        /// The order matters: sections are filled from _screenData before the animations start, and
        /// listeners are added last, so button presses can only reach a screen that is already
        /// built.
        /// </summary>
        public void BuildScreen(Action<int> callback, CYDAVIKWebServicesResponse<AssessmentCompleteScreenInfoPayload> payload)
        {
            _postBuildCallback = callback;
            _screenData = new CompletionScreenData( payload.m_payload, _assessmentId );

            if( _screenData == null )
            {
                Debug.LogError( "Null" );
                return;
            }
            
            BuildTop();
            BuildBottomLeft();
            BuildBottomRight();

            _bottomFaderAnimation.Play();
            // Each call adds another handler; because FinishPageLoading clears the callback after
            // using it, the callback still runs once per BuildScreen.
            _medallionAnimation.OnAnimComplete += FinishPageLoading;
            _medallionAnimation.Play();

            if ( _screenData.fullAssessment)
            {
                _analyticsPagename = ANALYTICS_PAGENAME_FULL;
            }
            else
            {
                _analyticsPagename = ANALYTICS_PAGENAME_INDIVIDUAL;
            }


            AssignListeners();
        }



        private void FinishPageLoading()
        {
            // if we expect a callback, invoke it
            if( _postBuildCallback != null )
            {
                _postBuildCallback( _screenData.currentAssessmentId );
                _postBuildCallback = null;
            }

            _pageLoading = false;
        }



        private void BuildTop()
        {
            // fill with information

            _score.text = string.Format( "{0}%", _screenData.score );
            _thisAssessmentName.text = string.Format( "{0} Completed", _screenData.currentAssessmentName ); ;

            // set correct medallion icon and color from score section

            switch ( _screenData.proficiencyLevel )
            {
                // Levels outside 1 to 4 match no case and leave the prefab's sprite, color and
                // mouse images unchanged.
                case 1:                 // 0         - 59      %
                    _medallion.sprite = _medallion1;
                    _score.color = _medallionColor1;
                    _mouse1.gameObject.SetActive( false );
                    _mouse2.gameObject.SetActive( true );
                    break;

                // Level 2 changes no mouse images, so the prefab's first mouse image stays
                // visible.
                case 2:                 // 60        - 69.99   %
                    _medallion.sprite = _medallion2;
                    _score.color = _medallionColor2;
                    SetupBallons();
                    break;

                case 3:                 // 70        - 99.99   %
                    _medallion.sprite = _medallion3;
                    _score.color = _medallionColor3;
                    _mouse1.gameObject.SetActive( false );
                    _mouse3.gameObject.SetActive( true );
                    SetupBallons();
                    break;

                case 4:                 // 100       %
                    _medallion.sprite = _medallion4;
                    _score.color = _medallionColor4;
                    _mouse1.gameObject.SetActive( false );
                    _mouse4.gameObject.SetActive( true );
                    SetupBallons();
                    break;
            }
        }

        private void SetupBallons()
        {
            // Balloons appear only for a full assessment; for an individual one they are hidden.
            for ( int i = 0; i < _balloonParentObjs.Length; i++ )
            {
                _balloonParentObjs[i].SetActive( _screenData.fullAssessment );
            }
        }


        /// <summary>
        /// A null next assessment name means all assessments are complete: the center button and an
        /// all-complete panel (full or individual) are shown instead of the next panel.
        /// </summary>
        private void BuildBottomLeft()
        {
            // if all complete, show the correct footer
            if ( _screenData.nextAssessmentName == null )
            {
                // setup buttons
                _panelButtonCenter.SetActive( true );
                _panelButtonNext.SetActive( false );

                // setup text

                if( _screenData.fullAssessment)
                {
                    _panelAllCompleteFull.SetActive(true);
                }
               else
                {
                    _panelAllCompleteIndividual.SetActive(true);
                }
            }
            // populate bottom left information
            else
            {
                _panelNextAssessment.SetActive( true );

                // setup buttons
                _panelButtonCenter.SetActive( false );
                _panelButtonNext.SetActive( true );

                _nextAssessmentName.text = _screenData.nextAssessmentName;

                // set yellow color for best scores only

                if ( _screenData.proficiencyLevel == 4 )
                {
                    // Only a level 4 (100%) result tints the next-assessment title.
                    _nextAssessmentTitle.color = _nextTitleBestScore;
                }
                
                // if is new or not in progress
                if ( _screenData.nextPercentageComplete <= 0 || _screenData.nextPercentageComplete >= 100 )
                {
                    // Used when progress is 0 or less, or 100 or more; e.g. a time of 1 gives
                    // "Estimated Time: 1 Minute" and 5 gives "5 Minutes", followed by the guide
                    // type on a new line.
                    _nextAsessmentInfo.text = string.Format( "Estimated Time: {0} Minute{2} \n({1})",
                        _screenData.nextTimeToComplete, _screenData.nextGuideType, ( _screenData.nextTimeToComplete > 1 ) ? "s" : string.Empty );
                }
                // otherwise, is in progress
                else
                {
                    // Progress between 0 and 100 changes the button label and shows progress
                    // instead, e.g. 40 gives "40% Completed".
                    _nextButtonText.text = "Continue Assessment";

                    _nextAsessmentInfo.text = string.Format( "{0}% Completed \n({1})", _screenData.nextPercentageComplete, _screenData.nextGuideType );
                }
            }
        }


        /// <summary>
        /// With no assigned lessons, or a score of 100 or more, the Button component is disabled
        /// and the no-activities panels are shown. Otherwise the assigned panels show completed
        /// over assigned, e.g. 2 of 5 gives "2/5". The recommended panels are hidden in both cases.
        /// </summary>
        private void BuildBottomRight()
        {
            // if no lessons are assinged, or is a mastery score, don't show lessons activity panel, or button

            if ( _screenData.lessonsAssigned == 0 || _screenData.score >= 100 )
            {
                // hide button
                _buttonAssign.enabled = false;

                _panelNoActivities.SetActive( true );
                _panelNoActivitiesRight.SetActive( true );
                _panelRecommended.SetActive( false );
                _panelRecommendedRight.SetActive( false );
                _panelActivitiesAssigned.SetActive( false );
                _panelActivitiesAssignedRight.SetActive( false );
            }
            else
            {
                // show button
                _buttonAssign.enabled = true;

                _panelNoActivities.SetActive( false );
                _panelNoActivitiesRight.SetActive( false );
                _panelRecommended.SetActive( false );
                _panelRecommendedRight.SetActive( false );
                _panelActivitiesAssigned.SetActive( true );
                _panelActivitiesAssignedRight.SetActive( true );

                _numberActivities.text = string.Format( "{0}/{1}", _screenData.lessonsComplete, _screenData.lessonsAssigned );
            }
        }



        #endregion Build Screen



        #region Event Listeners



        /// <summary>
        /// Listeners are added only after BuildScreen fills the screen, and RemoveListeners in
        /// OnDestroy undoes both.
        /// </summary>
        private void AssignListeners()
        {
			// command listeners
			_commandDispatcher.AddListener<AssessmentButtonPressedCommand>(HandleButtonPressed);

            // synapse listeners
            Transmitter.instance.AddListener<NativeBackButtonPressedSC>( BackButtonPressed );
        }


        private void RemoveListeners()
        {
            // command listeners
            _commandDispatcher.RemoveListener<AssessmentButtonPressedCommand>(HandleButtonPressed);
            Transmitter.instance.RemoveListener<NativeBackButtonPressedSC>( BackButtonPressed );
        }

        #endregion Event Listeners



        #region Event Listener Callbacks


        /// <summary>
        /// Matches the pressed Button by reference against the four serialized buttons; a press on
        /// any other button, or during a fade, does nothing.
        /// </summary>
        public void HandleButtonPressed(AssessmentButtonPressedCommand command)
        {
            CYDAVIKLog.Log(AssessmentLogCat.Completion, "AssessmentButtonPressed");

            // ignore if changing pages
            if (_pageLoading)
            {
                return;
            }


            if (command.Button == _buttonBack)
            {
                SendClickReturnCenterHeader();
                AnimateOut(Exit);
            }
            else if (command.Button == _buttonNext)
            {
                // A positive next percentage sends the "next assessment" click; zero or less sends
                // "continue assessment".
                if (_screenData.nextPercentageComplete > 0)
                {
                    SendClickNext();
                }
                else
                {
                    SendClickContinue();
                }
                NextAssessment();
            }
            else if (command.Button == _buttonAssign)
            {
                AssignLessons();
            }
            else if (command.Button == _buttonCenter)
            {
                SendClickReturnCenterFooter();
                AnimateOut(Exit);
            }
        }



        /// <summary>
        /// Blocks presses before the fade starts, so a second press during the fade cannot start
        /// another transition.
        /// </summary>
        private void AnimateOut( Action callback )
        {
            // prevent multiple button presses
            _pageLoading = true;

            CreateFadeTransition(callback);
        }


        /// <summary>
        /// Each phase lasts 1 second; the callback runs when the fade-in to black finishes, so
        /// navigation happens while the screen is covered.
        /// </summary>
        private void CreateFadeTransition(System.Action fadeInDoneCallback)
        {
            // Performs a close screen animation
            FadeTransition.Parameters p = new FadeTransition.Parameters();
            p.m_inColor = Color.black;
            p.m_outColor = Color.black;
            p.m_fadeInDuration = 1f;
            p.m_fadeOutDuration = 1f;
            p.m_stayDuration = 1f;

            p.m_fadeInDoneCallback += fadeInDoneCallback;

            // The fade is parented to the UI layer's transform and started by Initialize.
            FadeTransition ft = FadeTransition.Create(UILayer.Find().transform, p);
            ft.Initialize();


            // The screen's own fade-out tween runs alongside the black overlay.
            _fadeOutTweener.Play();
        }

        /// <summary>
        /// The lifecycle update is dispatched before navigating, so listeners learn the assessment
        /// was left before the home screen loads.
        /// </summary>
        public void Exit()
        {
            _commandDispatcher.Dispatch(new AssessmentLifecycleUpdateCommand(_assessmentId, AssessmentLifecycleStatus.ReturnFromCompletion));

            _navigationService.NavigateToAssessmentHome();
        }

        /// <summary>
        /// Uses the next assessment id from the screen data.
        /// </summary>
        private void ExitToNextAssessment()
        {
            _navigationService.NavigateToAssessmentExperience(_screenData.nextAssessmentId);
        }


        private void NextAssessment()
        {
            CYDAVIKLog.Log( AssessmentLogCat.Completion, "Next Assessment" );

            _pageLoading = true;

            AnimateOut(ExitToNextAssessment);
        }


        /// <summary>
        /// A full assessment opens the activity home for its group, or with null when the id has no
        /// stored data; an individual one opens the skill index for this assessment. There is no
        /// fade and _pageLoading is not set, so each press navigates again.
        /// </summary>
        private void AssignLessons()
        {
            if (_screenData.fullAssessment)
            {
                var assessment = _servicesWrapper.AssessmentDataService.GetAssessmentDataById(_assessmentId);
                if (assessment != null)
                {
                    _servicesWrapper.AssessmentNavigationService.NavigateToMyActivityHome(assessment.GroupId);
                }
                else
                {
                    _servicesWrapper.AssessmentNavigationService.NavigateToMyActivityHome(null);
                }
            }
            else
            {
                _servicesWrapper.AssessmentNavigationService.NavigateToMyActivitySkillIndex( _assessmentId );
            }
        }


        private void AssignLessonsCallback(bool success)
        {
            if ( success )
            {
                _navigationService.DeepLinkToMyLessons();
            }
            else
            {
                CYDAVIKLog.LogWarning(AssessmentLogCat.Completion, "Assign Lessons Failed");
            }
        }

        #endregion Event Listener Callbacks



        #region Analytics Send Methods



        private void SendClickReturnCenterFooter()
        {
            // Every click method passes _analyticsPagename as the location, so BuildScreen must
            // have run first.
            _analyticsService.SendClick( _analyticsPagename, "return to assessment center footer", null );
        }
        
        
        private void SendClickReturnCenterHeader()
        {
            _analyticsService.SendClick( _analyticsPagename, "return to assessment center header", null );
        }



        private void SendClickNext()
        {
            _analyticsService.SendClick( _analyticsPagename, "next assessment", null );
        }



        private void SendClickContinue()
        {
            _analyticsService.SendClick( _analyticsPagename, "continue assessment", null );
        }

        #endregion Analytics Send Methods

    }
} // namespace
