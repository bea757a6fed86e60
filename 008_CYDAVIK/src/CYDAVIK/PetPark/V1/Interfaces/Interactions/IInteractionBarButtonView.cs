using CYDAVIK.UIServices.V1.Interfaces;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.PetPark.V1.Interfaces.Interactions
{
    /// <summary>
    /// Contract with the View for the Interaction Bar Button
    /// </summary>
    public interface IInteractionBarButtonView : IView
    {
        /// <summary>
        /// Good, Neutral and Bad are mood markers that UpdateMood toggles.
        /// </summary>
        CanvasGroup CanvasGroup { get; }
        Image Icon { get; set; }
        TextMeshProUGUI TextBox { get; set; }
        GameObject Bad { get; set; }
        GameObject Neutral { get; set; }
        GameObject Good { get; set; }
    }
}
