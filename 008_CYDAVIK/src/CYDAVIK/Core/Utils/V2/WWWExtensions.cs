using UnityEngine;

namespace CYDAVIK.Core.Utils.V2
{
    /// <summary>
    /// This is a WWWExtensions class
    /// </summary>
    public static class WWWExtensions
    {
        /**
	     * @brief  Create a texture.
	     *
	     * @param   www                     The www.
	     * @param   markNonReadable         True to mark non readable.
	     * @param   format                  (Optional) Describes the format to use
	     * @param   mipmap                  (Optional) True to mipmap
	     *
	     * @return  The created texture.
	     */
        public static Texture2D CreateTexture(this WWW www, bool markNonReadable, TextureFormat format = TextureFormat.ARGB32, bool mipmap = false)
        {
            var texture = new Texture2D(2, 2, format, mipmap);
            texture.LoadImage(www.bytes, markNonReadable);
            return texture;
        } // CreateTexture

        /**
	     * @brief  Create a sprite.
	     *
	     * @param   www             The www.
	     * @param   markNonReadable True to mark non readable.
	     * @param   pivot           The pivot.
	     *
	     * @return  The created sprite.
	     */
        public static Sprite CreateSprite(this WWW www, bool markNonReadable, Vector2 pivot)
        {
            var texture = new Texture2D(2, 2, TextureFormat.ARGB32, false);
            texture.LoadImage(www.bytes, markNonReadable);
            var sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), pivot);
            sprite.name = texture.name;
            return sprite;
        } // CreateSprite

    } // WWWExtensions class
} // ns
