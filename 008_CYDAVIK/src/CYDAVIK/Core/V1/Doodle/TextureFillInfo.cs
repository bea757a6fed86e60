using UnityEngine;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;

namespace CYDAVIK.Core.V1.Doodle
{
	/// <summary>
	/// A fill texture (crayon, pencil grain…) that the filling tools tile into a region.
	/// </summary>
	public class TextureFillInfo : SerializableObject
	{
		public TextureFillInfo()
		{
		}

		public TextureFillInfo(int id, FillingTextureRotation angle, Texture2D texture) : base(id)
		{
			this.rotation = angle;
			this.texture = texture;
		}

		public FillingTextureRotation rotation { get; set; }

		[NoSerialization]
		public Texture2D texture { get; set; }
	}
}
