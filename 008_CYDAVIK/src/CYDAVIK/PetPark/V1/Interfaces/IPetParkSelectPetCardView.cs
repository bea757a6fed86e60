using CYDAVIK.UIServices.V1.Interfaces;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.PetPark.V1.Interfaces
{
    /// <summary>
    /// Contract with the View for a Select Pet Card
    /// </summary>
    public interface IPetParkSelectPetCardView : IView
    {
        /// <summary>
        /// LoadingIndicator is shown while the pet image loads.
        /// </summary>
        GameObject LoadingIndicator { get; }
        GameObject ClickContainer { get; }
        TextMeshProUGUI NameField { get; }
        Image PetImage { get; }
        /// <summary>
        /// Good, Neutral and Bad are mood markers, with one shown at a time.
        /// </summary>
        GameObject Good { get; }
        GameObject Neutral { get; }
        GameObject Bad { get; }
        Transform BadgeContainer { get; }
    }
}
