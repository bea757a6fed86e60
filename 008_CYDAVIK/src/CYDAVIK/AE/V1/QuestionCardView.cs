/*
 * TemporaryBindedObject attaches an id, a model object and a list of form children to a
 * GameObject; QuestionCardView builds the base question card on top of it. Awake injects the panel
 * controller, card builder and payload from the AE context. OnSetupCard fills text, image and
 * drop-zone hooks, and OnSetupAnswers instantiates answer prototypes and orders them. Selections
 * collected in _selectedAnswers through SelectAnswer, RemoveAnswer and drop-zone events drive
 * HasValidResponse, UserHasTakenAction and GetResponse. When nested cards exist, the checks and
 * GetResponses defer to them.
 */
using System.Collections.Generic;
using CYDAVIK.AE.V1.Models;
using CYDAVIK.KrakenIoc.Core.V1;
using MovementEffects;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Image = UnityEngine.UI.Image;

namespace CYDAVIK.AE.V1
{
    public class TemporaryBindedObject : MonoBehaviour
    {
        public int id { get; set; }
        public TemporarySerializableObject modelObject { get; set; }
        /// <summary>
        /// For question cards, OnSetupAnswers fills this with the answer views it instantiates.
        /// </summary>
        public List<TemporaryBindedObject> formChildren = new List<TemporaryBindedObject>();
    }

    public class QuestionCardView : TemporaryBindedObject
    {
        [Inject] protected IQuestionPanelViewController _questionPanelViewController;
        [Inject] protected IQuestionCardViewBuilder _questionCardViewBuilder;
        [Inject] protected AssessmentPayloadData _assessmentPayloadData;

        [SerializeField] protected TextMeshProUGUI _textLabel;
        [SerializeField] protected Image _image;
        public RectTransform AnswerContainer;

        /// <summary>
        /// The answers currently chosen on this card; nested cards keep their own lists.
        /// </summary>
        private readonly List<AnswerView> _selectedAnswers = new List<AnswerView>();

        private void Awake()
        {
            // Injection happens in Awake, so the injected fields are set before any setup method
            // uses them.
            Context.GetContext<AEContext>().Container.Injector.Inject(this);
        }

        public virtual bool HasValidResponse
        {
            get
            {
                QuestionCardView[] questionCardViews = GetComponentsInChildren<QuestionCardView>();

                // The result includes this component, so a length of 1 means no nested cards; the
                // card is then valid with at least one selection. With nested cards, every nested
                // card must be valid, and this card's own selections are ignored.
                if (questionCardViews.Length == 1)
                {
                    return _selectedAnswers.Count > 0;
                }
                else
                {
                    // Allow children to specify that it not be used for checking valid responses on the parent card
                    foreach (var cardView in questionCardViews)
                    {
                        if (cardView != this && !cardView.HasValidResponse)
                        {
                            return false;
                        }
                    }
                    return true;
                }
            }
        }

        /// <summary>
        /// Unlike HasValidResponse, this is true when any single nested card has a selection, not
        /// only when all of them do.
        /// </summary>
        public virtual bool UserHasTakenAction
        {
            get
            {
                bool userHasTakenAction = false;
                
                QuestionCardView[] questionCardViews = GetComponentsInChildren<QuestionCardView>();

                if (questionCardViews.Length == 1)
                {
                    return _selectedAnswers.Count > 0;
                }
                
                // Allow children to specify that it not be used for checking valid responses on the parent card
                foreach (var cardView in questionCardViews)
                {
                    if (cardView != this)
                    {
                        // C# allows reading another instance's private field of the same class, so
                        // nested selections are counted directly without recursing into their
                        // getters.
                        userHasTakenAction |= cardView._selectedAnswers.Count > 0;
                    }
                }
                
                return userHasTakenAction;
            }
        }

        /// <summary>
        /// Null when the model is not a QuestionDisplayModel, and the setup methods below then
        /// throw on member access.
        /// </summary>
        public QuestionDisplayModel DisplayModel => modelObject as QuestionDisplayModel;

        public virtual void OnSetupCard()
        {
            OnSetupText();
            OnSetupImage();
            OnSetupDropZones();
        }

        protected virtual void OnSetupText()
        {
            if (_textLabel)
            {
                _textLabel.text = DisplayModel.text;
            }
        }

        protected virtual void OnSetupImage()
        {
            if (_image != null)
            {
                if (DisplayModel.image != null)
                {
                    // The sprite covers the whole texture with its pivot at the bottom-left corner
                    // (Vector2.zero).
                    _image.sprite = Sprite.Create(DisplayModel.image, new Rect(0, 0, DisplayModel.image.width, DisplayModel.image.height), Vector2.zero);
                }
                else
                {
                    // A sprite already assigned on the Image is kept; only an empty Image is made
                    // fully transparent so it draws nothing.
                    if (_image.sprite == null)
                    {
                        _image.color = new Color(0, 0, 0, 0);
                    }
                }
            }
        }

        public virtual void OnSetupAnswers()
        {
            Transform container = null;
            if (AnswerContainer)
            {
                container = AnswerContainer;
            }

            if (container == null)
            {
                container = transform;
            }

            // Sorts the model's children in place; the loop below casts every child to
            // AnswerDisplayModel.
            DisplayModel.children.Sort(new AnswerOrderComparison());

            foreach (AnswerDisplayModel answer in DisplayModel.children)
            {
                // An answer whose prototype id the builder does not return is skipped, and gets no
                // view and no entry in formChildren.
                var go = _questionCardViewBuilder.GetProtoById(answer.protoId);

                if (go != null)
                {
                    GameObject go_child = Instantiate(go);
                    AnswerView answerView = go_child.GetComponent<AnswerView>();
                    // worldPositionStays false keeps the prefab's local layout under the new
                    // parent.
                    go_child.transform.SetParent(container, false);
                    answerView.modelObject = answer;
                    answerView.id          = answer.id;
                    answerView.OnSetup();
                    formChildren.Add(answerView);
                    go_child.name = "child_" + answer.id;
                }
            }

            // Children placed before the first AnswerView, such as a header, are counted so
            // answers are ordered after them. Example: two leading non-answer children and an
            // answer with Order 1 give sibling index 3. Counting stops at the first AnswerView, so
            // only leading children shift the indices.
            if (formChildren.Count > 1)
            {
                int numberOfIgnoredChildren = 0;

                for (int i = 0; i < container.childCount; i++)
                {
                    if (container.GetChild(i).GetComponent<AnswerView>())
                    {
                        break;
                    }
                    else
                    {
                        numberOfIgnoredChildren++;
                    }
                }

                foreach (AnswerView child in formChildren)
                {
                    child.transform.SetSiblingIndex(child.DisplayModel.Order + numberOfIgnoredChildren);
                }
            }
        }

        protected virtual void OnSetupDropZones()
        {
            // Includes zones on nested cards, so their assignments and removals also update this
            // card's selections.
            DropZone[] zones = GetComponentsInChildren<DropZone>();
            for (int i = 0; i < zones.Length; i++)
            {
                zones[i].ItemAssigned += OnDropImage;
                zones[i].ItemRemoved += OnItemRemoved;
            }
        }

        public virtual void OnReadyForDisplay()
        {
        }

        public virtual void ClearAnswers()
        {
            // Reset SelectedIds
            for (int i = 0; i < _selectedAnswers.Count; i++)
            {
                // Each answer view resets its own values before the list is emptied.
                _selectedAnswers[i].ClearAnswerValues();
            }

            _selectedAnswers.Clear();
        }

        public virtual void SelectAnswer(AnswerView answerView)
        {
            // Null and duplicate entries are ignored here.
            if (answerView != null && !_selectedAnswers.Contains(answerView))
            {
                _selectedAnswers.Add(answerView);
            }
        }

        public virtual void RemoveAnswer(AnswerView answerView)
        {
            _selectedAnswers.Remove(answerView);
        }

        public void OnPointerDown(PointerEventData data)
        {
            
        }

        public void OnDrag(PointerEventData data)
        {
            
        }

        public void OnPointerUp(PointerEventData data)
        {
            
        }

        public void OnItemRemoved(DropItem item)
        {
            if (item.GetComponent<AnswerDropItem>() != null)
            {
                // Remove drops only the first matching entry.
                _selectedAnswers.Remove(item.GetComponent<AnswerDropItem>().ItemAnswer);    
            }
            _questionPanelViewController.CheckAnswersAndEnableSubmitButton();
        }

        public void OnDropImage(DropItem item)
        {
            if (item.GetComponent<AnswerDropItem>() != null)
            {
                // Adds the dropped item's answer with no duplicate check, unlike SelectAnswer.
                _selectedAnswers.Add(item.GetComponent<AnswerDropItem>().ItemAnswer);
            }
            _questionPanelViewController.CheckAnswersAndEnableSubmitButton();
        }

        protected virtual QuestionResponseModel GetResponse()
        {
            QuestionResponseModel questionResponse = new QuestionResponseModel();
            questionResponse.id = modelObject.id;

            foreach (AnswerView answerView in _selectedAnswers)
            {
                AnswerResponseModel answerResponse = new AnswerResponseModel()
                {
                    id = answerView.id,
                    value = answerView.DisplayModel.Value,
                    answerType = ((AnswerDisplayModel)answerView.modelObject).answerType.GetValueOrDefault()
                };

                // When the answer has an input field, its typed text replaces the model value. If
                // there is an input container, this happens only while the container is active, so
                // unused choices keep the model value.
                if (answerView.inputField)
                {
                    // In the case of the muliple choice inside a complex... Since the choices are always present, but not used...  check if use is active...
                    // In most cases the container will be inactive..
                    if (answerView.inputFieldContainer)
                    {
                        if (answerView.inputFieldContainer.activeSelf)
                        {
                             answerResponse.value = answerView.inputField.text;
                        }
                    }
                    else
                    {
                        answerResponse.value = answerView.inputField.text;
                    }
                   
                }

                questionResponse.answers.Add(answerResponse);
            }

            return questionResponse;
        }

        /// <summary>
        /// Without nested cards the card reports its own response. Otherwise it reports one
        /// response per nested card and none for itself.
        /// </summary>
        public virtual List<QuestionResponseModel> GetResponses()
        {
            List<QuestionResponseModel> questionResponses = new List<QuestionResponseModel>();
            
            QuestionCardView[] questionCardViews = GetComponentsInChildren<QuestionCardView>();

            if (questionCardViews.Length == 1)
            {
                questionResponses.Add(questionCardViews[0].GetResponse());
            }
            else
            {
                // Allow children to specify that it not be used for getting responses on the parent card
                for (var i = 0; i < questionCardViews.Length; i++)
                {
                    if (questionCardViews[i] != this)
                    {
                        questionResponses.Add(questionCardViews[i].GetResponse());
                    }
                }
            }

            return questionResponses;
        }
    }
}
