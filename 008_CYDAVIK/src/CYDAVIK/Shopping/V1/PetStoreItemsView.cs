/*
 * Exposes the "Items Shop Scroll" child object and a settable scroll controller reference to the
 * pet items controller.
 */
using CYDAVIK.IOC.V1.UI;
using CYDAVIK.Shopping.V1.Interface;
using UnityEngine;

namespace CYDAVIK.Shopping.V1
{
    public class PetStoreItemsView : View, IGenericItemsView
    {
        [ChildReference("Items Shop Scroll")]
        public GameObject ScrollGameObject { get; set; }

        public CYDAVIK.Store.IOC.Interface.IScrollController ScrollController { get; set; }
    }
}
