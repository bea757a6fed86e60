/*
 * Waits one frame after Start, then walks this object and all its descendants. For each Image with
 * a sprite, it asks LoadTexture for a texture named after the sprite's texture. When one is
 * returned, it swaps in a full-size, centre-pivoted sprite built from it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.Core.V1.UI
{
	public class TextureSwap : MonoBehaviour {
		private AssetBundle bundle;

		IEnumerator Start(){
			yield return null;

			TextureSweep (this.transform);
		}

		void TextureSweep(Transform t){
			Image img = t.GetComponent<Image> ();
			if (img != null && img.sprite != null) {
				Texture2D tex = LoadTexture (img.sprite.texture.name);
				if (tex != null) {
					img.sprite = Sprite.Create (tex, new Rect (0f, 0f, tex.width, tex.height), new Vector2(.5f, .5f));
				}
			}

			foreach (Transform h in t) {
				TextureSweep (h);
			}
		}

		Texture2D LoadTexture(string n){
			return null;
		}
	}
}
