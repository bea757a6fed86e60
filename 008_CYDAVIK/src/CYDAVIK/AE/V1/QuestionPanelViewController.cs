/*
 * Drives the question panel of an assessment screen: it fades the panel in and out, gates the
 * submit button and the no-response toggle, and turns per-screen highlight events into timed
 * actions on the audio player. A screen runs Initialize or ResetPanel first. Highlighters are then
 * registered into the two ID-keyed dictionaries, and FadeIn schedules events. When the fade ends,
 * EnableQuestion unlocks input. Submitting reads the current card's responses and sends them
 * through the experience view controller (or only updates progress once the assessment is
 * completed), then fades out and raises QuestionFadeOutDone. IsAutoNextScreen and the shared
 * AssessmentPayloadData decide which steps apply.
 */
using System;
using System.Collections.Generic;
using CYDAVIK.AE.V1.Commands;
using CYDAVIK.AE.V1.Models;
using CYDAVIK.Assessments.V1;
using CYDAVIK.Assessments.V1.Commands;
using CYDAVIK.Assessments.V1.Core;
using CYDAVIK.Core.Utils.V2;
using CYDAVIK.KrakenIoc.Core.V1;
using CYDAVIK.KrakenIoc.Core.V1.Interfaces;
using CYDAVIK.UIServices.V1.Interfaces;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.AE.V1
{
    public class QuestionPanelViewController : ASMTViewController<IQuestionPanelView>, IQuestionPanelViewController
    {
        public delegate void QuestionFadeInDelegate();

        public delegate void QuestionFadeOutDelegate();
        [Inject]
        private AssessmentPayloadData _assessmentPayloadData;

        [Inject]
        private ICommandDispatcher _commandDispatcher;

        [Inject]
        private IAssessmentExperienceModalService _assessmentExperienceModalService;

        [Inject]
        private IAnalyticsService _analyticsService;

        /// <summary>
        /// Lets AnimateSubmitButton start at most one looping sequence and makes
        /// StopSubmitButtonAnimation a no-op when nothing is playing.
        /// </summary>
        private bool _isAnimatingSubmitButton;

        private RectTransform _submitArrow;

        [Inject]
        private IAssessmentExperienceViewController _assessmentExperienceViewController;
        private QuestionCardView _currentQuestionCardView;

        /// <summary>
        /// Highlighters keyed by form field ID, with the image map serving both question and answer
        /// image events; ResetPanel recreates both, dropping an earlier screen's registrations.
        /// </summary>
        private Dictionary<int, ImageHighlight> m_answerHighlighters;
        private Dictionary<int, TextHighlight> m_answerTextHighlighters;

        public bool IsAutoNextScreen { get; set; }
        public bool IsAnyCardActive { get; set; }
        public bool IsNextButtonAnimated { get; set; }

        public Transform CardParent { get; set; }

        public Transform QuestionParent { get; set; }

        public QuestionCardView currentQuestionCardView
        {
            get => _currentQuestionCardView;
            // Every non-null assignment announces the card along with the current ScreenId;
            // assigning null only clears the field.
            set
            {
                _currentQuestionCardView = value;
                if (value != null)
                {
                    _commandDispatcher.Dispatch(new AssessmentScreenInitializedCommmand(value,
                        _assessmentPayloadData.ScreenId));
                }
            }
        }

        public List<QuestionCardView> CurrentQuestionCardViewList { get; set; }

        public event QuestionFadeOutDelegate QuestionFadeOutDone;

        public event QuestionFadeInDelegate QuestionFadeInDone;

        /// <summary>
        /// Unsubscribing GoToNextScreen here stops an auto-next subscription from a previous screen
        /// from submitting this one when its audio ends.
        /// </summary>
        public void ResetPanel()
        {
            m_answerHighlighters = new Dictionary<int, ImageHighlight>();
            m_answerTextHighlighters = new Dictionary<int, TextHighlight>();
            CurrentQuestionCardViewList = new List<QuestionCardView>();
            AudioPlayer.OnAudioCompleted -= GoToNextScreen;
            IsAutoNextScreen = false;
        }

        public override void OnViewSetup(IView view)
        {
            base.OnViewSetup(view);

            _analyticsService.ContentView("AssessmentExperience", "PageView", null, null);
            _commandDispatcher.Dispatch(new QuestionPanelInitializedCommand(this));

            // The next button and GoToNextScreen both end in SubmitAnswer, so manual and
            // audio-driven advancing share one path.
            View.NextButton.onClick.AddListener(SubmitAnswer);
            View.NoResponseToggle.onValueChanged.AddListener(OnNoResponseToggled);

            // Show the network failure popup on a failed asset load.
            View.AudioPlayer.OnAudioLoadFailure += OnAudioFailedToLoad;

            CardParent = View.FadeTarget.transform;

            QuestionParent = View.QuestionParent;
        }

        public override void OnViewDestroy()
        {
            base.OnViewDestroy();

            // Detaches the audio failure handler attached in OnViewSetup.
            View.AudioPlayer.OnAudioLoadFailure -= OnAudioFailedToLoad;
        }

        public CanvasGroup CanvasGroup => View.GameObject.GetComponent<CanvasGroup>();
        public Toggle NoResponseToggle => View.NoResponseToggle;
        public Transform Transform => View.Transform;
        public ToggleGroup ToggleGroup => View.ToggleGroup;
        public IAudioPlayerViewController AudioPlayer => View.AudioPlayer;
        public IProgressBarViewController ProgressBar => View.ProgressBar;

        #region Setup

        /// <summary>
        /// Declared new, so a call through a base-class reference does not reach it. Leaves the
        /// panel fully transparent and non-interactive, ready for FadeIn.
        /// </summary>
        public new void Initialize()
        {
            View.FadeTarget.alpha = 0f;

            DisableQuestion();
            ResetPanel();
        }

        #endregion

        #region Private Helpers

        //
        // Audio Asset Failures
        //

        // Audio asset load failure event.
        private void OnAudioFailedToLoad()
        {
            ShowNetworkFailedPopup();
        }

        private void ShowNetworkFailedPopup()
        {
            // Once the assessment is completed, no network popup is shown.
            if (!_assessmentPayloadData.IsCompleted && !IsAutomationRunning())
                _assessmentExperienceModalService.ShowNetworkFailedPopup(OnNetworkFailedExitButtonClicked);
        }

        private bool IsAutomationRunning()
        {
            return false;
        }

        // ExitButton on the NetworkFailure popup has been clicked.
        private void OnNetworkFailedExitButtonClicked()
        {
            // Progress as a percentage: ScreenIndex 12 of TotalScreens 40 gives 100 × (12 − 2) /
            // 40 = 25. The 2f literal forces float division.
            var resumableProgressPercentage =
                100f * ((_assessmentPayloadData.ScreenIndex - 2f) /
                        _assessmentPayloadData.TotalScreens);
            _commandDispatcher.Dispatch(new AssessmentLifecycleUpdateCommand(
                _assessmentPayloadData.Id,
                _assessmentPayloadData.InstanceId,
                AssessmentLifecycleStatus.Cancel,
                resumableProgressPercentage));
        }

        private void OnNextButtonClicked()
        {
            var responses = currentQuestionCardView.GetResponses();
            // A completed assessment only advances the progress bar; otherwise the responses are
            // converted to JSON with the current card and payload data and submitted.
            if (_assessmentPayloadData.IsCompleted)
            {
                _commandDispatcher.Dispatch(new ChangeProgressBarCommand(
                    _assessmentPayloadData.ScreenIndex,
                    _assessmentPayloadData.TotalScreens));
            }
            else
            {
                _assessmentExperienceViewController.AnswerQuestion(
                    QuestionResponseBuilder.ConvertAnswerToJson(
                        _assessmentExperienceViewController.CurrentCard,
                        responses,
                        _assessmentPayloadData));
            }

            // Both branches stop the arrow animation and begin the fade-out, whose completion
            // raises QuestionFadeOutDone.
            StopSubmitButtonAnimation();
            FadeOut();
        }

        // Used by automation system and no response toggle.
        private void OnNoResponseToggled(bool value)
        {
            // Unity also raises onValueChanged when code changes isOn, so the command and
            // IsNoResponse follow programmatic changes such as EnableQuestion clearing the toggle.
            // Turning the toggle off does not disable the submit button.
            _commandDispatcher.Dispatch(new AssessmentNoResponseToggledCommand(value));

            SetNoResponseToggleOn(value);
            _assessmentPayloadData.IsNoResponse = value;

            if (value)
            {
                EnableSubmitButton();
            }
        }

        public void SetNoResponseToggleVisiblity(bool isVisible)
        {
            View.NoResponseToggle.gameObject.SetActive(isVisible);
        }

        public void SetNoResponseToggleOn(bool value)
        {
            // A ToggleGroup with allowSwitchOff false refuses to turn off its only active toggle,
            // so switching off is permitted just for this assignment and then restored.
            View.NoResponseToggle.group.allowSwitchOff = true;
            View.NoResponseToggle.isOn = value;
            View.NoResponseToggle.group.allowSwitchOff = false;

            // Choosing no response discards any answers already selected on the card.
            if (View.NoResponseToggle.isOn)
            {
                currentQuestionCardView.ClearAnswers();
            }
        }

        public void ShowSubmitButton(bool isShown)
        {
            View.NextButton.gameObject.SetActive(isShown);
        }

        public void EnableSubmitButton()
        {
            // On auto-next screens the button stays hidden; GoToNextScreen submits when the audio
            // ends.
            if (IsAutoNextScreen)
            {
                return;
            }

            ShowSubmitButton(true);
            View.NextButton.interactable = true;
            AnimateSubmitButton();
        }

        public void DisableSubmitButton()
        {
            View.NextButton.interactable = false;
            StopSubmitButtonAnimation();
        }

        public void AnimateSubmitButton()
        {
            if (!_isAnimatingSubmitButton)
            {
                _isAnimatingSubmitButton = true;

                if (_submitArrow == null)
                {
                    // Looked up once by its child path under the button, then cached.
                    _submitArrow = View.NextButton.transform.Find("CenterAnchor/Arrow").GetComponent<RectTransform>();
                }

                // Loops forever at 0.75 s per cycle: out to x = 5 in 0.25 s, back to 0 in 0.25 s,
                // then a 0.25 s move from 0 to 0 that acts as a pause. StopSubmitButtonAnimation
                // kills the sequence by this ID.
                Sequence seq = DOTween.Sequence().SetId("SubmitButtonAnim").SetLoops(-1);
                seq.Append(_submitArrow.DOLocalMoveX(5f, 0.25f).SetEase(Ease.InOutQuad));
                seq.Append(_submitArrow.DOLocalMoveX(0, 0.25f).SetEase(Ease.InOutQuad));
                seq.Append(_submitArrow.DOLocalMoveX(0, 0.25f).SetEase(Ease.Linear));
                seq.Play();
            }
        }

        public void StopSubmitButtonAnimation()
        {
            if (_isAnimatingSubmitButton)
            {
                _isAnimatingSubmitButton = false;
                // Killing the sequence leaves the arrow wherever the loop had it, so it is eased
                // back to x = 0.
                DOTween.Kill("SubmitButtonAnim");
                _submitArrow.DOLocalMoveX(0, 0.25f);
            }
        }

        public void EnableQuestion()
        {
            CanvasGroup.alpha = 1f;
            CanvasGroup.blocksRaycasts = true;
            CanvasGroup.interactable = true;
            // Each screen starts with the no-response toggle off.
            SetNoResponseToggleOn(false);
            _assessmentExperienceViewController.SkipButton.interactable = true;

            // Enable submit button for non-question Screens.
            if (_assessmentPayloadData.ScreenContinued == 1)
            {
                // Other screens enable submit later, through CheckAnswersAndEnableSubmitButton or
                // the no-response toggle.
                EnableSubmitButton();
            }

            // Missing images raise the same popup as an audio load failure.
            if (_assessmentExperienceViewController.CurrentCard.isMissingImages)
            {
                CYDAVIKLog.LogWarning(AssessmentLogCat.Experience, "Question is missing images");
                ShowNetworkFailedPopup();
            }
        }

        // Pressing the submit button on the question panel to advance to the next screen.
        public void SubmitAnswer()
        {
            OnNextButtonClicked();
        }

        public void DisableQuestion()
        {
            // Alpha is left as it is; only input and the submit button are blocked.
            CanvasGroup.blocksRaycasts = false;
            CanvasGroup.interactable = false;
            DisableSubmitButton();
        }

        //Callback to end the experience if the auto play screen reaches the end
        public void GoToNextScreen()
        {
            //Reset the auto next screen variable to false
            IsAutoNextScreen = false;
            // Unsubscribing before submitting means one audio completion advances just one screen.
            AudioPlayer.OnAudioCompleted -= GoToNextScreen;
            SubmitAnswer();
        }

        public void FadeOut()
        {
            // Audio stops at once while the panel fades over 0.5 s; QuestionFadeOutDone fires
            // after the fade.
            View.FadeTarget.DOFade(0f, .5f).OnComplete(QuestionFadeOutDoneEvent);
            AudioPlayer.Stop();
        }

        protected void QuestionFadeOutDoneEvent()
        {
            if (QuestionFadeOutDone != null)
            {
                QuestionFadeOutDone();
            }
        }

        public void FadeIn()
        {
            // Dispatched on every fade-in, in addition to the dispatch from the
            // currentQuestionCardView setter.
            _commandDispatcher.Dispatch(
                new AssessmentScreenInitializedCommmand(currentQuestionCardView, _assessmentPayloadData.ScreenId));

            // With no active card nothing fades and no events are scheduled.
            // QuestionFadeInDoneEvent never runs, so EnableQuestion is not called and the panel
            // keeps its alpha and input state.
            if (!IsAnyCardActive)
                // Cards are not activated, don't show FX.
                return;

            // Deactivating and reactivating the panel around ForceUpdateCanvases refreshes its
            // canvas state before the fade begins.
            Transform.gameObject.SetActive(false);
            Canvas.ForceUpdateCanvases();
            Transform.gameObject.SetActive(true);

            AudioPlayer.SetupAudio();
            View.FadeTarget.DOFade(1f, .5f).OnComplete(QuestionFadeInDoneEvent);

            // Process the highlight events of the current screen.
            List<ScreenEventData> eventList =
                _assessmentPayloadData.HighlighteEvents[_assessmentPayloadData.ScreenId.ToString()];
            // Events are looked up by the screen ID as a string; a null list means the screen has
            // none.
            if (eventList != null)
            {
                foreach (var eventData in eventList)
                {
                    AddScreenEvent(eventData);
                }
            }
        }

        /// <summary>
        /// Each known event type becomes an action that the audio player runs at m_eventTime
        /// milliseconds, so 2500 becomes 2.5 s. Highlight actions look up their target ID when they
        /// run, so the highlighter must be registered by then, or the dictionary indexer throws
        /// KeyNotFoundException.
        /// </summary>
        private void AddScreenEvent(ScreenEventData eventData)
        {
            Action delayEvent = null;

            switch (eventData.m_eventType)
            {
                // Type of events
                case "ADD_HIGHLIGHT_IMAGE_QUESTION":
                    delayEvent = () =>
                    {
                        Debug.LogWarning("Highlight question image");
                        m_answerHighlighters[eventData.m_eventTargetId].Show();
                    };
                    break;

                case "ADD_HIGHLIGHT_IMAGE_ANSWER":
                    delayEvent = () =>
                    {
                        Debug.LogWarning("Highlight answer image");
                        m_answerHighlighters[eventData.m_eventTargetId].Show();
                    };
                    break;

                case "REMOVE_HIGHLIGHT_IMAGE_QUESTION":
                    delayEvent = () =>
                    {
                        Debug.LogWarning("Remove highlight for question image");
                        m_answerHighlighters[eventData.m_eventTargetId].Hide();
                    };
                    break;

                case "REMOVE_HIGHLIGHT_IMAGE_ANSWER":
                    delayEvent = () =>
                    {
                        Debug.LogWarning("Remove highlight for answer image");
                        m_answerHighlighters[eventData.m_eventTargetId].Hide();
                    };
                    break;

                case "EMPHASIZE_ANSWER":
                    delayEvent = () =>
                    {
                        Debug.LogWarning("Highlight answer text");
                        m_answerTextHighlighters[eventData.m_eventTargetId].Show();
                    };
                    break;

                case "DEEMPHASIZE_ANSWER":
                    delayEvent = () =>
                    {
                        Debug.LogWarning("Remove highlight for answer text");
                        m_answerTextHighlighters[eventData.m_eventTargetId].Hide();
                    };
                    break;

                case "AUTO_NEXT_SCREEN":
                    // Takes effect at once rather than at its event time: the button is hidden and
                    // GoToNextScreen is subscribed exactly once, so the end of the audio submits
                    // the screen. delayEvent stays null here, as it does for unknown types, and is
                    // still passed to AddEvent.
                    DisableSubmitButton();
                    ShowSubmitButton(false);
                    IsAutoNextScreen = true;
                    //Clear any previous subscribers
                    AudioPlayer.OnAudioCompleted -= GoToNextScreen;

                    //Subscribe to the audio complete event

                    AudioPlayer.OnAudioCompleted += GoToNextScreen;
                    break;

                case "ANIMATE_ARROW_BUTTON":
                    delayEvent = () =>
                    {
                        Debug.LogWarning("Screen event to animate the arrow button");
                        // Only sets the flag; nothing here starts an animation.
                        IsNextButtonAnimated = true;
                    };
                    break;
            }

            // The event time is given in ms, but we need seconds for the animation system.
            AudioPlayer.AddEvent(eventData.m_eventTime / 1000f, delayEvent);
        }

        public void AddQuestionHightlighters(Sprite imageForHighliter, TextHighlight.HighlightMode textHighlightMode,
            Color textHighlightColor)
        {
            // Each form field gets an image and a text highlighter keyed by its ID, and null
            // results are skipped. Dictionary.Add throws on a repeated ID, so field IDs must be
            // unique and ResetPanel must have cleared the dictionaries beforehand.
            if (currentQuestionCardView.formChildren != null && currentQuestionCardView.formChildren.Count > 0)
            {
                foreach (var formField in currentQuestionCardView.formChildren)
                {
                    var highlighter =
                        ExperienceHighlighter.AddHighlighter(formField.transform, imageForHighliter);
                    if (highlighter != null)
                        m_answerHighlighters.Add(formField.id, highlighter);

                    var textHighlighter =
                        ExperienceHighlighter.AddTextHighlighter(formField.transform, textHighlightMode,
                            textHighlightColor);
                    if (textHighlighter != null)
                        m_answerTextHighlighters.Add(formField.id, textHighlighter);
                }
            }
        }

        protected void QuestionFadeInDoneEvent()
        {
            // Fade-in listeners run before EnableQuestion unlocks input.
            if (QuestionFadeInDone != null)
            {
                QuestionFadeInDone();
            }

            EnableQuestion();
        }

        #endregion

        #region Highlights

        public void AddTextHighlighter(int id, TextHighlight highlight)
        {
            // Add throws if the ID was already registered since the last ResetPanel.
            m_answerTextHighlighters.Add(id, highlight);
        }

        public void AddImageHighlighter(int id, ImageHighlight highlight)
        {
            m_answerHighlighters.Add(id, highlight);
        }

        #endregion
        
        //Quick check method for prompt card to invalidate a yes/no response made.
        public void CheckAnswersAndEnableSubmitButton()
        {
            // A valid response clears no-response and enables submit. Otherwise submit is
            // disabled, and the toggle is cleared only if the user has acted on the card, so a
            // chosen no-response survives on an untouched card.
            if (currentQuestionCardView.HasValidResponse)
            {
                SetNoResponseToggleOn(false);
                EnableSubmitButton();
            }
            else
            {
                if (currentQuestionCardView.UserHasTakenAction)
                    SetNoResponseToggleOn(false);
                DisableSubmitButton();
            }
        }
    }
}
