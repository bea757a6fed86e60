using CYDAVIK.UIServices.V1.Core;
using CYDAVIK.PetPark.V1.Interfaces.Modals;
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.PetPark.V1.Modals
{
    /// <summary>
    /// Fields are bound by ChildReference paths, so renaming or moving these prefab children breaks
    /// the binding.
    /// </summary>
    public class PetParkLevelUpPetModalView : View, IPetParkLevelUpPetModalView
    {
        /// <summary>
        /// Each child here is a badge image named after a level display name and is enabled by the
        /// controller.
        /// </summary>
        [ChildReference("Content/UIPanel/PopupContent/Badges")]
        public Transform BadgesContainer { get; set; }

        [ChildReference("Content/UIPanel/Footer/GotoButton")]
        public GameObject Accept { get; set; }

        [ChildReference("Content/UIPanel/Footer/CTAButtonLeft")]
        public GameObject Cancel { get; set; }

        [ChildReference("Content/UIPanel/CloseButton")]
        public Button Close { get; set; }

        [ChildReference("Content/BG_Overlay")]
        public Button Overlay { get; set; }
    }
}
