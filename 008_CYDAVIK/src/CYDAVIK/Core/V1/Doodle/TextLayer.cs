using UnityEngine;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;

namespace CYDAVIK.Core.V1.Doodle
{
	/// <summary>
	/// A layer whose picture is live text, redrawn whenever the text changes.
	/// </summary>
	public class TextLayer : Layer
	{
		public string text { get; set; }

		[NoSerialization]
		public Font ttfFont { get; set; }

		[NoSerialization]
		public Texture2D fontTexture { get; set; }

		public int fontSize { get; set; }

		/// <summary>
		/// Where the text starts inside the layer, in pixels.
		/// </summary>
		public Vector2 offSet { get; set; }

		/// <summary>
		/// A transparent text layer at the rect (moved to position), not drawn yet.
		/// </summary>
		public static TextLayer CreateTextLayer(Rect layerRect, Texture2D fontTexture, string text, Font ttfFont, int fontSize, Color color, Vector2 position, Vector2 textOffset)
		{
			var plain = CreateLayer(new Rect(position.x, position.y, layerRect.width, layerRect.height), null, color);
			var layer = new TextLayer();
			layer.id = plain.id;
			layer.rect = plain.rect;
			layer.texture = plain.texture;
			layer.color = color;
			layer.text = text;
			layer.ttfFont = ttfFont;
			layer.fontTexture = fontTexture;
			layer.fontSize = fontSize;
			layer.offSet = textOffset;
			return layer;
		}
	}
}
