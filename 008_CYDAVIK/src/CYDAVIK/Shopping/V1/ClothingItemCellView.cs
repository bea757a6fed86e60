/*
 * Clothing version of the shop item cell. It adds owned badges, a starburst and a selected
 * background to the generic cell. The images are found lazily by child path before the base class
 * loads its own parts, and they are released after the base cleanup. Ownership is read from the
 * currently chosen SKU variant, so switching variants can change which badge shows.
 */
using CYDAVIK.Avatar.V1;
using CYDAVIK.KrakenIoc.Core.V1.Interfaces;
using CYDAVIK.Shopping.V1.Interface;
using CYDAVIK.Store;
using CYDAVIK.Store.Interface;
using Store.Payloads.Interface;
using UnityEngine.UI;
using UnityEngine;
using TMPro;
using CYDAVIK.Store.IOC.Interface;
using Store.Payloads;
using CYDAVIK.IOC.V1.UI;

namespace CYDAVIK.Shopping.V1
{
    public class ClothingItemCellView : GenericItemCellView
    {
        private const string OWNED_IMAGE_TRANSFORM = "Owned Image";
        private const string SELECTED_OWNED_IMAGE_TRANSFORM = "Selected Image";
        private const string STARBURST = "Starburst";
        private const string SELECTED_BACKGROUND = "BGs/Selected";
        private Image OwnedImage;
        private Image SelectedOwnedImage;
        private Image Starburst;
        private Image SelectedBackground;

        public ClothingItemCellView() : base()
        {
        }
        #region Views logic and helper function        

        /// <summary>
        /// Both owned badges sit under CornerButton, while the starburst and the selected
        /// background are found from the cell's own root.
        /// </summary>
        protected override void LazyLoadProperties()
        {
            this.GetComponentFromTransform<Image>(ref OwnedImage, "CornerButton/" + OWNED_IMAGE_TRANSFORM);
            this.GetComponentFromTransform<Image>(ref SelectedOwnedImage, "CornerButton/" + SELECTED_OWNED_IMAGE_TRANSFORM);
            this.GetComponentFromTransform<Image>(ref Starburst, STARBURST);
            this.GetComponentFromTransform<Image>(ref SelectedBackground, SELECTED_BACKGROUND);
            base.LazyLoadProperties();

        }

        // set the badges to be exclusive
        protected override void SetIsOwned()
        {
            // Ownership comes from the SKU at currentSku, so the badge follows the variant picked
            // rather than the item as a whole.
            bool isOwned = Data.skus[Data.currentSku].isOwned;
            TicketImage.gameObject.SetActive(!isOwned);
            bool selected = Data.isSelected;
            // At most one owned badge is visible. Owned and not selected shows Owned Image, owned
            // and selected shows Selected Image, and not owned shows neither but keeps the ticket
            // price visible.
            OwnedImage.gameObject.SetActive(isOwned && !selected);
            SelectedOwnedImage.gameObject.SetActive(isOwned && selected);
        }

        protected override void CleanUp()
        {
            base.CleanUp();
            OwnedImage = null;
            SelectedOwnedImage = null;
            Starburst = null;
            SelectedBackground = null;
        }
        // The star burst is special and only applies to this avatar usage
        protected override void SetSelected(bool selected)
        {
            // The selected and default backgrounds are toggled in opposite directions, so exactly
            // one of them is active. The variant highlight is then refreshed to match.
            Starburst.gameObject.SetActive(selected);
            SelectedBackground.gameObject.SetActive(selected);
            DefaultBackground.gameObject.SetActive(!selected);
            VariantSelector.UpdateHighLight();
        }
        #endregion
    }
}
