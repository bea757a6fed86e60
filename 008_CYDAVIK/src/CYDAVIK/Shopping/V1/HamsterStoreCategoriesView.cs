/*
 * Hamster store categories view that exposes the category scroll area, its rect and the base
 * category object, each tagged with a child path.
 */
using CYDAVIK.IOC.V1.UI;
using CYDAVIK.Shopping.V1.Interface;
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.Shopping.V1
{
    public class HamsterStoreCategoriesView : View, IHamsterStoreCategoriesView
    {
        /// <summary>
        /// The next property has the same path, so one child supplies both its ScrollRect and its
        /// RectTransform.
        /// </summary>
        [ChildReference("Item Categories")]
        public ScrollRect ScrollRectCategories { get; set; }

        [ChildReference("Item Categories")]
        public RectTransform RectTransformCategories { get; set; }

        [ChildReference("Item Categories/Item Scroll Area/Category - Base")]
        public Transform TransfromCategoryBase { get; set; }
    }
}
