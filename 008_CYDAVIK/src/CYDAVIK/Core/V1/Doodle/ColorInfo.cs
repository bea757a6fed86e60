using UnityEngine;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;

namespace CYDAVIK.Core.V1.Doodle
{
	/// <summary>
	/// One palette colour, with an optional name and voice-over path.
	/// </summary>
	public class ColorInfo : SerializableObject
	{
		public ColorInfo()
		{
		}

		public ColorInfo(int id, Color color, string name = null, string audioPath = null) : base(id)
		{
			this.color = color;
			this.name = name;
			this.audioPath = audioPath;
		}

		public Color color { get; set; }

		public string audioPath { get; set; }
	}
}
