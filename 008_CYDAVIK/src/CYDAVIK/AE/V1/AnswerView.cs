/*
 * Drives one answer option on a question card. Awake fills the injected services from the
 * AEContext container. OnSetup copies text and image from the AnswerDisplayModel and hooks the
 * toggle, the input field and the child buttons to handlers. Start then attaches the toggles to a
 * ToggleGroup. Every user action is routed to the owning QuestionCardView (answerQuestion) to add
 * or remove this answer, to the question panel controller to drive the submit button, and then out
 * as an AssessmentAnswerViewUpdatedCommand. answerQuestion must be assigned before Start and
 * before any event fires.
 */
using CYDAVIK.AE.V1.Commands;
using CYDAVIK.AE.V1.Models;
using CYDAVIK.KrakenIoc.Core.V1;
using CYDAVIK.KrakenIoc.Core.V1.Interfaces;
using CYDAVIK.Core.Utils.V2;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.AE.V1
{
    public class AnswerView : TemporaryBindedObject
    {
        public TextMeshProUGUI text;
        public GameObject toggleContainer;
        public Toggle toggle;
        public GameObject inputFieldContainer;
        public InputField inputField;
        public Image image;
        /// <summary>
        /// Local selection state; it is set both by toggle changes and by Select and is not synced
        /// back to the toggle.
        /// </summary>
        public bool isSelected { get; set; }
        public ToggleGroup boolUserInputGroup { get; set; }
        public string answerType { get; set; }

        /// <summary>
        /// Injected fields stay null until Awake runs the injector, so no handler may run before
        /// Awake.
        /// </summary>
        [Inject]
        private ICommandDispatcher _commandDispatcher;

        [Inject]
        private IQuestionPanelViewController _questionPanelViewController;

        [Inject]
        private AssessmentPayloadData _assessmentPayloadData;

        public AnswerDisplayModel DisplayModel
        {
            // A hard cast, unlike the 'as' in OnSetup, so a modelObject of any other type throws
            // here instead of yielding null.
            get { return (AnswerDisplayModel)modelObject; }
        }

        public QuestionCardView answerQuestion { get; set; }

        //*********************************
        void Awake()
        {
            Context.GetContext<AEContext>().Container.Injector.Inject(this);
        }

        //*********************************
        void Start()
        {
            AddToggleGroupToChildren();
        }

        //*********************************
        private bool _forceTextUpdate;

        /// <summary>
        /// The mesh rebuild is deferred to the first Update after OnSetup sets the text, and the
        /// flag is cleared first so each text change forces exactly one rebuild.
        /// </summary>
        void Update()
        {
            if (text && _forceTextUpdate)
            {
                _forceTextUpdate = false;
                text.ForceMeshUpdate(true);
            }
        }

        //*********************************
        public virtual void OnSetup()
        {
            // When the model is missing or of another type, text and image are left untouched, but
            // the listeners below are still attached.
            var displayModel = modelObject as AnswerDisplayModel;

            if (displayModel != null)
            {
                // text
                if (text != null)
                {
                    text.text = displayModel.Text;
                    _forceTextUpdate = true;
                }

                // image
                if (image != null && displayModel.image != null)
                {
                    // Each call creates a new Sprite covering the whole texture, with its pivot at
                    // the bottom-left corner (Vector2.zero).
                    image.sprite = Sprite.Create(displayModel.image,
                        new Rect(0.0f, 0.0f, displayModel.image.width, displayModel.image.height), Vector2.zero);
                    // A Button on an image outside this answer gets OnButtonClicked here; buttons
                    // under this answer get it from the loop below. Calling OnSetup again adds more
                    // listeners.
                    if(image.GetComponent <Button>() && !image.transform.IsChildOf(transform))
                    image.GetComponent<Button>().onClick.AddListener(OnButtonClicked);
                }
            }

            // toggle
            if (toggle)
            {
                toggle.onValueChanged.AddListener(OnToggleChanged);
            }

            // input fields
            if (inputField)
            {
                inputField.onValueChanged.AddListener(OnTextInput);
            }

            // buttons
            var buttonList = GetComponentsInChildren<Button>();
            // GetComponentsInChildren includes this object's own Button and, by default, only
            // active children.
            for (int i = 0; i < buttonList.Length; ++i)
            {
                buttonList[i].onClick.AddListener(OnButtonClicked);
            }
        }

        //*********************************
        public void AddToggleGroupToChildren(ToggleGroup toggleGroup = null)
        {
            // setup toggle group
            if (toggleGroup == null)
                if (_assessmentPayloadData.ScreenShowNoResponse == 1)
                {
                    // With ScreenShowNoResponse equal to 1, every answer shares the panel-wide
                    // group; otherwise the group comes from the question card, which must already
                    // be set.
                    toggleGroup = _questionPanelViewController.ToggleGroup;
                }
                else
                {
                    toggleGroup = answerQuestion.transform.GetComponent<ToggleGroup>();
                }
            // An already assigned group always wins, so a toggleGroup passed after one is set has
            // no effect.
            if (boolUserInputGroup == null)
            {
                boolUserInputGroup = toggleGroup;
            }
            if (boolUserInputGroup != null)
            {
                var toggleList = GetComponentsInChildren<Toggle>();
                foreach (var t in toggleList)
                {
                    t.group = boolUserInputGroup;
                }
            }
        }

        //*********************************
        private void HandleSelectAnswerClick()
        {
            // Clears the card's answers, visually deselects every other AnswerView under the
            // panel, and then flips this one's highlight.
            answerQuestion.ClearAnswers();

            var answers = _questionPanelViewController.Transform.GetComponentsInChildren<AnswerView>();
            foreach (var answerObject in answers)
            {
                if (answerObject != this)
                {
                    answerObject.Select(false);
                }
            }
            Select(!isSelected);
        }

        //*********************************
        public void OnToggleChanged(bool value)
        {
            // Only turning the toggle on re-checks the submit button; turning it off removes the
            // answer and dispatches the command, but leaves the button state alone.
            if (value)
            {
                isSelected = true;
                answerQuestion.SelectAnswer(this);
                _questionPanelViewController.CheckAnswersAndEnableSubmitButton();
                AnswerUpdated();
            }
            else
            {
                isSelected = false;
                answerQuestion.RemoveAnswer(this);
                AnswerUpdated();
            }

            // For answerType 4, the input field container is visible only while this toggle is on.
            if (DisplayModel.answerType == 4 && inputField && inputFieldContainer)
            {
                inputFieldContainer.SetActive(value);
            }
        }

        //*********************************
        public void OnButtonClicked()
        {
            if (toggle)
            {
                // Setting isOn invokes OnToggleChanged when the value changes, so the card is
                // cleared first and then this answer is re-added or removed there before the
                // command below is dispatched.
                answerQuestion.ClearAnswers();
                toggle.isOn = !toggle.isOn;
            }
            AnswerUpdated();
        }

        //*********************************
        public void OnTextInput(string value)
        {
            // If the first child is not named inputBG, it moves one position later among its
            // siblings.
            if (this.transform.GetChild(0).transform.name != "inputBG")
            {
                this.transform.GetChild(0).transform.SetSiblingIndex(this.transform.GetChild(0).transform.GetSiblingIndex()+1);
            }
            // Any non-empty text selects this answer and switches off the no-response toggle.
            // Empty text only disables submit and does not remove the answer from the card.
            if (value.Length > 0)
            {
                answerQuestion.SelectAnswer(this);
                _questionPanelViewController.SetNoResponseToggleOn(false);
                _questionPanelViewController.EnableSubmitButton();
            }
            else
            {
                _questionPanelViewController.DisableSubmitButton();
            }
        }

        //*********************************
        public void Select(bool isSelected)
        {
            // Purely visual apart from isSelected: red when selected, white otherwise; neither the
            // toggle nor the card is changed.
            this.isSelected = isSelected;
            if (text != null)
            {
                text.color = isSelected ? Color.red : Color.white;
            }

            if (image != null)
            {
                image.color = isSelected ? Color.red : Color.white;
            }
        }

        //*********************************
        private void AnswerUpdated()
        {
            _commandDispatcher.Dispatch(new AssessmentAnswerViewUpdatedCommand(this));
        }

        public void ClearAnswerValues()
        {
            // Switching an on toggle off runs OnToggleChanged(false), and clearing the field can
            // run OnTextInput with an empty string, so the card and the submit button update too.
            if (toggle != null)
            {
                toggle.isOn = false;
            }

            if (inputField != null)
            {
                inputField.text = string.Empty;
            }
        }

        public void ClearAnswerText()
        {
            if (text != null)
            {
                text.text = string.Empty;
            }
        }
    }
}
