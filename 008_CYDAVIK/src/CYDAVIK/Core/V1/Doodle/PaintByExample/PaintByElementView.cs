/*
 * Element marker that receives pointer down, drag and up events from the EventSystem without
 * acting on them; index is settable only inside the class.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace CYDAVIK.Core.V1.Doodle.PaintByExample
{
    public class PaintByElementView : MonoBehaviour, IPointerDownHandler, IDragHandler, IPointerUpHandler
    {
        public int index { get; private set; }

        public void OnPointerDown(PointerEventData data)
        {
        }

        public void OnDrag(PointerEventData data)
        {
        }

        public void OnPointerUp(PointerEventData data)
        {
        }
    }
}
