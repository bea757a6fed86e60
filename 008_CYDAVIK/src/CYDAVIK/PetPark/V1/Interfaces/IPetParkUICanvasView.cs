using CYDAVIK.UIServices.V1.Interfaces;
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.PetPark.V1.Interfaces
{
    /// <summary>
    /// Contract with the View for the Canvas used by all UI Components
    /// </summary>
    public interface IPetParkUICanvasView : IView
    {
        /// <summary>
        /// The Raycaster is settable, so input can be switched off by swapping or disabling it.
        /// </summary>
        Canvas MainCanvas { get; }
        GraphicRaycaster Raycaster { get; set; }
    }
}
