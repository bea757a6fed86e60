/*
 * Furniture store screen whose properties are bound to child objects by path: the item, category
 * and cart containers, the back button, the ticket count text and the item scroll rect. The native
 * back command is relayed as the ButtonBackPressed event.
 */
using CYDAVIK.IOC.V1.UI;
using CYDAVIK.Shopping.V1.Interface;
using CYDAVIK.Store.Interface;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.Shopping.V1
{
    public class FurnitureStoreView : View, IGenericStoreView
    {
        [ChildReference("Content/Shop Items Content")] public GameObject GameObjectItems { get; set; }
        [ChildReference("Content/Shop Category Content")] public GameObject GameObjectCategories { get; set; }
        [ChildReference("Content/Shop Basket Content")] public GameObject GameObjectCart { get; set; }
        [ChildReference("Content/ButtonWithParameters/BackButton")] public Button ButtonBack { get; set; }
        [ChildReference("Content/Shop UI Content/Overhead UI/My tickets text")] public TextMeshProUGUI TextTicketCount { get; set; }

        [ChildReference("Content/Items Shop Scroll")]
        public ScrollRect ScrollRectCategoryDisplay { get; set; }

        #region Actions

        public event Action ButtonBackPressed;

        #endregion

        /// <summary>
        /// Raises ButtonBackPressed only when a handler is attached, so a back press with no
        /// listener does nothing.
        /// </summary>
        public void HandleSC(NativeBackButtonPressedSC command)
        {
            if (ButtonBackPressed != null) ButtonBackPressed();
        }
    }
}
