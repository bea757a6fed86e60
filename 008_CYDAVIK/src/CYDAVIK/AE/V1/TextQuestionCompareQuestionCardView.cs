/*
 * Shows a comparison sentence with a blank that the player fills with one answer by dragging or
 * clicking. OnSetupText swaps the underscore for invisible answer text between narrow spaces and
 * records the gap's centre. On the first Update, every answer zone and item gets the widest zone's
 * width, and the drop handle is sized to match and moved onto the gap. A click animates an item
 * into the handle or sends the current occupant back, and the handle's events drive the base
 * selection list.
 */
using CYDAVIK.AE.V1;
using CYDAVIK.Assessments.V1.Utils;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using MovementEffects;

namespace CYDAVIK.AE.V1
{
    public class TextQuestionCompareQuestionCardView : QuestionCardView
    {
        [SerializeField] private RectTransform _dropParentRect;
        [SerializeField] private DropZone _dropHandle;

        private int _charIndex;
        private bool _didInitialSetup;
        private float _prefWidth;
        private float _center;
        /// <summary>
        /// Em width of the padding on each side of the hidden answer, much narrower than the
        /// select-a-word card's padding.
        /// </summary>
        private float _em = 0.4f;
        private void Update()
        {
            if(!_didInitialSetup)
            {
                TextQuestionSelectAWordAnswerView[] textAnswerViews = GetComponentsInChildren<TextQuestionSelectAWordAnswerView>();
                _prefWidth = 0;

                foreach(TextQuestionSelectAWordAnswerView textAnswerView in textAnswerViews)
                {
                    // The widest answer zone becomes the shared width for zones, items and the
                    // handle.
                    float preferredWidth = LayoutUtility.GetPreferredWidth(textAnswerView._dropZone.transform as RectTransform);

                    if(preferredWidth > _prefWidth)
                    {
                        _prefWidth = preferredWidth;
                    }
                }

                foreach(TextQuestionSelectAWordAnswerView textAnswerVew in textAnswerViews)
                {
                    // The LayoutElement now sets the zone's width, so its ContentSizeFitter is
                    // disabled to keep it from resizing the zone back.
                    textAnswerVew._dropZone.GetComponent<LayoutElement>().enabled = true;
                    textAnswerVew._dropZone.GetComponent<LayoutElement>().preferredWidth = _prefWidth;
                    textAnswerVew._dropZone.GetComponent<ContentSizeFitter>().enabled = false;

                    textAnswerVew._dropItem.GetComponent<LayoutElement>().enabled = true;
                    textAnswerVew._dropItem.GetComponent<LayoutElement>().preferredWidth = _prefWidth;

                    // Subscribed once, because the setup flag stops this block from running again.
                    textAnswerVew._dropItem.Clicked += DropItemOnClicked;
                }
                
                _didInitialSetup = true;

                Vector3 pos = _dropParentRect.localPosition;
                Vector2 size = _dropParentRect.sizeDelta;
                // _center comes from OnSetupText's character measurements in the label's text-mesh
                // space and becomes the handle's local x.
                pos.x = _center;
                size.x = _prefWidth;
                _dropParentRect.sizeDelta = size;
                _dropParentRect.localPosition = pos;
            }
        }

        /// <summary>
        /// Remove selected items from dropzone and reset for next attempt.
        /// </summary>
        public override void ClearAnswers()
        {
            // Remove selected item for this card view
            if (_dropHandle.CurrentItem != null)
            {
                // The handle's occupant goes back to its original zone first, then the base class
                // clears selections and the submit button is rechecked.
                _dropHandle.CurrentItem.SendBackToOriginalParent();
            }
            
            // Clear other items
            base.ClearAnswers();
            _questionPanelViewController.CheckAnswersAndEnableSubmitButton();
        }

        private void DropItemOnClicked(AnswerDropItem answerDropItem)
        {
            // A click moves an item that is outside the handle into it, and returns the item that
            // is already in the handle.
            if (answerDropItem.CurrentDropZone != _dropHandle)
            {
                Timing.RunCoroutine(LerpOnClick(answerDropItem));
            }
            else
            {
                answerDropItem.SendBackToOriginalParent();
            }
        }

        // Lerp to dropHandle when an item selected.  Lerp was determined best as launch
        // may not be right in all situations.
        private IEnumerator<float> LerpOnClick(AnswerDropItem dropItem)
        {
            // Start and target are captured at click time; later moves of the handle are not
            // followed.
            Vector3 targetPosition = _dropHandle.transform.position;
            Vector3 startPostion = dropItem.transform.position;
            float transitionTime = 0.2f;
            float timeElapsed = 0;

            // Remove selected item from dropzone prior to beginning transition
            if (_dropHandle.CurrentItem != null)
            {
                _dropHandle.CurrentItem.SendBackToOriginalParent();
            }

            while (timeElapsed < transitionTime)
            {
                timeElapsed += Time.deltaTime;
                // Progress is elapsed over 0.2 s, and Vector3.Lerp clamps anything past 1 so the
                // item ends exactly on the handle. For example, at 30 frames per second the move
                // takes about 6 frames.
                dropItem.transform.position = Vector3.Lerp(startPostion, targetPosition, timeElapsed / transitionTime);
                yield return 0f;
            }

            // Assignment happens after the motion, which fires ItemAssigned and adds the answer
            // through OnDropImage.
            _dropHandle.SetDropItem(dropItem);
        }

        protected override void OnSetupDropZones()
        {
            // Only the handle is wired, so items resting in their own answer zones are not counted
            // as selections.
            _dropHandle.ItemAssigned += OnDropImage;
            _dropHandle.ItemRemoved += OnItemRemoved;
        }

        protected override void OnSetupText()
        {
            string label = DisplayModel.text;
            string ans = string.Empty;
            // Position of the first underscore, used to find the hidden answer's characters after
            // layout.
            _charIndex = label.IndexOf("_");

            foreach(var answer in _assessmentPayloadData.Answers)
            {
                if(ans.Length < answer.Text.Length)
                {
                    // The length test uses the raw Text, but the stored string is the ParseMarkup
                    // result, and its Length later bounds the measured character span.
                    ans = answer.Text.ParseMarkup();
                }
            }

            // Transparent answer text between a space tag and a literal space holds the gap open.
            // Tags take up no character slots, so the hidden answer begins one character after the
            // underscore's index.
            label = label.Replace("_", $"<space={_em}em> </cspace><alpha=#00>{ans}<space={_em}em> </cspace><alpha=#FF>");
            _charIndex++;
            _textLabel.text = label;
            // Forces the mesh to rebuild so characterInfo reflects the replaced text. Example: "A
            // _ B" puts the underscore at 2, the literal space becomes character 2, and a
            // two-character answer occupies characters 3 and 4. This holds only when no tags come
            // before the underscore.
            _textLabel.ForceMeshUpdate(true);
            var info = _textLabel.textInfo.characterInfo;
            var firstChar = info[_charIndex];
            float startPoint = firstChar.bottomLeft.x;
            float endPoint = info[_charIndex + ans.Length - 1].bottomRight.x;
            // The gap's centre is halfway between the first hidden character's left edge and the
            // last one's right edge.
            _center = (endPoint + startPoint)/2f;
        }
    }
}
