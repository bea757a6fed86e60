/*
 * Declares the clothing cart screen, combining the generic cart view with IExtendedView coroutine
 * support. It exposes the avatar preview pieces, buy now and refresh buttons with an animation
 * controller, and one GameObject per ticket slot. The slots are hair, glasses, skintones, tops,
 * jacket, bottoms, leggings, socks and shoes, plus the total price.
 */
using CYDAVIK.Store.IOC.Interface;
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.Shopping.V1.Interface
{
    public interface IClothingCartView : IGenericCartView, IExtendedView
    {
        GameObject AvatarViewer { get; set; }
        Transform AvatarLayers { get; set; }
        Image AvatarSpot { get; set; }
        Image AvatarBackground { get; set; }
        
        /// <summary>
        /// Buy now and refresh appear both as Unity Buttons here and as IButtonEvents below.
        /// </summary>
        Button BuyNow { get; set; }
        CartAnimationController BuyNowAnimationController { get; set; }
        Button Refresh { get; set; }
        GameObject TicketHair { get; set; }
        GameObject TicketGlasses { get; set; }
        GameObject TicketSkintones { get; set; }
        GameObject TicketTops { get; set; }
        GameObject TicketJacket { get; set; }
        GameObject TicketBottoms { get; set; }
        GameObject TicketLeggings { get; set; }
        GameObject TicketSocks { get; set; }
        GameObject TicketShoes { get; set; }
        GameObject TicketTotalPrice { get; set; }
        /// <summary>
        /// Each of the nine clothing slots has an IButtonEvents entry, but the total price slot has
        /// none.
        /// </summary>
        IButtonEvents ButtonBuyNow { get; set; }
        IButtonEvents ButtonRefresh { get; set; }
        IButtonEvents ButtonTicketHair { get; set; }
        IButtonEvents ButtonTicketGlasses { get; set; }
        IButtonEvents ButtonTicketSkintones { get; set; }
        IButtonEvents ButtonTicketTops { get; set; }
        IButtonEvents ButtonTicketJacket { get; set; }
        IButtonEvents ButtonTicketBottoms { get; set; }
        IButtonEvents ButtonTicketLeggings { get; set; }
        IButtonEvents ButtonTicketSocks { get; set; }
        IButtonEvents ButtonTicketShoes { get; set; }
    }
}
