/*
 * Holds the store's top-level UI: content panels for items, categories and cart, the back button,
 * the ticket count text and the category scroll, each found by child path. A native back-button
 * command is turned into the ButtonBackPressed event, so subscribers react to the platform back
 * button through this view.
 */
using System;
using CYDAVIK.IOC.V1.UI;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using CYDAVIK.Shopping.V1.Interface;
using CYDAVIK.Store.Interface;

namespace CYDAVIK.Shopping.V1
{
    /// <summary>
    ///     The "Master View" of the store.
    /// </summary>
    public class AquariumStoreView : View, IGenericStoreView, CYDAVIK.Store.Interface.IStoreView
    {
        [ChildReference( "Content/Shop Items Content" )]
        public GameObject GameObjectItems { get; set; }
        
        [ChildReference( "Content/Shop Category Content" )]
		public GameObject GameObjectCategories { get; set; }
        
        [ChildReference( "Content/Shop Basket Content" )]
        public GameObject GameObjectCart { get; set; }
        
        [ChildReference( "Content/ButtonWithParameters/BackButton" )]
        public Button ButtonBack { get; set; }
        
        /// <summary>
        /// Text element that shows the user's ticket count.
        /// </summary>
        [ChildReference( "Content/Shop UI Content/Overhead UI/My tickets text" )]
        public TextMeshProUGUI TextTicketCount { get; set; }
        
        [ChildReference( "Content/Items Shop Scroll" )]
        public ScrollRect ScrollRectCategoryDisplay { get; set; }

        public event Action ButtonBackPressed;
        /// <summary>
        /// Receives the native back-button command; the null-conditional call does nothing when no
        /// handler has subscribed.
        /// </summary>
        public void HandleSC( NativeBackButtonPressedSC command )
        {
            ButtonBackPressed?.Invoke();
        }
    }
}
