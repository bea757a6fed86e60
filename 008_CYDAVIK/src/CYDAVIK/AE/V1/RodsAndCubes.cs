/*
 * Runs a counting question in which the learner builds a number from cube and rod pieces. Start
 * makes a default configuration if none was set, injects dependencies, listens for the no-response
 * toggle command and calls Init. Init finds the child objects by their configured names and wires
 * the buttons. Each add or remove clones or destroys a piece, adjusts Score by that piece's value
 * and calls CheckResult, which enables submit for a positive score. The final Score is reported as
 * a string.
 */
using System;
using System.Collections.Generic;

using CYDAVIK.AE.V1;
using CYDAVIK.Assessments.V1;
using CYDAVIK.Assessments.V1.Commands;
using CYDAVIK.KrakenIoc.Core.V1;
using CYDAVIK.KrakenIoc.Core.V1.Interfaces;

using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.AE.V1 {
    public class RodsAndCubes : CustomQuestionLogic {
        /// <summary>
        /// Both injected fields are filled in Start before they are used.
        /// </summary>
        [Inject]
        private ICommandDispatcher _commandDispatcher;

        [Inject]
        private IQuestionPanelViewController _questionPanelViewController;

        /// <summary>
        /// Running total changed one piece at a time and reset only by RemoveAll; it is not
        /// recomputed from the child counts.
        /// </summary>
        private int Score;

        /// <summary>
        /// Shown in GoalNumberText; CheckResult compares nothing against it.
        /// </summary>
        private int m_goalNumber;

        /// <summary>
        /// The setter stores the value only when the goal object has a TextMeshPro text.
        /// </summary>
        public int GoalNumber {
            get { return m_goalNumber; }
            set { setGoalNumber(value); }
        }

        public int TotalScore {
            get { return Score; }
        }

        private Transform PlayBox;
        private Transform CubesContainer;
        private Transform RodsContainer;
        private Transform ButtonsContainer;

        private Transform CubeItem;
        private Transform RodItem;

        private Transform GoalNumberObj;
        private TextMeshProUGUI GoalNumberText;

        private Button AddCubeButton;
        private Button RemoveCubeButton;

        private Button AddRodButton;
        private Button RemoveRodButton;

        private RodsAndCubesConfiguration _config;

        /// <summary>
        /// Must be set before Start to take effect; otherwise Start creates a default
        /// configuration.
        /// </summary>
        public RodsAndCubesConfiguration Config {
            get { return _config; }
            set { _config = value; }
        }

        /// <summary>
        /// The configuration has to exist before Init reads its names, and injection has to happen
        /// before the dispatcher is used.
        /// </summary>
        void Start() {
            if (Config == null) {
                Config = new RodsAndCubesConfiguration();
            }

            Context.GetContext<AEContext>().Container.Injector.Inject(this);
            _commandDispatcher.AddListener<AssessmentNoResponseToggledCommand>(HandleOC);

            Init();
        }

        public override void Init() {
            base.Init();

            // PlayBox, ButtonsContainer and the two templates are direct children; the containers
            // are found inside PlayBox and the goal and add buttons inside ButtonsContainer. Each
            // name must match, or the next lookup hits a null.
            PlayBox = transform.Find(_config.PlayBoxName);
            ButtonsContainer = transform.Find(_config.ButtonsContainerName);

            CubesContainer = PlayBox.Find(_config.CubesContainerName);
            RodsContainer = PlayBox.Find(_config.RodsContainerName);
            GoalNumberObj = ButtonsContainer.Find(_config.GoalNumberName);

            // The containers are themselves buttons: tapping the cube area removes a cube, and
            // tapping the rod area removes a rod.
            RemoveCubeButton = CubesContainer.GetComponent<Button>();
            RemoveRodButton = RodsContainer.GetComponent<Button>();

            AddCubeButton = ButtonsContainer.Find(_config.AddCubeButtonName).GetComponent<Button>();
            AddRodButton = ButtonsContainer.Find(_config.AddRodButtonName).GetComponent<Button>();

            CubeItem = transform.Find(_config.CubeItemName);
            RodItem = transform.Find(_config.RodItemName);

            // The templates stay hidden; only their active clones count as pieces.
            CubeItem.gameObject.SetActive(false);
            RodItem.gameObject.SetActive(false);

            AddCubeButton.onClick.AddListener(AddCube);
            RemoveCubeButton.onClick.AddListener(RemoveCube);

            AddRodButton.onClick.AddListener(AddRod);
            RemoveRodButton.onClick.AddListener(RemoveRod);

            // The first question's text holds the goal as an integer; empty text skips it, and
            // non-numeric text makes int.Parse throw FormatException.
            if (!String.IsNullOrEmpty(_assessmentPayloadData.Questions[0].Text)) {
                setGoalNumber(int.Parse(_assessmentPayloadData.Questions[0].Text));
            }

            RectTransform playBoxRect = CubesContainer.GetComponent<RectTransform>();
            float playBoxHeight = playBoxRect.rect.height;
            float playBoxWidth = playBoxRect.rect.width;
            if (playBoxWidth > playBoxHeight) {
                //This works when there is only one layer of cubes
                CubesContainer.GetComponent<GridLayoutGroup>().cellSize = new Vector2(playBoxHeight / 10, playBoxHeight / 10);
                // Example: width 600 and height 100 give 10×10 cells, a vertical spacing of
                // 100/2/4 = 12.5 and a horizontal spacing of (600 − 50)/5 = 110. The layout runs
                // only for containers wider than they are tall.
                float cubeSpacingY = playBoxHeight / 2 / 4;
                float cubeSpacingX = (playBoxWidth - playBoxHeight / 2) / 5;

                CubesContainer.GetComponent<GridLayoutGroup>().spacing = new Vector2(cubeSpacingX, cubeSpacingY);
            }
        }

        void setGoalNumber(int value) {
            GoalNumberText = GoalNumberObj.GetComponent<TextMeshProUGUI>();
            if (GoalNumberText == null) {
                Debug.LogWarning("GoalNumberText == null");
                return;
            }
            m_goalNumber = value;
            GoalNumberText.text = GoalNumber.ToString();
        }

        void AddCube() {
            // Adding stops once the child count equals MaxCubes.
            if (CubesContainer.childCount == _config.MaxCubes) {
                return;
            }

            GameObject cube = Instantiate(CubeItem.gameObject);
            cube.SetActive(true);
            // Passing false keeps the clone's local values, so the grid layout positions it.
            cube.transform.SetParent(CubesContainer, false);
            // Example: with CubeValue 1 and RodValue 10, three rods and four cubes give Score 34.
            Score += _config.CubeValue;

            CheckResult();
        }

        void RemoveCube() {
            if (CubesContainer.childCount <= 0) {
                return;
            }

            // Destroy completes at the end of the frame, so childCount falls only after this call;
            // the first child is the one removed.
            Destroy(CubesContainer.GetChild(0).gameObject);
            Score -= _config.CubeValue;

            CheckResult();
        }

        void AddRod() {
            if (RodsContainer.childCount == _config.MaxRods) {
                return;
            }

            GameObject rod = Instantiate(RodItem.gameObject);
            rod.SetActive(true);
            rod.transform.SetParent(RodsContainer, false);
            Score += _config.RodValue;

            CheckResult();
        }

        void RemoveRod() {
            if (RodsContainer.childCount <= 0) {
                return;
            }

            Destroy(RodsContainer.GetChild(0).gameObject);
            Score -= _config.RodValue;

            CheckResult();
        }

        public void RemoveAll() {
            int childCount = RodsContainer.childCount;

            // Walks the children from last to first; destruction is deferred, so the indices stay
            // valid either way.
            for (int i = childCount - 1; i > -1; i--) {
                Destroy(RodsContainer.GetChild(i).gameObject);
            }

            childCount = CubesContainer.childCount;
            for (int i = childCount - 1; i > -1; i--) {
                Destroy(CubesContainer.GetChild(i).gameObject);
            }
            // Score is set to zero directly instead of subtracting each piece's value.
            Score = 0;

            CheckResult();
        }

        /// <summary>
        /// Turning the no-response toggle on clears every piece; CheckResult then disables submit
        /// because Score is 0.
        /// </summary>
        public void HandleOC(AssessmentNoResponseToggledCommand command) {
            if (command.IsOn) {
                RemoveAll();
            }
        }

        /// <summary>
        /// A positive score enables submit and turns the no-response toggle off; zero or a negative
        /// score disables submit.
        /// </summary>
        private void CheckResult() {
            if (Score > 0) {
                _questionPanelViewController.EnableSubmitButton();
                _questionPanelViewController.SetNoResponseToggleOn(false);
            }
            else {
                _questionPanelViewController.DisableSubmitButton();
            }
        }

        public override string GetResult() {
            return Score.ToString();
        }
        public override List<AnswerResponseModel> FillAnswerResponses(List<AnswerResponseModel> answersToFill) {
            // Warns when the count isn't one but still writes the score into the first entry.
            if (answersToFill.Count != 1) {
                Debug.LogWarning("Incorrect number of Answers passed to Rods and Cubes Template");
            }
            answersToFill[0].value = Score.ToString();
            return answersToFill;
        }

        protected virtual void OnDestroy() {
            // Pairs with the AddListener in Start, so a destroyed question no longer receives
            // toggle commands.
            _commandDispatcher.RemoveListener<AssessmentNoResponseToggledCommand>(HandleOC);
        }
    }
}
