/*
 * Binds the selection drawer's parts by ChildReference path for PetSelectionController, including
 * its own Animator. Init widens the padding of the pets row on wide phones. That row is the same
 * Pets object the controller parents cards to.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using CYDAVIK.UIServices.V1.Core;
using CYDAVIK.PetPark.V1.Interfaces;
using CYDAVIK.Core.V1.Settings;


namespace CYDAVIK.PetPark.V1
{
    public class PetSelectionView : View, IPetSelectionView
    {
        [ChildReference("PetButton")]
        public Image OpenButton { get; private set; }

        [ChildReference("PetButton/Text")]
        public TextMeshProUGUI OpenButtonText { get; private set; }
        
        [ChildReference("")]
        public Animator DrawerAnimator { get; private set; }

        /// <summary>
        /// PetScrollContainer and PetScrollLayout are bound from the same Pets path, one as its
        /// Transform and one as its HorizontalLayoutGroup.
        /// </summary>
        [ChildReference("PetScroll/Container/Pets")]
        public Transform PetScrollContainer { get; private set; }

        [ChildReference("PetScroll/Close")]
        public Button CloseButton { get; private set; }

        [ChildReference("BG")]
        public Button Overlay { get; private set; }

        [ChildReference("PetScroll/Container/Pets")]
        public HorizontalLayoutGroup PetScrollLayout { get; private set;}

        public override void Init()
        {
            base.Init();

            // The padding is replaced rather than added to, and only when QualityManager reports a
            // wide phone; other devices keep the layout's existing padding.
            if(QualityManager.IsWidePhone)
            {
                PetScrollLayout.padding = new RectOffset(111, 111, 11, 0);
            }
        }
    }
}
