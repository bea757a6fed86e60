/*
 * Prize popup view with six prize panel objects, a gift box prize image, go-to button text and
 * visibility, callbacks for close-complete, gift selection, continue and go-to, and up and down
 * animations.
 */
using System;
using UnityEngine;

namespace CYDAVIK.LearningPath.V2
{
    public interface IPrizePopupView : ILearningPathView
    {
        Action PopupCloseCompleteCallback { get; set; }
        Action GiftSelectionButtonOnClickCallback { get; set; }
        Action GiftBoxContinueButtonOnClickCallback { get; set; }
                    
        /// <summary>
        /// The panels are six separate properties, not a list, so a new slot needs a new member
        /// here and in every implementer.
        /// </summary>
        GameObject PrizePanelPrize1 { get; }
        GameObject PrizePanelPrize2 { get; }
        GameObject PrizePanelPrize3 { get; }
        GameObject PrizePanelPrize4 { get; }
        GameObject PrizePanelPrize5 { get; }
        GameObject PrizePanelPrize6 { get; }

        Action GiftBoxGoToButtonOnClickCallback { get; set; }
        bool IsGoToButtonVisible { get; set; }

        void SetGiftBoxPrizeImage(Texture tex);
        void SetGoToButtonText(string text);
        /// <summary>
        /// Takes whether the prize was already claimed when animating up.
        /// </summary>
        void AnimateUp(bool isPrizeAlreadyClaimed);
        void AnimateDown();
    }
}
