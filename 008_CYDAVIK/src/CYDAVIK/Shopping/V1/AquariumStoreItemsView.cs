/*
 * Exposes the item scroll's game object, found by child path, and a scroll controller that is
 * assigned from outside.
 */
using CYDAVIK.IOC.V1.UI;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using CYDAVIK.Store.IOC;
using CYDAVIK.Store.IOC.Interface;
using CYDAVIK.Store.Interface;

namespace CYDAVIK.Shopping.V1
{
    public class AquariumStoreItemsView : View, Interface.IGenericItemsView
    {
        [ChildReference( "Items Shop Scroll" )]
        public GameObject ScrollGameObject { get; set; }
        
        /// <summary>
        /// Has no ChildReference, so it is set by other code rather than found by path.
        /// </summary>
        public IScrollController ScrollController { get; set; }
    }        
}
