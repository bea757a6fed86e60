/*
 * Shows a sentence with a blank where the player places one word, either by dragging or by
 * clicking. OnSetupText replaces the underscore with an invisible copy of the longest answer
 * padded by spaces, and stores the horizontal centre of that gap in _center. On the first Update,
 * every answer's drop zone and item get the width of the widest zone, and the drop handle is
 * resized to that width and moved to _center. Clicking an item animates it into the handle, and
 * clicking the occupant sends it back. The handle's events feed the base selection tracking.
 */
using CYDAVIK.AE.V1;
using MovementEffects;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.AE.V1
{
    public class SingleQuestionSelectAWordQuestionCardView : QuestionCardView
    {
        [SerializeField] private RectTransform _dropParentRect;
        [SerializeField] private DropZone _dropHandle;

        private int _charIndex;
        private bool _didInitialSetup;
        private float _prefWidth;
        private float _center;
        /// <summary>
        /// Width, in em units, of the space inserted on each side of the hidden word in the label.
        /// </summary>
        private float _em = 2.8f;

        private void Update()
        {
            if(!_didInitialSetup)
            {
                TextQuestionSelectAWordAnswerView[] textAnswerViews = GetComponentsInChildren<TextQuestionSelectAWordAnswerView>();
                _prefWidth = 0;

                foreach(TextQuestionSelectAWordAnswerView textAnswerView in textAnswerViews)
                {
                    // The widest answer drop zone sets the common width for all zones, items and
                    // the handle.
                    float preferredWidth = LayoutUtility.GetPreferredWidth(textAnswerView._dropZone.transform as RectTransform);

                    if(preferredWidth > _prefWidth)
                    {
                        _prefWidth = preferredWidth;
                    }
                }

                foreach(TextQuestionSelectAWordAnswerView textAnswerVew in textAnswerViews)
                {
                    // Turning off the ContentSizeFitter stops it from resizing the zone away from
                    // the width set in LayoutElement.
                    textAnswerVew._dropZone.GetComponent<LayoutElement>().enabled = true;
                    textAnswerVew._dropZone.GetComponent<LayoutElement>().preferredWidth = _prefWidth;
                    textAnswerVew._dropZone.GetComponent<ContentSizeFitter>().enabled = false;

                    textAnswerVew._dropItem.GetComponent<LayoutElement>().enabled = true;
                    textAnswerVew._dropItem.GetComponent<LayoutElement>().preferredWidth = _prefWidth;

                    // Subscribed inside the one-time block, so each item gets a single click
                    // handler.
                    textAnswerVew._dropItem.Clicked += DropItemOnClicked;
                }
                
                _didInitialSetup = true;

                Vector3 pos = _dropParentRect.localPosition;
                Vector2 size = _dropParentRect.sizeDelta;
                // _center was measured by OnSetupText in the label's text-mesh coordinates and is
                // written here as the handle's local x.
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
                // Returns the handle's item to its original zone before the base class clears the
                // selection list, then the submit button state is rechecked.
                _dropHandle.CurrentItem.SendBackToOriginalParent();
            }
            
            // Clear other items
            base.ClearAnswers();
            _questionPanelViewController.CheckAnswersAndEnableSubmitButton();
        }

        private void DropItemOnClicked(AnswerDropItem answerDropItem)
        {
            // A click toggles the item: if it is anywhere but the handle it animates in, and if it
            // is already in the handle it goes back.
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
            // Both positions are captured once, so the animation aims where the handle was when
            // the click happened.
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
                // Progress is elapsed time over 0.2 s; at 60 frames per second that takes about 12
                // frames. Vector3.Lerp clamps progress above 1, so the last step lands on the
                // target.
                dropItem.transform.position = Vector3.Lerp(startPostion, targetPosition, timeElapsed / transitionTime);
                yield return 0f;
            }

            // The item is assigned only after the animation, which raises the handle's
            // ItemAssigned event and so OnDropImage.
            _dropHandle.SetDropItem(dropItem);
        }

        protected override void OnSetupDropZones()
        {
            // Only the handle is wired, so an item in its own answer zone never counts as a
            // selection.
            _dropHandle.ItemAssigned += OnDropImage;
            _dropHandle.ItemRemoved += OnItemRemoved;
        }

        protected override void OnSetupText()
        {
            string label = DisplayModel.text;
            string ans = string.Empty;
            // Index of the first underscore; Replace below rewrites every underscore, but only
            // this one is measured.
            _charIndex = label.IndexOf("_");

            foreach(var answer in _assessmentPayloadData.Answers)
            {
                // Keeps the answer text with the most characters, so the gap fits the longest
                // answer.
                if(ans.Length < answer.Text.Length)
                {
                    ans = answer.Text;
                }
            }

            // The gap is a space tag and a literal space, then the answer drawn fully transparent
            // with alpha #00, then another space, and alpha #FF restores visibility. Rich-text
            // tags do not count as characters, so the hidden word starts one character past the
            // underscore's index.
            label = label.Replace("_", $"<space={_em}em> </cspace><alpha=#00>{ans}<space={_em}em> </cspace><alpha=#FF>");
            _charIndex++;
            _textLabel.text = label;
            // ForceMeshUpdate rebuilds textInfo now, so character positions match the new text.
            // Example: "The _ ran." has its underscore at 4, the literal space becomes character
            // 4, and the word "dog" fills characters 5 to 7. This works out only when no rich-text
            // tag comes before the underscore.
            _textLabel.ForceMeshUpdate(true);
            var info = _textLabel.textInfo.characterInfo;
            var firstChar = info[_charIndex];
            float startPoint = firstChar.bottomLeft.x;
            float endPoint = info[_charIndex + ans.Length - 1].bottomRight.x;
            // Midpoint between the left edge of the word's first character and the right edge of
            // its last one.
            _center = (endPoint + startPoint)/2f;
        }
    }
}
