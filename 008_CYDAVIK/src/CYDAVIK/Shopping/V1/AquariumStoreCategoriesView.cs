/*
 * Gives the categories controller the category list's scroll rect, its rect transform and the
 * template entry, each found by child path.
 */
using CYDAVIK.IOC.V1.UI;
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.Shopping.V1
{
    public class AquariumStoreCategoriesView : View, Interface.IAquariumStoreCategoriesView
    {
        /// <summary>
        /// This property and the next resolve the same child object as two different components.
        /// </summary>
        [ChildReference( "Item Categories" )]
        public ScrollRect ScrollRectCategories { get; set; }
        
        [ChildReference( "Item Categories" )]
        public RectTransform RectTransformCategories { get; set; }
        
        [ChildReference( "Item Categories/Item Scroll Area/Category - Base" )]
        public Transform TransfromCategoryBase { get; set; }
    }
}
