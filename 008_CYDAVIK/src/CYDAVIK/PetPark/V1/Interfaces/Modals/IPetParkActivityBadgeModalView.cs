using CYDAVIK.UIServices.V1.Interfaces;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.PetPark.V1.Interfaces.Modals
{
    /// <summary>
    /// Contract for the View for the modal which appears when the user clicks a badge in the pet profile page
    /// </summary>
    public interface IPetParkActivityBadgeModalView : IView
    {
        /// <summary>
        /// Shows the pet's name and level alongside its badges.
        /// </summary>
        TextMeshProUGUI PetNameTextBox { get; set; }
        TextMeshProUGUI PetLevelTextBox { get; set; }
        Transform NameBarBadgeContainer { get; set; }
        /// <summary>
        /// Completed and needed counts are separate text fields, so progress is shown as two
        /// numbers.
        /// </summary>
        TextMeshProUGUI ActivitiesCompletedTextBox { get; set; }
        TextMeshProUGUI ActivitiesNeededTextBox { get; set; }
        Transform ActivityBadgeContainer { get; set; }
        GameObject Accept { get; set; }
        GameObject Cancel { get; set; }
        Button Close { get; set; }
        Button Overlay { get; set; }
    }
}
