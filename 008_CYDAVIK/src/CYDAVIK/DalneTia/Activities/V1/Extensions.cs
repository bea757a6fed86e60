/*
 * Adds an Image extension that wraps a whole texture in a new sprite with a centred pivot and
 * assigns it to the image.
 */
namespace CYDAVIK.DalneTia.Activities.V1
{

	using CYDAVIK.Core.V1.UI;
    using UnityEngine;
    using UnityEngine.UI;

    public static class Extensions
    {
        public static void SetTexture(this Image image, Texture2D texture)
        {
            var rect = new Rect(0, 0, texture.width, texture.height);
            var sprite = Sprite.Create(texture, rect, Vector2.one * 0.5f);
            image.sprite = sprite;
        }
    }
}
