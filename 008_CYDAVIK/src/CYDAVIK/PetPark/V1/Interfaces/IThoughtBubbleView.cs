using CYDAVIK.UIServices.V1.Interfaces;
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.PetPark.V1.Interfaces
{
    /// <summary>
    /// Contract with a class who handles the views for the Thought Bubble within the Pet Park
    /// </summary>
    public interface IThoughtBubbleView : IView
    {
        /// <summary>
        /// CanvasGroup allows fading and input blocking in one place.
        /// </summary>
        CanvasGroup CanvasGroup { get; }
        GameObject ButtonBubble { get; set; }
        
        Image Icon { get; set; }
    }
}
