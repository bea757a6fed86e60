/*
 * Binds the avatar viewer part of the clothing cart through child paths: the avatar image, its
 * background, the Layers transform that holds the avatar's layers, and the Buy Now and Refresh
 * buttons. It also binds one ticket object for each clothing category (hair, glasses, skintones,
 * tops, jacket, bottoms, leggings, socks, shoes) plus a total-price ticket. Everything else comes
 * from the generic cart view it extends.
 */
using CYDAVIK.KrakenIoc.Core.V1.Interfaces;
using CYDAVIK.Store.Interface;
using UnityEngine;
using UnityEngine.UI;
using CYDAVIK.IOC.V1.UI;
using CYDAVIK.Shopping.V1.Interface;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Store.IOC.Interface;

namespace CYDAVIK.Shopping.V1
{
    public class ClothingCartView : GenericCartView, IClothingCartView
    {
        public ClothingCartView() : base()
        {
        }
        [ChildReference("Avatar Viewer")]
        public GameObject AvatarViewer { get; set; }
        [ChildReference("Avatar Viewer/Avatar BG/Avatar")]
        public Image AvatarSpot { get; set; }
        [ChildReference("Avatar Viewer/Avatar BG")]
        public Image AvatarBackground { get; set; }
        [ChildReference("Avatar Viewer/Buy Now")]
        public Button BuyNow { get; set; }
        /// <summary>
        /// This uses the same path as BuyNow, so the button and its animation controller are
        /// components of one object.
        /// </summary>
        [ChildReference("Avatar Viewer/Buy Now")]
        public CartAnimationController BuyNowAnimationController { get; set; }
        [ChildReference("Avatar Viewer/Refresh")]
        public Button Refresh { get; set; }
        [ChildReference("Avatar Viewer/Avatar BG/Avatar/Layers")]
        public Transform AvatarLayers { get; set; } // the layers of the avatar 
        /// <summary>
        /// Each category ticket object sits under ItemPrices and is found by a child name that
        /// matches the category. Renaming a child in the hierarchy breaks the binding.
        /// </summary>
        [ChildReference("Avatar Viewer/Avatar BG/Avatar/ItemPrices/Hair")]
        public GameObject TicketHair { get; set; }
        [ChildReference("Avatar Viewer/Avatar BG/Avatar/ItemPrices/Glasses")]
        public GameObject TicketGlasses { get; set; }
        [ChildReference("Avatar Viewer/Avatar BG/Avatar/ItemPrices/Skintones")]
        public GameObject TicketSkintones { get; set; }
        [ChildReference("Avatar Viewer/Avatar BG/Avatar/ItemPrices/Tops")]
        public GameObject TicketTops { get; set; }
        [ChildReference("Avatar Viewer/Avatar BG/Avatar/ItemPrices/Jacket")]
        public GameObject TicketJacket { get; set; }
        [ChildReference("Avatar Viewer/Avatar BG/Avatar/ItemPrices/Bottoms")]
        public GameObject TicketBottoms { get; set; }
        [ChildReference("Avatar Viewer/Avatar BG/Avatar/ItemPrices/Leggings")]
        public GameObject TicketLeggings { get; set; }
        [ChildReference("Avatar Viewer/Avatar BG/Avatar/ItemPrices/Socks")]
        public GameObject TicketSocks { get; set; }
        [ChildReference("Avatar Viewer/Avatar BG/Avatar/ItemPrices/Shoes")]
        public GameObject TicketShoes { get; set; }
        [ChildReference("Avatar Viewer/Avatar BG/Avatar/ItemPrices/TotalPrice")]
        public GameObject TicketTotalPrice { get; set; }
        #region buttons
        /// <summary>
        /// These button event handles carry no child path attribute, so they stay unset until other
        /// code assigns them.
        /// </summary>
        public IButtonEvents ButtonBuyNow { get; set; }
        public IButtonEvents ButtonRefresh { get; set; }
        public IButtonEvents ButtonTicketBottoms { get; set; }
        public IButtonEvents ButtonTicketGlasses { get; set; }
        public IButtonEvents ButtonTicketHair { get; set; }
        public IButtonEvents ButtonTicketJacket { get; set; }
        public IButtonEvents ButtonTicketLeggings { get; set; }
        public IButtonEvents ButtonTicketShoes { get; set; }
        public IButtonEvents ButtonTicketSkintones { get; set; }
        public IButtonEvents ButtonTicketSocks { get; set; }
        public IButtonEvents ButtonTicketTops { get; set; }
        #endregion
    }
}
