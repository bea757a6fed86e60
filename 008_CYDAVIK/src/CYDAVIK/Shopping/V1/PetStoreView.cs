/*
 * Root view of the pet store: it exposes scene children found by path through ChildReference
 * attributes, and turns the native back-button command into the ButtonBackPressed event for
 * whoever subscribes to it.
 */
using CYDAVIK.IOC.V1.UI;
using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using CYDAVIK.Shopping.V1.Interface;
using CYDAVIK.Store.Interface;

namespace CYDAVIK.Shopping.V1
{
    public class PetStoreView : View, IGenericStoreView, IStoreView
    {
        public PetStoreView() : 
            base()
        {
        }

        #region References

        /// <summary>
        /// The ChildReference paths are plain strings, spaces included, and nothing here checks
        /// them against the hierarchy, so renaming or moving a child means updating its path.
        /// </summary>
        [ChildReference("Content/Shop Items Content")]
        public GameObject GameObjectItems { get; set; }

        [ChildReference("Content/Shop Category Content")]
        public GameObject GameObjectCategories { get; set; }

        [ChildReference("Content/Shop Basket Content")]
        public GameObject GameObjectCart { get; set; }

        [ChildReference("Content/ButtonWithParameters/BackButton")]
        public Button ButtonBack { get; set; }

        [ChildReference("Content/Shop UI Content/Overhead UI/My tickets text")]
        public TextMeshProUGUI TextTicketCount { get; set; }

        [ChildReference("Content/Items Shop Scroll")]
        public ScrollRect ScrollRectCategoryDisplay { get; set; }

        #endregion References

        #region Command Events

        public event Action ButtonBackPressed;

        /// <summary>
        /// Raises ButtonBackPressed only when something is subscribed; with no subscribers the
        /// command is ignored.
        /// </summary>
        public void HandleSC(NativeBackButtonPressedSC command)
        {
            if (ButtonBackPressed != null)
            {
                ButtonBackPressed();
            }
        }
        #endregion Command Events
    }
}
