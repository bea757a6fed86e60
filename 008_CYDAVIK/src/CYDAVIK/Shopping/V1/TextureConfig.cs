/*
 * Plain data holders for a sprite's texture layout. TextureConfig groups a trim offset, a sprite
 * rectangle, a scale and the original size, and each part is a small class with settable fields.
 */
using CYDAVIK.Store.IOC.Interface;

namespace CYDAVIK.Shopping.V1
{
    public class TextureConfig : ITextureConfig
    {
        /// <summary>
        /// Creates every part, so the three properties are non-null until CleanUp; both sizes start
        /// at 0.
        /// </summary>
        public TextureConfig()
        {
            trimOffset = new TextureConfigOffset();
            spriteRect = new TextureConfigRect();
            scale = new TextureConfigScale();
            originalWidth = 0;
            originalHeight = 0;
        }

        public ITextureConfigOffset trimOffset { get; set; }
        public ITextureConfigRect spriteRect { get; set; }
        public ITextureConfigScale scale { get; set; }
        public int originalWidth { get; set; }
        public int originalHeight { get; set; }

        /// <summary>
        /// Drops the three sub-objects but keeps the two sizes; reading trimOffset, spriteRect or
        /// scale afterwards gives null.
        /// </summary>
        public void CleanUp()
        {
            trimOffset = null;
            spriteRect = null;
            scale = null;
        }
    }

    public class TextureConfigRect : ITextureConfigRect
    {

        public TextureConfigRect()
        {
            x = 0;
            y = 0;
            width = 0;
            height = 0;
        }

        public int x { get; set; }
        public int y { get; set; }
        public int width { get; set; }
        public int height { get; set; }

    }

    public class TextureConfigScale : ITextureConfigScale
    {

        /// <summary>
        /// Scale defaults to 1 on both axes, the identity, while offset and rectangle fields
        /// default to 0.
        /// </summary>
        public TextureConfigScale()
        {
            x = 1;
            y = 1;
        }

        public float x { get; set; }
        public float y { get; set; }
    }

    public class TextureConfigOffset : ITextureConfigOffset
    {

        public TextureConfigOffset()
        {
            x = 0;
            y = 0;
        }

        public float x { get; set; }
        public float y { get; set; }
    }
}
