/*
 * Exposes the canvas and its graphic raycaster, both bound through ChildReference, to the
 * controller that toggles the raycaster.
 */
using UnityEngine;
using UnityEngine.UI;
using CYDAVIK.UIServices.V1.Core;
using CYDAVIK.PetPark.V1.Interfaces;

namespace CYDAVIK.PetPark.V1
{
    public class PetParkUICanvasView : View, IPetParkUICanvasView
    {
        // Main Canvas
        [ChildReference("")]
        public Canvas MainCanvas { get; private set; }

        [ChildReference("")]
        public GraphicRaycaster Raycaster { get; set; }
    }
}
