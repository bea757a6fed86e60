/*
 * Exposes the category area's scroll rect, its rect transform and the base category transform,
 * each declared by a ChildReference path rather than assigned in code.
 */
using CYDAVIK.IOC.V1.UI;
using CYDAVIK.Shopping.V1.Interface;
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.Shopping.V1
{
    /// <summary>
    /// View handling the display of the store categories
    /// </summary>
    public class BoysClothingCategoriesView : View, IBoysClothingCategoriesView
    {
        [ChildReference("Item Categories")]
        public ScrollRect ScrollRectCategories { get; set; }

		/// <summary>
		/// Same path as ScrollRectCategories, read as a RectTransform.
		/// </summary>
		[ChildReference("Item Categories")]
		public RectTransform RectTransformCategories { get; set; }

		[ChildReference("Item Categories/Item Scroll Area/Category - Base")]
		public Transform TransfromCategoryBase { get; set; }

		public BoysClothingCategoriesView() : base()
        {
        }
    }
}
