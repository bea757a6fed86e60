/*
 * Holds the hamster store's UI children, each found by a ChildReference path under "Content". A
 * native back-button signal is turned into the ButtonBackPressed event.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System;

using CYDAVIK.IOC.V1.UI;
using CYDAVIK.Shopping.V1.Interface;
using CYDAVIK.Store.Interface;

namespace CYDAVIK.Shopping.V1
{
    public class HamsterStoreView : View, IGenericStoreView
    {
        [ChildReference("Content/Shop Items Content")]
        public GameObject GameObjectItems { get; set; }

        [ChildReference("Content/Shop Category Content")]
        public GameObject GameObjectCategories { get; set; }

        [ChildReference("Content/Shop Basket Content")]
        public GameObject GameObjectCart { get; set; }

        [ChildReference("Content/ButtonWithParameters/BackButton")]
        public Button ButtonBack { get; set; }

        /// <summary>
        /// Text element for the ticket count shown in the overhead UI.
        /// </summary>
        [ChildReference("Content/Shop UI Content/Overhead UI/My tickets text")]
        public TextMeshProUGUI TextTicketCount { get; set; }

        [ChildReference("Content/Items Shop Scroll")]
        public ScrollRect ScrollRectCategoryDisplay { get; set; }

        // event
        public event System.Action ButtonBackPressed;
        
        // IOC
        public void HandleSC(NativeBackButtonPressedSC command)
        {
            // With no subscribers, the null-conditional call makes a back press do nothing.
            ButtonBackPressed?.Invoke();
        }
    }
}
