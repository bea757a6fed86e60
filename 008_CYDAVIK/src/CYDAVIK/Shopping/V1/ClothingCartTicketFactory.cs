/*
 * Builds a cart ticket controller on a given GameObject through the view factory. It then copies
 * the cart controller's single-item and multi-item purchase callbacks onto it, so the ticket's
 * Purchase reaches the cart controller. A null result is logged and returned unchanged. CleanUp
 * releases the view factory.
 */
using CYDAVIK.IOC.V1.UI;
using CYDAVIK.KrakenIoc.Core.V1.Interfaces;
using CYDAVIK.Shopping.V1.Interface;
using UnityEngine;

namespace CYDAVIK.Shopping.V1
{
    public class ClothingCartTicketFactory : IClothingCartTicketFactory
    {
        protected IViewFactory _viewFactory;

        ClothingCartTicketFactory(IViewFactory viewFactory)
        {
            _viewFactory = viewFactory;
        }
        public IClothingCartTicketController Create(GameObject addToGameObject, IClothingCartController cartController)
        {
            IClothingCartTicketController controller = _viewFactory.Create<IClothingCartTicketController>(addToGameObject);
            if (controller == null)
            {
                Debug.Log("ticket controller is null ");
            }
            else
            {
                controller.SingleItemPurchase = cartController.SingleItemPurchase;
                controller.PurchasesItems = cartController.PurchasesItems;
            }
            return controller;
        }
        public void CleanUp()
        {
            _viewFactory = null;
        }
    }

}
