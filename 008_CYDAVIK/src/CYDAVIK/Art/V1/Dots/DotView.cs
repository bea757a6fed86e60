/*
 * Makes each dot a pointer target. Down, drag and up events go first to the shared active tool
 * view, then to the dot-to-dot controller with this dot as the sender, so the tool's stroke and
 * the dot hit are handled together.
 */
namespace CYDAVIK.Art.V1.Dots
{
    using UnityEngine;
    using UnityEngine.EventSystems;
    using UnityEngine.UI;

    public class DotView : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IDragHandler
    {
        private Image m_myImage;

        /// <summary>
        /// Set by BuildDots. A dot without it fails on its first pointer event.
        /// </summary>
        public DotToDotDrawingController dotToDotDrawingController { get; set; }
        public Vector2 positionInTextureCoord { get; set; }
        public Vector2 positionInScreenCoord { get; set; }
        public int index { get; set; }

        public void OnPointerDown(PointerEventData data)
        {
            CYDAVIK.Core.V1.Doodle.ActiveToolView.instance.OnPointerDown(data);
            dotToDotDrawingController.OnDownDotView(this, data);
        }

        public void OnDrag(PointerEventData data)
        {
            CYDAVIK.Core.V1.Doodle.ActiveToolView.instance.OnDrag(data);
            dotToDotDrawingController.OnDragDotView(this, data);
        }

        public void OnPointerUp(PointerEventData data)
        {
            CYDAVIK.Core.V1.Doodle.ActiveToolView.instance.OnPointerUp(data);
            dotToDotDrawingController.OnUpOnDotView(this, data);
        }
    }
}
