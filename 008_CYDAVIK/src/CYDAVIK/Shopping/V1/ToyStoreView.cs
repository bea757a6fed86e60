/*
 * Main toy store view. It exposes the items, categories and cart containers, the back button, the
 * ticket count text and the category scroll, each bound by child path, and raises
 * ButtonBackPressed when a native back-button command arrives.
 */
using CYDAVIK.IOC.V1.UI;
using UnityEngine;
using UnityEngine.UI;
using System;
using TMPro;
using CYDAVIK.KrakenIoc.Core.V1;
using CYDAVIK.Shopping.V1.Interface;
using CYDAVIK.Core.Synapse.V1;

namespace CYDAVIK.Shopping.V1
{
    public class ToyStoreView : View, IGenericStoreView
    {
        /// <summary>
        /// Raised only from HandleSC in this class; the ButtonBack property is not wired to it
        /// here.
        /// </summary>
        public event Action ButtonBackPressed;

        [ChildReference("Content/Shop Items Content")]
        public GameObject GameObjectItems
        {
            get;
            set;
        }

        [ChildReference("Content/Shop Category Content")]
        public GameObject GameObjectCategories
        {
            get;
            set;
        }

        [ChildReference("Content/Shop Basket Content")]
        public GameObject GameObjectCart
        {
            get;
            set;
        }

        [ChildReference("Content/ButtonWithParameters/BackButton")]
        public Button ButtonBack
        {
            get;
            set;
        }

        [ChildReference("Content/Shop UI Content/Overhead UI/My tickets text")]
        public TextMeshProUGUI TextTicketCount
        {
            get;
            set;
        }

        [ChildReference("Content/Items Shop Scroll")]
        public ScrollRect ScrollRectCategoryDisplay
        {
            get;
            set;
        }

        /// <summary>
        /// Handles NativeBackButtonPressedSC. With no subscribers nothing happens, and the
        /// command's contents are never read.
        /// </summary>
        public void HandleSC(NativeBackButtonPressedSC command)
        {
            if (ButtonBackPressed != null)
            {
                ButtonBackPressed();
            }
        }
    }
}
