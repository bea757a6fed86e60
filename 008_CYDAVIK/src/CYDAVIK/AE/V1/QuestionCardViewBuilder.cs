/*
 * Builds question card views when a ShowQuestionCardCommand arrives. A multi-question container
 * model gets a base card plus one sub card for each question in the payload. Any other model gets
 * a single card with custom logic chosen by protoId, image and text highlighters, and answer
 * wiring. Every build destroys the previous base card and registers the new card views with the
 * question panel controller. The constructor subscribes to the two commands and Dispose
 * unsubscribes them and drops all references.
 */
using System.Linq;
using CYDAVIK.AE.V1.Commands;
using CYDAVIK.AE.V1.Models;
using CYDAVIK.Assessments.V1;
using CYDAVIK.Assessments.V1.Commands;
using CYDAVIK.Core.Utils.V2;
using CYDAVIK.KrakenIoc.Core.V1;
using CYDAVIK.KrakenIoc.Core.V1.Interfaces;
using CYDAVIK.UIServices.V1.Interfaces;
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.AE.V1
{
    public class QuestionCardViewBuilder : IQuestionCardViewBuilder, System.IDisposable
    {
        /// <summary>
        /// The [Inject] fields are filled by the container. Only the dispatcher is passed to the
        /// constructor and used there.
        /// </summary>
        [Inject] private IViewFactory _viewFactory;
        [Inject] private IAssessmentExperienceViewController _assessmentExperienceViewController;
        [Inject] public IQuestionPanelViewController _questionPanelViewController;
        [Inject] private AssessmentPayloadData _assessmentPayloadData;
        /// <summary>
        /// Base card from the latest build. It is destroyed at the start of the next BuildBaseCard.
        /// </summary>
        private GameObject _currentQuestionCard;

		ICommandDispatcher _commandDispatcher;

		/// <summary>
		/// Set to Full in every BuildBaseCard and passed to both kinds of text highlighter setup.
		/// </summary>
		TextHighlight.HighlightMode _textHighlightMode;

        /// <summary>
        /// Set by HandleShowCard before any build. BuildBaseCard reads it for the card name, id and
        /// no-response visibility, so builds depend on this order.
        /// </summary>
        private QuestionDisplayModel _questionDisplayModel;

		public QuestionCardViewBuilder(ICommandDispatcher commandDispatcher)
        {
	        _commandDispatcher = commandDispatcher;
	        _commandDispatcher.AddListener<ShowQuestionCardCommand>(HandleShowCard);
            _commandDispatcher.AddListener<AssessmentExperienceCreatedCommand>(Initialize);
        }
        
        /// <summary>
        /// Initializes the panel controller once the experience reports it has been created.
        /// </summary>
        void Initialize(AssessmentExperienceCreatedCommand command)
        {
            _questionPanelViewController.Initialize();
        }
        
        /// <summary>
        /// Looks up a Resources path for the id. It logs an error and returns null when the id has
        /// no entry. The result is also null when the loaded asset is not a GameObject.
        /// </summary>
        public GameObject GetProtoById(int id)
        {
           if( AssessmentCenterConstants.AE_PREFAB_MAP.ContainsKey(id))
           {
              var path = AssessmentCenterConstants.AE_PREFAB_MAP[id];
              return Resources.Load(path) as GameObject;
           }

           CYDAVIKLog.LogError(AssessmentLogCat.Experience, "Could not find Template with id " + id);
           return null;
        }

        /// <summary>
        /// Removes the same two listeners the constructor added. After this call the builder holds
        /// no references and should not be used again.
        /// </summary>
        public void Dispose()
        {
            _commandDispatcher.RemoveListener<AssessmentExperienceCreatedCommand>(Initialize);
            _commandDispatcher.RemoveListener<ShowQuestionCardCommand>(HandleShowCard);
            _commandDispatcher = null;
            _viewFactory = null;
            _assessmentExperienceViewController = null;
            _questionPanelViewController = null;
            _assessmentPayloadData = null;
        }

        /// <summary>
        /// In the multi-question path, answers and highlighters are set up per sub card inside
        /// BuildMultiQuestionCard. In both paths, currentQuestionCardView is the base card from
        /// BuildBaseCard, which is readied last.
        /// </summary>
        private void HandleShowCard(ShowQuestionCardCommand command)
		{
		    _questionDisplayModel = command.questionCard;
		    if (_questionDisplayModel is QuestionDisplayModelMultiQuestionDisplayContainer)
		       BuildMultiQuestionCard(_questionDisplayModel, _questionPanelViewController.QuestionParent);
            else
            {
                BuildOnlyCard(_questionDisplayModel, _questionPanelViewController.QuestionParent);
                SetupAnswers(_questionDisplayModel, _questionPanelViewController.currentQuestionCardView);
                _questionPanelViewController.AddQuestionHightlighters(_assessmentExperienceViewController.HighlightImage, _textHighlightMode, _assessmentExperienceViewController.HighlightColor);
            }
            _questionPanelViewController.currentQuestionCardView.OnReadyForDisplay();
		}

		/// <summary>
		/// OnSetupAnswers runs only when a base card exists and the model has children. Every form
		/// child is expected to be an AnswerView, and each one is linked back to this card.
		/// </summary>
		private void SetupAnswers(QuestionDisplayModel questionDisplayModel, QuestionCardView questionCardView)
        {
            if (_currentQuestionCard != null &&
                questionDisplayModel.children.Count > 0 && questionDisplayModel.children.Count != 0)
            {
                 questionCardView.OnSetupAnswers();
            }
            if (questionCardView.formChildren != null && questionCardView.formChildren.Count > 0)
            {
                foreach (var child in questionCardView.formChildren)
                {
                    var anser = child as AnswerView;
                    anser.answerQuestion = questionCardView;
                }
            }

        }

        /// <summary>
        /// The base card must exist before custom logic and highlighters are attached. Each
        /// highlighter is registered under the card id only when one was found on the card.
        /// </summary>
        void BuildOnlyCard(QuestionDisplayModel card, Transform parent = null)
        {
            BuildBaseCard(true, parent);
            ApplyQuestionCustomLogic(_currentQuestionCard, card);
            var imgEggg = ExperienceHighlighter.AddHighlighter(_currentQuestionCard.transform, _assessmentExperienceViewController.HighlightImage);
            if (imgEggg != null)
                _questionPanelViewController.AddImageHighlighter(card.id, imgEggg);
            
			var txtHighlighter = ExperienceHighlighter.AddTextHighlighter(_currentQuestionCard.transform, _textHighlightMode, _assessmentExperienceViewController.HighlightColor);
            if (txtHighlighter != null)
                _questionPanelViewController.AddTextHighlighter(card.id, txtHighlighter);
      
        }

        /// <summary>
        /// Resets the panel state and replaces any previous card with a new instance of the
        /// payload's screen prefab. Example: model id 12 with sound "intro" gives the name
        /// "questionCard_12 snd_intro".
        /// </summary>
        private void BuildBaseCard(bool cardOnly, Transform cardParent)
        {
            _textHighlightMode = TextHighlight.HighlightMode.Full;
            _questionPanelViewController.IsNextButtonAnimated = false;
            _questionPanelViewController.IsAutoNextScreen = false;
            _questionPanelViewController.ResetPanel();
            if (_currentQuestionCard != null)
            {
                Object.DestroyObject(_currentQuestionCard);
            }
            
            var screenPrefab = _viewFactory.Create<ITemplateViewController>(
                _assessmentPayloadData.ScreenPrefab, _assessmentPayloadData.ScreenPrefab);
            _currentQuestionCard = screenPrefab.GameObject;
            
            _currentQuestionCard.name =
                "questionCard_" + _questionDisplayModel.id + " snd_" + _questionDisplayModel.sound;
            _currentQuestionCard.transform.SetParent(cardParent, false);
            // As the first sibling, the card is drawn before the other children of the parent, so
            // it sits behind them.
            _currentQuestionCard.transform.SetAsFirstSibling();
           
            _questionPanelViewController.currentQuestionCardView = _currentQuestionCard.GetComponent<QuestionCardView>();
            // Only a single card gets an id and joins the panel's card list. In the multi path,
            // the sub cards are added to the list instead.
            if (cardOnly)
            {
                _questionPanelViewController.currentQuestionCardView.id = _questionDisplayModel.id;
                _questionPanelViewController.CurrentQuestionCardViewList.Add(
                    _questionPanelViewController.currentQuestionCardView);
            }
            else
            {
                _questionPanelViewController.currentQuestionCardView.modelObject = _questionDisplayModel;
            }

            _questionPanelViewController.currentQuestionCardView.modelObject = _questionDisplayModel;
            _questionPanelViewController.currentQuestionCardView.OnSetupCard();
            // override visibility from template prefab with data structure
            _questionPanelViewController.SetNoResponseToggleVisiblity(!_questionDisplayModel.isNoRsponseHided);
            _questionPanelViewController.SetNoResponseToggleOn(false);
        }

        /// <summary>
        /// Build questions with the new QUESTION_MULTI_QUESTION_DISPLAY_CONTAINER type,
        /// which allow multiple question's within a panel
        /// </summary>
        private void BuildMultiQuestionCard(QuestionDisplayModel card, Transform parent = null)
        {
            BuildBaseCard(false, parent);
            // Assumes the container's optionsContainer list and the payload Questions list each
            // have at least QuestionsNumber entries. Each options entry must be a
            // QuestionDisplayModelOptionsContainer, or the cast throws.
            for (var i = 0; i < _assessmentPayloadData.QuestionsNumber; ++i)
            {
                QuestionDisplayModelOptionsContainer optionsContainer = (QuestionDisplayModelOptionsContainer)((QuestionDisplayModelMultiQuestionDisplayContainer)card).optionsContainer[i];
                
                // Sub cards go into the first LayoutGroup found under the base card.
                var layoutGroup = _currentQuestionCard.GetComponentInChildren<LayoutGroup>();

                ITemplateViewController controller;

                // If the "sub_" prefab cannot be created, that question is skipped without any
                // log.
                try
                {
                    controller = _viewFactory.Create<ITemplateViewController>("sub_" + _assessmentPayloadData.ScreenPrefab, "sub_" + _assessmentPayloadData.ScreenPrefab);
                }
                catch
                {
                    continue;
                }

                var qCardGameObject = controller.GameObject;
                qCardGameObject.name = "subQuestion_" + optionsContainer.id;
                qCardGameObject.transform.SetParent(layoutGroup.transform, false);

                QuestionCardView questionCardView = qCardGameObject.GetComponent<QuestionCardView>();
                // The card id comes from the payload question, while the highlighter is registered
                // under the options container id.
                questionCardView.id = _assessmentPayloadData.Questions[i].Id;
                questionCardView.modelObject = optionsContainer;
                
                questionCardView.OnSetupCard();

                // Instantiated Prefab fields (like AnswerContainer) are null,
                // so we assign them manually here.
                if (questionCardView.AnswerContainer == null)
                    questionCardView.AnswerContainer = qCardGameObject.transform.GetChild(qCardGameObject.transform.childCount - 1).GetComponent<RectTransform>();

                _questionPanelViewController.CurrentQuestionCardViewList.Add(questionCardView);
                var itemHigh = qCardGameObject.GetComponent<ItemHighlight>();
                if (itemHigh)
                {
                    // assign image highlighter
                    if (itemHigh._highlighter != null)
                        _questionPanelViewController.AddImageHighlighter(optionsContainer.id, itemHigh._highlighter);

                    // Only the first sub card starts out highlighted.
                    if (i == 0 && itemHigh != null)
                        itemHigh.ShowHighlight();
                }
                else
                {
                    Debug.LogWarning("Missing Highlight: " + qCardGameObject);
                }

                SetupAnswers(optionsContainer, questionCardView);

                // Each sub card is readied here. The base card is readied afterwards in
                // HandleShowCard.
                questionCardView.OnReadyForDisplay();
            }
        }
        /// <summary>
        /// The added component lives on the new card object, so it goes away when the next build
        /// destroys that card. For any other protoId the field is set to null, which clears logic
        /// left on the model by an earlier build.
        /// </summary>
        private void ApplyQuestionCustomLogic(GameObject questionObject, QuestionDisplayModel card)
        {
            switch (card.protoId)
            {
                case 14: //rods and cubes
                    card.custonQuestionLogic = questionObject.AddComponent<RodsAndCubes>();
                    break;
                case 28: //rods and cubes with custom containers
                    card.custonQuestionLogic = questionObject.AddComponent<RodsAndCubes>();
                    var rodsAndCubes = card.custonQuestionLogic as RodsAndCubes;
                    var rodsAndCubesConfig = new RodsAndCubesConfiguration();
                    rodsAndCubesConfig.RodsContainerName = "mainContainer/rodsContainer";
                    rodsAndCubesConfig.CubesContainerName = "mainContainer/cubesContainer";
                    // Case 28 differs from 14 only by this configuration: named child paths for
                    // the rod and cube containers and a limit of 9 rods.
                    rodsAndCubesConfig.MaxRods = 9;
                    rodsAndCubes.Config = rodsAndCubesConfig;
                    break;
                case 15: // number book cover
                    card.custonQuestionLogic = questionObject.AddComponent<CoverBookChildName>();
                    break;
                default:
                    card.custonQuestionLogic = null;
                    return;
            }
        }
    }
}
