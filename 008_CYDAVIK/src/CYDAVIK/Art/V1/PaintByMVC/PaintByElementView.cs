/*
 * Receives pointer down, drag and pointer up events from the Unity event system for this element
 * and only logs each one. index has a private setter that nothing here assigns.
 */
using CYDAVIK.Core.V1;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using UnityEngine;
using UnityEngine.EventSystems;

namespace CYDAVIK.Art.V1.PaintByMVC
{
    public class PaintByElementView : MonoBehaviour,
                                     IPointerDownHandler,
                      IPointerUpHandler,
                      IDragHandler
    {
        public int index { get; private set; }

        public void OnPointerDown(PointerEventData data)
        {
            Debug.Log("1 PB PaintByElementView");
        }

        public void OnDrag(PointerEventData data)
        {
            Debug.Log("2 PB OnDrag");
        }

        public void OnPointerUp(PointerEventData data)
        {
            Debug.Log("3 DV OnPointerUp");
        }
    }
}
