/*
 * Extends the generic item cell with an owned-image reference. The image is looked up at
 * "CornerButton/Owned Image" before the base loads its properties, and released after the base
 * cleanup runs.
 */
using UnityEngine.UI;

namespace CYDAVIK.Shopping.V1
{
    public class PetItemCellView : GenericItemCellView
    {
        const string OWNED_IMAGE_TRANSFORM = "Owned Image";

        Image OwnedImage;

	    public PetItemCellView() : base() { }
        
        protected override void LazyLoadProperties()
        {
            GetComponentFromTransform(ref OwnedImage, "CornerButton/" + OWNED_IMAGE_TRANSFORM);
            base.LazyLoadProperties();
        }

        protected override void CleanUp()
        {
            base.CleanUp();
            OwnedImage = null;
        }
    }
}
