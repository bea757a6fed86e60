/*
 * Shows one layer as a RawImage under the layer set: the texture, the part of it in use, the tint,
 * the placement in the document and the visibility all come from the Layer. Every setter writes
 * straight to the RawImage, adding one when the object has none.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.Core.V1.Doodle
{
	/// <summary>
	/// Shows one layer: its texture in a RawImage placed at the layer's rect, tinted by its colour.
	/// </summary>
	public class LayerView : MonoBehaviour
	{
		private Texture2D m_texture;
		private Rect m_textureRect;
		private Color m_color = Color.white;

		public int id { get; set; }

		public Rect rect { get; set; }

		public Texture2D texture
		{
			get { return m_texture; }
			// Replacing the texture recomputes the UV rect, since it is expressed as fractions of
			// the texture's size.
			set
			{
				m_texture = value;
				var image = GetImage();
				image.texture = value;
				UpdateUV();
			}
		}

		public Rect textureRect
		{
			get { return m_textureRect; }
			set
			{
				m_textureRect = value;
				UpdateUV();
			}
		}

		/// <summary>
		/// Shows the layer and places it: the rect is in document pixels, (0, 0) at the document's
		/// bottom left.
		/// </summary>
		public void SetLayer(Layer layer, int documentWidth, int documentHeight)
		{
			id = layer.id;
			gameObject.name = "layer_" + layer.id;
			texture = layer.texture;
			SetRect(layer.rect, layer.textureRect, documentWidth, documentHeight);
			SetColor(layer.color);
			// A hidden layer's view is deactivated, not destroyed.
			gameObject.SetActive(!layer.isHided);
		}

		/// <summary>
		/// Centres the view on the layer's rect: with a 200 by 100 document, rect (0, 0, 50, 20)
		/// gives localPosition (-75, -40) and size 50 by 20.
		/// </summary>
		public void SetRect(Rect layerRect, Rect layerTextureRect, int documentWidth, int documentHeight)
		{
			rect = layerRect;
			textureRect = layerTextureRect;
			var rectTransform = GetComponent<RectTransform>();
			// Without a RectTransform the rects are still stored but the view is not moved.
			if (rectTransform != null)
			{
				rectTransform.sizeDelta = new Vector2(layerRect.width, layerRect.height);
				rectTransform.localPosition = new Vector3(layerRect.x + layerRect.width / 2f - documentWidth / 2f, layerRect.y + layerRect.height / 2f - documentHeight / 2f, 0f);
			}
		}

		public void SetTexture(Texture2D newTexture)
		{
			texture = newTexture;
		}

		public Color GetColor()
		{
			return m_color;
		}

		public void SetColor(Color color)
		{
			m_color = color;
			GetImage().color = color;
		}

		private RawImage GetImage()
		{
			var image = GetComponent<RawImage>();
			// Adds a RawImage when none exists, so the setters also work on a bare object.
			return image != null ? image : gameObject.AddComponent<RawImage>();
		}

		private void UpdateUV()
		{
			// With no texture or a default rect, the whole texture is shown.
			if (m_texture == null || m_textureRect == default(Rect))
			{
				GetImage().uvRect = new Rect(0, 0, 1, 1);
				return;
			}
			// Pixel rect to UV fractions: a 256 by 256 texture with textureRect (64, 0, 128, 256)
			// gives UV (0.25, 0, 0.5, 1).
			GetImage().uvRect = new Rect(m_textureRect.x / m_texture.width, m_textureRect.y / m_texture.height, m_textureRect.width / m_texture.width, m_textureRect.height / m_texture.height);
		}
	}
}
