namespace CYDAVIK.Shopping.V1 {
    using CYDAVIK.Store.IOC.Interface;
    using CYDAVIK.IOC.V1.UI;
    using CYDAVIK.Shopping.V1.Interface;
    using UnityEngine;
    using CYDAVIK.Store;

    /// <summary>
    /// View that holds the scroll area with the items in our store.
    /// </summary>
    public class BoysClothingItemsView : View, IGenericItemsView
    {
		[ChildReference("Items Shop Scroll")]
		public GameObject ScrollGameObject { get; set; }

		public IScrollController ScrollController { get; set; }
    }
}
