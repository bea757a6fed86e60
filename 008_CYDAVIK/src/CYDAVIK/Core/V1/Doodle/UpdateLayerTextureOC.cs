using UnityEngine;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;

namespace CYDAVIK.Core.V1.Doodle
{
	/// <summary>
	/// A layer has a new texture (or place); the layer views show it.
	/// </summary>
	public class UpdateLayerTextureOC : OutputCommand
	{
		public UpdateLayerTextureOC()
		{
		}

		public UpdateLayerTextureOC(int layerId, Texture2D texture, Rect rect, Rect textureRect = default(Rect), int tick = 0) : base(tick)
		{
			this.layerId = layerId;
			this.texture = texture;
			this.rect = rect;
			this.textureRect = textureRect;
		}

		public int layerId { get; set; }

		public Texture2D texture { get; set; }

		public Rect rect { get; set; }

		public Rect textureRect { get; set; }
	}
}
