/*
 * Runs a pictograph question in which answer items start in fixed slots, get dragged into table
 * zones, and are reported by which zone they end in. OnSetupImage cuts the display image into a
 * 3-row by 4-column sprite grid, shows sprites on the colour swatches and keeps the array.
 * OnSetupAnswers then hands that array to every answer view, so the image step has to run first.
 * OnSetupAnswers also parks each answer's drop item in its matching starting zone and subscribes
 * to its assignment event, which marks the card as answered. GetResponse turns each item's current
 * zone into a value string.
 */
using System.Linq;
using CYDAVIK.Assessments.UI;
using CYDAVIK.AE.V1;
using CYDAVIK.Core.Utils.V2;
using UnityEngine;
using UnityEngine.UI;
using Image = UnityEngine.UI.Image;

namespace CYDAVIK.AE.V1
{
    public class CreatePictographQuestionCardView : QuestionCardView
    {
        [SerializeField] private DropZone[] _initDropZones;
        [SerializeField] private DropZone[] _tableDropZones;
        [SerializeField] private Image[] _colorSwatches;

        private bool _userHasTakenAction;
        /// <summary>
        /// Grid size passed to UIUtils.SplitToSprites; swatch i takes sprite i, so there must be no
        /// more swatches than sprites returned.
        /// </summary>
        private int _spriteSplitRows = 3;
        private int _spriteSplitCols = 4;

        [HideInInspector]
        public Sprite[] _splitSprites;


        /// <summary>
        /// Becomes true on the first assignment of any item to any zone, starting slots included,
        /// and nothing shown here sets it back to false.
        /// </summary>
        public override bool HasValidResponse => _userHasTakenAction;

        /// <summary>
        /// Left empty so the base class does not write DisplayModel.text into a label.
        /// </summary>
        protected override void OnSetupText()
        {
            
        }

        protected override void OnSetupImage()
        {
            if(DisplayModel.image != null)
            {
                // The sprites are kept in the field because OnSetupAnswers passes the same array
                // on to each answer view.
                _splitSprites = UIUtils.SplitToSprites(DisplayModel.image, _spriteSplitRows, _spriteSplitCols);
                for(int i = 0; i<_colorSwatches.Length; i++)
                {
                    _colorSwatches[i].sprite = _splitSprites[i];
                }
            }
            else
            {
                CYDAVIKLog.LogWarning("Display Image is null");
            }
        }

        /// <summary>
        /// Left empty so no zone events are wired here; user actions arrive through the drop items'
        /// AssignedToDropZone events instead.
        /// </summary>
        protected override void OnSetupDropZones() { }

        private readonly System.Collections.Generic.List<GameObject> _answerObjs = new System.Collections.Generic.List<GameObject>();

        private readonly System.Collections.Generic.List<ConfigurableAnswerDropItem> _dropItems =
            new System.Collections.Generic.List<ConfigurableAnswerDropItem>();

        public override void OnSetupAnswers()
        {
            base.OnSetupAnswers();

            foreach (AnswerView answerView in formChildren)
            {
                _answerObjs.Add(answerView.gameObject);

                CreatePictographAnswerView pAnswer = answerView as CreatePictographAnswerView;
                // _splitSprites is only assigned in OnSetupImage and only when the display image
                // exists; otherwise this passes whatever the field already held.
                pAnswer.SetupSpriteImage(_splitSprites);

                ConfigurableAnswerDropItem dropItem = answerView.GetComponent<ConfigurableAnswerDropItem>();
                _dropItems.Add(dropItem);
            }

            MoveDropItemsToInitialPosition();
        }

        protected void MoveDropItemsToInitialPosition()
        {
            for (int i = 0; i < _dropItems.Count; i++)
            {
                ConfigurableAnswerDropItem item = _dropItems[i];
                // Item i is paired with starting zone i; once items outnumber starting zones the
                // method returns, so that item and every later one get no original zone and no
                // subscription.
                if(i >= _initDropZones.Length)
                {
                    Debug.LogWarning("Not enough initial positions for all the drop items...");
                    return;
                }
                item.OriginalDropZone = _initDropZones[i];
                // Moves the item into the starting zone just assigned as its original, so every
                // paired item begins in its own slot.
                item.SendBackToOriginalParent();
                item.AssignedToDropZone += OnAssignedToDropZone;
            }
        }

        /// <summary>
        /// Any assignment lets the controller re-check the submit button. Only a drop into a table
        /// zone switches off the no-response toggle, so moving an item back to a starting slot
        /// leaves that toggle as it is.
        /// </summary>
        private void OnAssignedToDropZone(AnswerDropItem answerDropItem, DropZone dropZone)
        {
            _userHasTakenAction = true;
            _questionPanelViewController.CheckAnswersAndEnableSubmitButton();
            if (_tableDropZones.Contains(dropZone))
            {
                _questionPanelViewController.SetNoResponseToggleOn(false);
            }

        }

        /// <summary>
        /// Returns every tracked item to its starting zone; the base selection list is not touched.
        /// </summary>
        public override void ClearAnswers()
        {
            for (int i = 0; i < _dropItems.Count; i++)
            {
                _dropItems[i].SendBackToOriginalParent();
            }
        }

        protected override QuestionResponseModel GetResponse()
        {
            QuestionResponseModel questionResponse = new QuestionResponseModel();
            questionResponse.id = DisplayModel.id;
            questionResponse.answers = new System.Collections.Generic.List<AnswerResponseModel>();

            for (int i = 0; i < _dropItems.Count; i++)
            {
                AnswerResponseModel answerResponse = new AnswerResponseModel();

                answerResponse.id = _dropItems[i].ItemAnswer.id;
                // Zone-to-value mapping: starting slot gives "-1", and table zones 0 to 3 give "0"
                // to "3". For example, an item resting in _tableDropZones[2] fails the first three
                // tests and gets "2". An item in any other zone keeps its default value. Table
                // zones are indexed only as far as the chain gets, so a card with fewer than four
                // table zones fails only when an item sits past the last one.
                if (_dropItems[i].CurrentDropZone == _dropItems[i].OriginalDropZone)
                {
                    Debug.Log("answer -1");
                    answerResponse.value = "-1";
                }
                else if (_dropItems[i].CurrentDropZone == _tableDropZones[0])
                {
                    Debug.Log("answer 0");
                    answerResponse.value = "0";
                }
                else if (_dropItems[i].CurrentDropZone == _tableDropZones[1])
                {
                    Debug.Log("answer 1");
                    answerResponse.value = "1";
                }
                else if (_dropItems[i].CurrentDropZone == _tableDropZones[2])
                {
                    Debug.Log("answer 2");
                    answerResponse.value = "2";
                }
                else if (_dropItems[i].CurrentDropZone == _tableDropZones[3])
                {
                    Debug.Log("answer 3");
                    answerResponse.value = "3";
                }

                questionResponse.answers.Add(answerResponse);
            }
            
            return questionResponse;
        }

    }
}
