using UnityEngine;
using UnityEngine.EventSystems;

namespace CYDAVIK.Core.V1.Doodle.DotToDotExample
{
	/// <summary>
	/// One dot of the sample dot-to-dot; pointer events go to the scene's drawing controller.
	/// </summary>
	public class DotView : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IDragHandler
	{
		public int index { get; set; }

		public Vector2 positionInScreenCoord { get; set; }

		public Vector2 positionInTextureCoord { get; set; }

		public void OnPointerDown(PointerEventData data)
		{
			(DrawingController.instance as DotToDotDrawingController).OnDownDotView(this, data);
		}

		public void OnDrag(PointerEventData data)
		{
			(DrawingController.instance as DotToDotDrawingController).OnDragDotView(this, data);
		}

		public void OnPointerUp(PointerEventData data)
		{
			(DrawingController.instance as DotToDotDrawingController).OnUpOnDotView(this, data);
		}
	}
}
