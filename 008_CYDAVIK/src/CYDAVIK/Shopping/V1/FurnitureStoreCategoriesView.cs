/*
 * Exposes the furniture categories UI, resolved by child path through ChildReference attributes.
 * The scroll rect and its rect transform both come from the Item Categories child. The category
 * base transform sits deeper, under that child's scroll area.
 */
using CYDAVIK.IOC.V1.UI;
using CYDAVIK.Shopping.V1.Interface;
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.Shopping.V1
{
    public class FurnitureStoreCategoriesView : View, IFurnitureStoreCategoriesView
    {
        [ChildReference("Item Categories")] public ScrollRect ScrollRectCategories { get; set; }
        [ChildReference("Item Categories")] public RectTransform RectTransformCategories { get; set; }

        [ChildReference("Item Categories/Item Scroll Area/Category - Base")]
        public Transform TransfromCategoryBase { get; set; }

        public FurnitureStoreCategoriesView() : base()
        {
        }
    }
}
