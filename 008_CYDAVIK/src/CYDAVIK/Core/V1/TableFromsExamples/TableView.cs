/*
 * View component attached to each built table; it holds an index and empty Awake and pointer
 * handlers, so it adds no behaviour of its own.
 */
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using UnityEngine;
using UnityEngine.EventSystems;

namespace CYDAVIK.Core.V1.TableFromsExamples
{
    public class TableView : BindedObject
    {
        public int index { get; set; }

        void Awake()
        {
        }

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
