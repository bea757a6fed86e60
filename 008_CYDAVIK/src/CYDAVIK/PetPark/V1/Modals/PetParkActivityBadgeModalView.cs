/*
 * Describes the activity badge modal as a set of properties, each bound through ChildReference to
 * an object at the given path in the modal's hierarchy, with no behaviour of its own.
 */
using CYDAVIK.UIServices.V1.Core;
using CYDAVIK.PetPark.V1.Interfaces.Modals;
using UnityEngine;
using TMPro;
using UnityEngine.UI;

namespace CYDAVIK.PetPark.V1.Modals
{
    public class PetParkActivityBadgeModalView : View, IPetParkActivityBadgeModalView
    {
        [ChildReference("Modal/panel/PetName/PetName")]
        public TextMeshProUGUI PetNameTextBox { get; set; }

        [ChildReference("Modal/panel/PetName/BadgeLevel")]
        public TextMeshProUGUI PetLevelTextBox { get; set; }

        /// <summary>
        /// Both badge containers are bare Transforms, so any badge shown in them has to be found or
        /// added as a child by whoever uses this view.
        /// </summary>
        [ChildReference("Modal/panel/PetName/Badges")]
        public Transform NameBarBadgeContainer { get; set; }

        [ChildReference("Modal/panel/ActivitiesCompleted")]
        public TextMeshProUGUI ActivitiesCompletedTextBox { get; set; }

        [ChildReference("Modal/panel/ActivitiesNeeded")]
        public TextMeshProUGUI ActivitiesNeededTextBox { get; set; }

        [ChildReference("Modal/panel/Badges/BadgeList")]
        public Transform ActivityBadgeContainer { get; set; }

        [ChildReference("Modal/panel/Accept")]
        public GameObject Accept { get; set; }

        [ChildReference("Modal/panel/Cancel")]
        public GameObject Cancel { get; set; }


        [ChildReference("Modal/panel/CloseTab")]
        public Button Close { get; set; }

        [ChildReference("BG_Overlay")]
        public Button Overlay { get; set; }
    }
}
