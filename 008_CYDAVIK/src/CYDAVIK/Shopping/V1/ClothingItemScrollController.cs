using CYDAVIK.Avatar.V1;
using CYDAVIK.IOC.V1.UI;
using CYDAVIK.KrakenIoc.Core.V1.Interfaces;
using CYDAVIK.Shopping.V1.Interface;
using CYDAVIK.Store;
using CYDAVIK.Store.Interface;
using Store.Payloads;

// A simple scroll view controller

// This scroll controller is used to properly decipher the current items the user is wearing to be displayed correctly.
namespace CYDAVIK.Shopping.V1
{
    public class ClothingItemScrollController : GenericItemScrollController
    {
        #region life cycle functions
        /// <summary>
        /// The constructor is private, so the container supplied by the IoC container is the only
        /// way to build this controller.
        /// </summary>
        private ClothingItemScrollController(IContainer container) : base(container)
        {
        }
        #endregion

        #region scroll logic 

        // when the cart is updated update all the tiles in the items to be correct
        protected override void OnCartContentsUpdate()
        {
            IClothingCartController clothingCartController = _cartController as IClothingCartController;
            // This works only with a clothing cart controller; any other cart controller is logged
            // and nothing is updated.
            if (clothingCartController == null)
            {
                UnityEngine.Debug.LogError("IClothingCartController is null ");
                return;
            }
            if (DataList == null)
            {
                return;
            }
            for (int i = 0; i < DataList.Count; i++)
            {
                // A tile counts as selected when its item is in the cart or is the avatar's
                // default, so defaults stay highlighted even with an empty cart.
                bool isselected = clothingCartController.isItemInCartOrDefault(DataList[i]);
                DataList[i].isSelected = isselected;
            }
            // Only the visible cells are redrawn; off-screen cells pick up isSelected when they
            // are recycled into view.
            Scroller.RefreshActiveCellViews();
        }

        #endregion

    }
}
