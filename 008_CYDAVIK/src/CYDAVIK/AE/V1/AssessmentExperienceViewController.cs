/*
 * Runs the question-card flow of an assessment by reacting to dispatcher commands and moving card
 * views between the question, active and discarded deck transforms. LoadAssessmentCommand must
 * store the payload before StartLoadedAssessment calls Initialize. Initialize prepares cards and
 * animates the view in, and AnimateInDone dispatches a Start or Resume lifecycle command that this
 * class handles by requesting the first card. Answers and skips go to the web service, and
 * OnNextScreen either builds the next card or ends the experience. The flags _isAnimatingCard,
 * _isFinished, _skipped and _somethingComplete coordinate these callbacks.
 */
using System.Collections.Generic;
using System.Linq;
using CYDAVIK.Assessments.V1;
using CYDAVIK.Assessments.V1.Commands;
using CYDAVIK.Assessments.V1.Core;
using CYDAVIK.Assessments.V1.UI;
using CYDAVIK.Assessments.V1.WebService;
using CYDAVIK.Assessments.V1.WebService.Payloads;
using CYDAVIK.AE.V1.Commands;
using CYDAVIK.AE.V1.Models;
using CYDAVIK.AE.V1.UI;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Core.Utils.V2;
using CYDAVIK.Core.V1.UI;
using CYDAVIK.KrakenIoc.Core.V1;
using CYDAVIK.KrakenIoc.Core.V1.Interfaces;
using CYDAVIK.UIServices.V1.Interfaces;
using CYDAVIK.WebServices.V1;
using DG.Tweening;
using MovementEffects;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.AE.V1
{
    public class AssessmentExperienceViewController : ASMTViewController<IAssessmentExperienceView>,
        IAssessmentExperienceViewController
    {
        [Inject] private IViewFactory _viewFactory;
        [Inject] private IAssessmentServicesWrapper _servicesWrapper;
        [Inject] private ICommandDispatcher _commandDispatcher;
        [Inject] private IAssessmentExperienceWebService _assessmentExperienceWebService;
        [Inject] private IQuestionDisplayModelFactory _questionDisplayModelFactory;
        [Inject] private IAssessmentExperienceModalService _assessmentExperienceModalService;
        [Inject] private IAssessmentLoadingIndicatorService _loadingIndicatorService;
        [Inject] private IQuestionCardViewBuilder _questionCardViewBuilder;
        [Inject] private AssessmentPayloadData _assessmentPayloadData;
        [Inject] private IShell _shellWrapper;

        /// <summary>
        /// OnNextScreen calls Begin on a skill change or on completion, and OnComplete runs
        /// DoSkillTransition, so the next card or the ending waits until this event completes.
        /// </summary>
        public BlockedEvent CompleteSkillTransition => _completeSkillTransition;
        /// <summary>
        /// Set in OnCardCreated and sent to listeners inside ShowQuestionCardCommand.
        /// </summary>
        public QuestionDisplayModel CurrentCard { get; set; }

        public Sprite HighlightImage { get { return View.HighlightImage; } }

        public Color HighlightColor { get { return View.HighlightColor; } }

        public GameObject QuestionCardControllerObject { get { return View.QuestionCardControllerObject; } }

        public Button SkipButton { get { return View.SkipButton; } set { View.SkipButton = value;} }

        private static AssessmentExperienceViewController _experienceControl;
        /// <summary>
        /// The three deck transforms are found by name in LoadInitialExperience and stay null until
        /// then, so NextQuestion and LoadQuestion need that step to have run.
        /// </summary>
        private Transform _questionDeck;
        private Transform _discardedDeck;
        private Transform _activeDeck;
        private List<ICardViewController> _cards;
        /// <summary>
        /// _nextCard is built ahead for the next skill and promoted in LoadCards, and _previousCard
        /// is slid to its end position when the following card leaves.
        /// </summary>
        private ICardViewController _currentCard;
        private ICardViewController _nextCard;
        private ICardViewController _previousCard;
        /// <summary>
        /// Set when the payload has no instance info, and it decides between a Resume and a Start
        /// lifecycle command.
        /// </summary>
        private bool _isExperienceResumed;
        /// <summary>
        /// Once true, CompleteExperience does not run again, LoadQuestion returns early and the
        /// back popup no longer appears.
        /// </summary>
        private bool _isFinished;
        /// <summary>
        /// True while a card animates out or the final scale runs, and DisplayCard waits on it
        /// frame by frame.
        /// </summary>
        private bool _isAnimatingCard;
        /// <summary>
        /// Non-null exactly while this controller has a loading process registered with the
        /// indicator service.
        /// </summary>
        private AssessmentLoadingProcess _loadingProcess;
        /// <summary>
        /// Forces the first NextQuestion to animate a card in even though the skill ids have not
        /// changed.
        /// </summary>
        private bool _firstScreenLoad = true;
        private AssessmentExperienceInfoPayload _experiencePayload;
        private AssessmentInfoData _assessmentInfoData;
        /// <summary>
        /// Skill id last seen, compared in OnNextScreen to detect a skill change.
        /// </summary>
        private int _currentSkill;
        private BlockedEvent _completeSkillTransition = new BlockedEvent();
        /// <summary>
        /// Set by SkipAssessment so that the next DisplayCard dispatches nothing, and cleared
        /// there.
        /// </summary>
        private bool _skipped;
        private CoroutineHandle _delayedBack;
        
        public override void OnViewSetup(IView view)
        {
            base.OnViewSetup(view);
            // Moves the view to the modal canvas's current sibling index, which fixes its draw
            // order against that canvas.
            View.Transform.SetSiblingIndex(UILayer.Find().modalCanvas.transform.GetSiblingIndex());
            // OnViewDestroy clears commands of this type, and the back popup's cancel path sends
            // one again.
            AddReversableCommand();
            
            // Each listener added here is removed one for one in OnViewDestroy.
            _commandDispatcher.AddListener<SkipSkillCommand>(OnSkipSkill);
            _commandDispatcher.AddListener<ShowQuestionCardCommand>(OnShowQuestionCard);
            _commandDispatcher.AddListener<BackButtonPressedCommand>(OnBackButtonPressed);
            _commandDispatcher.AddListener<LoadAssessmentCommand>(OnLoadAssessment);
            _commandDispatcher.AddListener<StartLoadedAssessment>(OnStartAssessment);
            _commandDispatcher.AddListener<AnimateAndDestroyAssessmentCommand>(EndAssessment);
            _commandDispatcher.AddListener<AssessmentLifecycleUpdateCommand>(OnAssessmentUpdated);
            

            // The view becomes active but fully transparent, and View.AnimateIn runs later once
            // the payload is loaded.
            View.GameObject.GetComponent<CanvasGroup>().alpha = 0;
            View.DisablePanel();
            SetActive(true);

            // Dispatched after the listeners are registered, so any command sent back in response
            // reaches this controller.
            _commandDispatcher.Dispatch(new AssessmentExperienceCreatedCommand());

            // A fresh event is created before subscribing, so DoSkillTransition attaches to the
            // instance that CompleteSkillTransition exposes.
            _completeSkillTransition = new BlockedEvent();
            CompleteSkillTransition.OnComplete += DoSkillTransition;         
            View.BackButton.onClick.AddListener(OnBackButtonClicked);
        }

        private void OnBackButtonClicked()
        {
            _shellWrapper.BackButton();
        }
        


        private void OnSkipSkill(SkipSkillCommand command)
        {
            SkipAssessment();
        }

        private void SetActive(bool active)
        {
            View.GameObject.SetActive(active);
        }

        public override void OnViewDestroy()
        {
            base.OnViewDestroy();
            _commandDispatcher.RemoveListener<SkipSkillCommand>(OnSkipSkill);
            _commandDispatcher.RemoveListener<ShowQuestionCardCommand>(OnShowQuestionCard);
            _commandDispatcher.RemoveListener<BackButtonPressedCommand>(OnBackButtonPressed);
            _commandDispatcher.RemoveListener<LoadAssessmentCommand>(OnLoadAssessment);
            _commandDispatcher.RemoveListener<StartLoadedAssessment>(OnStartAssessment);
            _commandDispatcher.RemoveListener<AnimateAndDestroyAssessmentCommand>(EndAssessment);
            _commandDispatcher.RemoveListener<AssessmentLifecycleUpdateCommand>(OnAssessmentUpdated);
            // Stops a pending delayed back press so it cannot open a popup after the view is gone.
            Timing.KillCoroutines(_delayedBack);
            Transmitter.instance.Send(new ClearingCommand(typeof(ParentAssessmentControlReverseSC)));
            
            _viewFactory = null;
            _commandDispatcher = null;
            _assessmentExperienceWebService = null;
            _questionDisplayModelFactory = null;
            _assessmentExperienceModalService = null;
            _loadingIndicatorService = null;
            _questionCardViewBuilder = null;
            _assessmentPayloadData = null;
        }
        
        private void OnAssessmentUpdated(AssessmentLifecycleUpdateCommand command)
        {
            // Only Resume and Start are handled, so the Cancel and Skip statuses this class
            // dispatches are ignored here.
            switch (command.Status)
            {
                case AssessmentLifecycleStatus.Resume:
                    OnAssessmentResumed();
                    break;
                case AssessmentLifecycleStatus.Start:
                    OnAssessmentStarted();
                    break;
            }
        }

        private void OnLoadAssessment(LoadAssessmentCommand command)
        {
            CYDAVIKLog.Log(AssessmentLogCat.Experience, "Experience Control - On Load Assessment");
            // Initialize depends on this payload, and if the start arrives first it logs an error
            // and stops.
            _experiencePayload = command.AssessmentExperienceInfoPayload;
            _assessmentInfoData = command.AssessmentInfoData;
        }
        
        private void OnStartAssessment(StartLoadedAssessment command)
        {
            Initialize();
        }

        private void EndAssessment(AnimateAndDestroyAssessmentCommand command)
        {
            // The view always animates out, but it navigates home only for a cancel whose origin
            // is the parent assessment center.
            View.AnimateOut();
            if (_servicesWrapper.AssessmentNavigationService.Origin == AssessmentCenterConstants.ORIGIN_PARENT_ASSESSMENT_CENTER)
            { 
                if (command.WasCancel)
                {
                	_servicesWrapper.AssessmentNavigationService.NavigateToAssessmentHome();
                }
            }
            else
            {
                Debug.LogError("If this happens fix ASMTActivity back button");
            }
        }
        
        private void OnShowQuestionCard(ShowQuestionCardCommand command)
        {
            NextQuestion();
        }

        private void OnBackButtonPressed(BackButtonPressedCommand command)
        {
            // The popup opens 0.1 s later, and the handle is kept so OnViewDestroy can cancel it.
            _delayedBack = Timing.CallDelayed(0.1f, OnBackButtonPressed);
        }

        private void OnBackButtonPressed()
        {
            if (!_isFinished)
            {
                UILayer hudUILayer = UILayer.Find();
                CancelSkillPopup cancelSkillPopup = CancelSkillPopup.Create(hudUILayer, new CancelSkillPopup.Parameters
                { 
                m_acceptCallback = CancelAssessment,
 				m_cancelCallback = () =>
                    {
                        Timing.CallDelayed(0.2f, () =>
                        {
                            AddReversableCommand();
                        });
                    }
                });
                hudUILayer.ShowModal(cancelSkillPopup);
                cancelSkillPopup.Show();
            }
        }
        
        private void CancelAssessment()
        {
            CYDAVIKLog.Log(AssessmentLogCat.Experience, "Experience Control - Cancel Assessment");
            // Casting to float before dividing avoids integer division: with ScreenIndex 12 and
            // TotalScreens 40 this gives 100*(10/40)=25, and a ScreenIndex of 2 gives 0.
            var percentDone = 100*((float)(_assessmentPayloadData.ScreenIndex - 2) / _assessmentPayloadData.TotalScreens);
            _commandDispatcher.Dispatch(new AssessmentLifecycleUpdateCommand(_assessmentPayloadData.Id, _assessmentPayloadData.InstanceId, AssessmentLifecycleStatus.Cancel, percentDone));        
        }
        
        private void AddReversableCommand()
        {
            // The callback passed is the empty DoNothing.
            Transmitter.instance.Send(new ParentAssessmentControlReverseSC(DoNothing));
        }

        private void DoNothing()
        {
        }
        
        private void LoadCards()
        {
            CYDAVIKLog.Log(AssessmentLogCat.Experience, "ExperienceControl - LoadCards");

            // The card built ahead is reused as the current card, and a new one is created only
            // when none was built.
            if (_nextCard != null)
            {
                _currentCard = _nextCard;
            }
            else
            {
                _currentCard = _viewFactory.Create<ICardViewController>();
                _currentCard.Setup(_questionDeck);
            }

            // A next card is built ahead only while CurrentSkillId is below SkillCount-1: with
            // SkillCount 3, ids 0 and 1 build one and id 2 sets it to null.
            if (_assessmentPayloadData.CurrentSkillId < _assessmentPayloadData.SkillCount-1)
            {
                _nextCard = _viewFactory.Create<ICardViewController>();
                _nextCard.Setup(_questionDeck);
            }
            else
            {
                _nextCard = null;
            }
        }

        private void CardAnimateIn(float delay)
        {
            CYDAVIKLog.Log(AssessmentLogCat.Experience, "ExperienceControl - CardAnimateIn");
            
            _currentCard.SetParent(_activeDeck);
            _currentCard.AnimateIn(delay);
            // LoadQuestion runs when the card finishes animating in, and LoadQuestion unsubscribes
            // itself so it runs once per card.
            _currentCard.CardAnimInDone += LoadQuestion;
            if (_nextCard != null)
            {
                _nextCard.AnimateInToStartPostion(0.45f);
            }
        }

        private void NextQuestion()
        {
            CYDAVIKLog.Log(AssessmentLogCat.Experience, "ExperienceControl - Next Question");
            // Kept disabled until ShowQuestion turns it back on.
            SkipButton.interactable = false;
            // A new card comes in only on the first screen or a skill change; with previous and
            // current skill both 4, the existing card just loads the next question.
            if (_firstScreenLoad || _assessmentPayloadData.PreviousSkillId!=_assessmentPayloadData.CurrentSkillId)
            {
                _firstScreenLoad = false;
                // On the first load the active deck is empty, so nothing is animated out.
                if (_activeDeck.childCount > 0)
                {
                    CardAnimateOut();
                }
                
                CardAnimateIn(0.25f);

            }
            else
            {
                LoadQuestion();
            }
            SetSkillText();
        }
        
        public void LoadQuestion()
        {
            CYDAVIKLog.Log(AssessmentLogCat.Experience, "ExperienceControl - Load Question");
            if (_isFinished)
            {
                return;
            }
 
            // A completed payload sends the card out, and CardAnimateOut then starts the final
            // sequence.
            if (_assessmentPayloadData.IsCompleted)
            {
                CardAnimateOut();
                return;
            }
            
            if (_activeDeck.childCount > 0)
            {
                // Removing a handler that was never added is a no-op in C#, so both removals are
                // harmless on every path.
                _currentCard.CardAnimInDone -= LoadQuestion;
                View.QuestionPanelViewController.QuestionFadeOutDone -= LoadQuestion;
                ShowQuestion();
            }
        }
        private void ShowQuestion()
        {
            View.QuestionPanelViewController.FadeIn();
            
            // The skip button is hidden only when m_skipSkill is explicitly false, while null or
            // true shows and enables it.
            if (_assessmentInfoData.m_skipSkill.HasValue && !_assessmentInfoData.m_skipSkill.Value)
            {
                SkipButton.gameObject.SetActive(false);
            }
            else
            {
                SkipButton.gameObject.SetActive(true);
                SkipButton.interactable = true;
            }
        }

        private void Dispatch<T>(T command) where T : ICommand
        {
            _commandDispatcher.Dispatch(command);
        }

        private void Initialize()
        {
            _isFinished = false;

            // Without a payload nothing loads and no loading indicator is added.
            if (_experiencePayload == null)
            {
                CYDAVIKLog.LogError(AssessmentLogCat.Experience, "AssessmentExperienceInfoPayload property expected but was not provided");
                return;
            }

            InitializeData();
        }

        private void InitializeData()
        {
            // This loading process is removed by FinishLoading at the end of
            // LoadInitialExperience.
            _loadingProcess = new AssessmentLoadingProcess();
            _loadingIndicatorService.AddLoadingProcess(_loadingProcess);
            
            SetActive(true);
            // A payload with no instance info is treated as a resumed experience.
            if (_experiencePayload.m_instanceInfo == null)
            {
                _isExperienceResumed = true;
            }

            LoadPayloadData();
        }

        private void LoadPayloadData()
        {
            _assessmentPayloadData.Initialize(_experiencePayload);
            _assessmentPayloadData.SetAssessmentInfo(_assessmentInfoData);
            // The starting skill comes from the first screen-info entry, and with no entries
            // _currentSkill keeps its previous value.
            if (_experiencePayload.m_screenInfo.Keys.Count>0)
            {
                _currentSkill = _experiencePayload.m_screenInfo.First().Value.m_skillID;
            }
            LoadInitialExperience();
        }

        private void LoadInitialExperience()
        {
            CYDAVIKLog.Log(AssessmentLogCat.Experience, "Load Initial Experience");
            View.SkipButton.onClick.AddListener(CreateSkipSkillPopup);
            // GameObject.Find returns only active objects and reading .transform on null throws,
            // so these three objects must exist and be active.
            _questionDeck = GameObject.Find("QuestionDeck").transform;
            _discardedDeck = GameObject.Find("DiscardedDeck").transform;
            _activeDeck = GameObject.Find("ActiveCard").transform;
            LoadCards();
            // AnimateInDone runs when the view animation ends, which is what starts the lifecycle.
            View.AnimateIn(_isExperienceResumed, AnimateInDone);    
            FinishLoading();
        }

        private void AnimateInDone()
        {
            if (_isExperienceResumed)
            {
                // This class also handles this command in OnAssessmentUpdated, which asks the
                // factory for the first card.
                _commandDispatcher.Dispatch(new AssessmentLifecycleUpdateCommand(_assessmentInfoData.m_id, AssessmentLifecycleStatus.Resume));
            }
            else
            {
                _commandDispatcher.Dispatch(new AssessmentLifecycleUpdateCommand(_assessmentInfoData.m_id, AssessmentLifecycleStatus.Start));
            }
        
            View.EnablePanel();
        }

        private void CreateSkipSkillPopup()
        {
            _assessmentExperienceModalService.ShowSkipSkillPopup(SkipAssessment);
        }
          
        private void OnCardCreated(QuestionDisplayModel card)
        {
            CurrentCard = card;
            Timing.RunCoroutine(DisplayCard());
        }

        IEnumerator<float> DisplayCard()
        {
            // Waits one frame at a time until no card animation is running, so the progress bar
            // and question never update mid-animation.
            while (_isAnimatingCard)
            {
                yield return 0;
            }

            // After a skip the flag is cleared and neither command is dispatched for this card.
            if (_skipped)
            {
                _skipped = false;
            }
            else
            {
                Dispatch(new ChangeProgressBarCommand(_assessmentPayloadData.ScreenIndex,
                    _assessmentPayloadData.TotalScreens));
                Dispatch(new ShowQuestionCardCommand(CurrentCard));
            }
        }

        private void OnAssessmentStarted()
        {
            _questionDisplayModelFactory.CreateCard(OnCardCreated);
        }

        private void OnAssessmentResumed()
        {
            _questionDisplayModelFactory.CreateCard(OnCardCreated);
        }

        private void SkipAssessment()
        {
            CYDAVIKLog.Log(AssessmentLogCat.Experience, "Assessment skipped");
            _skipped = true;
            SkipButton.interactable = false;
            View.QuestionPanelViewController.FadeOut();
            View.QuestionPanelViewController.DisableQuestion();

            // With more than one progress-bar entry the skip continues to the next screen behind a
            // loading indicator; with one or none the assessment is cancelled after the skip call
            // returns.
            if (_experiencePayload.m_progressBarInfo.Count > 1)
            {
                StartLoading();
                // InstanceId is nullable, and .Value throws if it has no value.
                _assessmentExperienceWebService.SkipSkillData(_assessmentPayloadData.InstanceId.Value, OnNextScreen);
                _commandDispatcher.Dispatch(new AssessmentLifecycleUpdateCommand(_assessmentPayloadData.Id, _assessmentPayloadData.InstanceId, AssessmentLifecycleStatus.Skip));
            }
            else
            {
                _assessmentExperienceWebService.SkipSkillData(_assessmentPayloadData.InstanceId.Value, ExitAfterSkip);
            }
                
            Resources.UnloadUnusedAssets();
        }
        
        private void ExitAfterSkip(CYDAVIKWebServicesResponse<AssessmentExperienceInfoPayload> dataFromApi)
        {
            // The response is ignored, and the skip always ends in a cancel with the current
            // progress percentage.
            CancelAssessment();
        }

        public void AnswerQuestion(string answerJson)
        {
            // The response comes back through OnNextScreen, and unlike a skip no loading indicator
            // is started here.
            View.QuestionPanelViewController.FadeOut();
            View.QuestionPanelViewController.DisableQuestion();
            _assessmentExperienceWebService.SubmitAndGetNextScreen(answerJson, OnNextScreen);
        }

        private void OnNextScreen(CYDAVIKWebServicesResponse<AssessmentExperienceInfoPayload> dataFromApi)
        {
            CYDAVIKLog.Log(AssessmentLogCat.Experience, "OnNextScreen");
            // The indicator is cleared before the payload is read, on both the skip and the answer
            // paths.
            FinishLoading();
            CYDAVIKLog.Log("<color=#5555ff>Data from API response: " + JsonConvert.SerializeObject(dataFromApi) + "</color>");
            AssessmentExperienceInfoPayload data = dataFromApi.m_payload;
            // The completion flag is read before the payload is loaded, and it decides whether
            // DoSkillTransition builds a card or ends.
            _somethingComplete = dataFromApi.m_payload.m_isCompleted;
            _assessmentPayloadData.LoadAssessmentData(data);
            var prevSkill = _currentSkill;
            _currentSkill = _assessmentPayloadData.CurrentSkillId;
            // With previous skill 5 and new skill 6 the transition waits on
            // CompleteSkillTransition; on the same skill without completion the next card is
            // requested at once.
            if (prevSkill!=_currentSkill)
            {
                CompleteSkillTransition.Begin();
            }
            else if (_somethingComplete)
            {
                CompleteSkillTransition.Begin();
            }
            else
            {
                DoSkillTransition();
            }
          
        }
        bool _somethingComplete;

        private void SetSkillText()
        {
            // Without group info or a scope, both labels keep their old text.
            if (_assessmentPayloadData == null || _assessmentPayloadData.AssessmentExperienceGroupInfo == null ||
                _assessmentPayloadData.AssessmentExperienceGroupInfo.Scope == null)
            {
                return;
            }

            SetGroupName();

            if (!_assessmentInfoData.DisplaySkillName)
            {
                View.SkillNameLabel.text = string.Empty;
                return;
            }

            View.SkillNameLabel.text = _assessmentPayloadData.AssessmentExperienceGroupInfo.SkillName;
        }

        private void SetGroupName()
        {
            if (!_assessmentInfoData.DisplayGroupName)
            {
                View.GroupNameLabel.text = string.Empty;
                return;
            }

            // For scope "full", a CurrentSkillIndex of 1 with SkillCount 5 gives "GradeName (Skill
            // 2 of 5)", since the index is zero-based.
            if (_assessmentPayloadData.AssessmentExperienceGroupInfo.Scope == "full")
            {
                View.GroupNameLabel.text = string.Format("{0} (Skill {1} of {2})",
                    _assessmentPayloadData.AssessmentExperienceGroupInfo.GradeLevelName,
                    _assessmentPayloadData.CurrentSkillIndex + 1, _assessmentPayloadData.SkillCount);
                return;
            }

            View.GroupNameLabel.text = _assessmentPayloadData.AssessmentExperienceGroupInfo.GradeLevelName;
        }

        private void DoSkillTransition()
        {
            // Reads the flag last set in OnNextScreen.
            if (!_somethingComplete)
            {
                _questionDisplayModelFactory.CreateCard(OnCardCreated);
            }
            else
            {
                CompleteAssessmentExperience();
            }
        }

        private void CompleteAssessmentExperience()
        {
            // Setting this flag also makes any pending DisplayCard wait and CardAnimateOut return,
            // and nothing here resets it.
            _isAnimatingCard = true;
            View.SkipButton.interactable = false;
            View.SkillNameLabel.text = string.Empty;
            View.GroupNameLabel.text = string.Empty;

            // Without a current card the experience ends at once and skips the scale animation.
            if (_currentCard == null)
            {
                CYDAVIKLog.LogWarning(AssessmentLogCat.Experience, "Could not find the proper CardView to animate out");

                CompleteExperience();
                return;
            }

            // Scales the card over 1 s with an InBack ease, then ends the experience when the
            // tween completes.
            _currentCard.ViewObject.transform.DOScale(new Vector3(1.15f, 1.4f, 1.3f), 1f).SetEase(Ease.InBack).OnComplete(CompleteExperience);
        }
        
        private void CompleteExperience()
        {
            // Only the first call dispatches the ended command, and later calls only log a
            // warning.
            if (!_isFinished)
            {
                _isFinished = true;
                _discardedDeck.gameObject.SetActive(false);
                _questionDeck.gameObject.SetActive(false);
                _commandDispatcher.Dispatch(new AssessmentExperienceEndedCommmand(_assessmentInfoData.m_id, _assessmentInfoData.m_instanceID, _assessmentPayloadData.CurrentPayload.m_contextDestination));
            }
            else
            {
                CYDAVIKLog.LogWarning(AssessmentLogCat.Experience, "CompleExperience called multiple times");
            }
      
        }

        private void CardAnimateOut()
        {
            // Guards against a second out-animation while one is still running.
            if (_isAnimatingCard)
            {
                return;
            }

            _isAnimatingCard = true;
            SkipButton.interactable = false;
            _currentCard.AnimateOut();
            // Clears _isAnimatingCard when the out-animation ends, which releases DisplayCard.
            _currentCard.CardAnimOutDone += CardAnimateDone;
            // On completion the final sequence starts; otherwise the previous card slides to its
            // end position and the outgoing card becomes the previous card.
            if (_assessmentPayloadData.IsCompleted)
            {
                CompleteAssessmentExperience();
            }
            else
            {
                if (_previousCard !=null)
                {
                    _previousCard.AnimateOutToEndPosition(0.25f);
                }
            
                _previousCard = _currentCard;
                
                // Promotes the prebuilt next card to current before CardAnimateIn uses it.
                LoadCards();
            }
        }

        private void CardAnimateDone()
        {
            _isAnimatingCard = false;
        }

        private void StartLoading()
        {
            // Only adds a process when none is registered, so repeated calls do not stack
            // indicators.
            if (_loadingProcess == null)
            {
                _loadingProcess = new AssessmentLoadingProcess();
                _loadingIndicatorService.AddLoadingProcess(_loadingProcess);
            }
        }

        private void FinishLoading()
        {
            // FinishLoading pairs with StartLoading and InitializeData and does nothing when no
            // process is registered.
            if (_loadingProcess != null)
            {
                _loadingIndicatorService.RemoveLoadingProcess(_loadingProcess);
                _loadingProcess = null;
            }
        }
    }
}
