using UnityEngine;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;

namespace CYDAVIK.Core.V1.Doodle
{
	/// <summary>
	/// A text label shown over the drawing at a document position.
	/// </summary>
	public class Label : SerializableObject
	{
		public Label()
		{
			color = Color.black;
		}

		public Label(string text, Vector2 position) : this()
		{
			this.text = text;
			this.position = position;
		}

		public string text { get; set; }

		public Vector3 position { get; set; }

		public Color color { get; set; }

		public bool isHided { get; set; }
	}
}
