using UnityEngine;

namespace CYDAVIK.Core.V1.UI
{
	/// <summary>
	/// An item the user can drag on the canvas; the rotation gizmo keeps the one it is attached to.
	/// </summary>
	public class DragItem : MonoBehaviour
	{
	}
}
