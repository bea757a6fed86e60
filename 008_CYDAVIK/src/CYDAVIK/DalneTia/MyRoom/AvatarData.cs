/*
 * Holds the avatar canvas that Avatar.Flatten grows layer by layer. It starts as a 1x1 pixel array
 * with zero width and height. CreateTexture turns the pixels into an ARGB32 texture, then clears
 * them.
 */
using UnityEngine;

namespace CYDAVIK.DalneTia.MyRoom
{
	public class AvatarData
	{
		public Vector2 offset;
		public Color32[] pixels;
		public Texture2D texture;
		public int width;
		public int height;

		public AvatarData()
		{
			texture = new Texture2D(1, 1, TextureFormat.ARGB32, false);
			pixels = texture.GetPixels32();
			offset = Vector2.zero;
		}

		public void CreateTexture()
		{
			TextureFormat mTexFormat;

			mTexFormat = TextureFormat.ARGB32;
			texture = new Texture2D(width, height, mTexFormat, false);
			texture.SetPixels32(pixels);
			texture.Apply();
			texture.name = "AVATAR";

			pixels = null;
		}
	}
}
