/*
 * Holds the bubble's canvas group, tappable bubble object and icon image, each bound by
 * ChildReference, for the controller to fade, listen on and fill.
 */
using UnityEngine;
using UnityEngine.UI;
using CYDAVIK.PetPark.V1.Interfaces;
using CYDAVIK.UIServices.V1.Core;

namespace CYDAVIK.PetPark.V1
{
    public class ThoughtBubbleView : View, IThoughtBubbleView
    {

        // Specific UI Elements
        [ChildReference("")]
        public CanvasGroup CanvasGroup { get; private set; }

        [ChildReference("Bubble")]
        public GameObject ButtonBubble { get; set; }

        [ChildReference("FoodThought")]
        public Image Icon { get; set; }
    }
}
