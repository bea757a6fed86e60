/*
 * Items view that exposes the scroll object found at child path "Items Shop Scroll" and a scroll
 * controller that other code sets.
 */
using CYDAVIK.IOC.V1.UI;
using CYDAVIK.Shopping.V1.Interface;
using CYDAVIK.Store.IOC.Interface;
using CYDAVIK.Store.Interface;
using UnityEngine;

namespace CYDAVIK.Shopping.V1
{
    public class FurnitureStoreItemsView : View, IGenericItemsView
	{
		[ChildReference("Items Shop Scroll")] public GameObject ScrollGameObject { get; set; }
        public IScrollController ScrollController { get; set; }
	}
}
