/*
 * Exposes the "Items Shop Scroll" child object to the items controller, along with a settable
 * scroll controller reference.
 */
using CYDAVIK.IOC.V1.UI;
using UnityEngine;

using CYDAVIK.Store.Interface;
using CYDAVIK.Store.IOC.Interface;
using CYDAVIK.Shopping.V1.Interface;

namespace CYDAVIK.Shopping.V1
{
    public class HamsterStoreItemsView : View, IGenericItemsView
    {
        [ChildReference("Items Shop Scroll")]
        public GameObject ScrollGameObject { get; set; }

        public IScrollController ScrollController { get; set; }

    }
}
