using UnityEngine;
using CYDAVIK.Avatar.V1.Interface;

namespace CYDAVIK.Avatar.V1 {
    /// <summary>
    /// Item object associated with a avatar item game object in the scene. There are several AvatarItem instances.
    ///
    /// This class could easily be eliminated and replaced with a few variables.
    /// </summary>
    public class AvatarItem {
        public long itemId;
        public long sku;
        public string itemImagePath;
        public bool hasSpecialHair;

        /// <summary>
        /// Positional properties that do not exist on the top layer.
        /// 
        /// Layers DO NOT assimilate the left bottom corner as 0,0. 
        /// </summary>
        public Vector2 offset;
        public Vector2 pivot;

        /// <summary>
        /// basic constructor
        /// </summary>
        public AvatarItem() { }

        /// <summary>
        /// Copy Constructor
        /// </summary>
        /// <param name="tempItem"></param>
        public AvatarItem(AvatarItem tempItem) {
            sku = tempItem.sku;
            offset = tempItem.offset;
            pivot = tempItem.pivot;
            itemId = tempItem.itemId;
            itemImagePath = tempItem.itemImagePath;
            hasSpecialHair = tempItem.hasSpecialHair;
        }
        /// <summary>
        /// Factory constructor
        /// </summary>
        /// <param name="payload"></param>
        public AvatarItem(IAvatarItemPayload payload) {
            sku = payload.GetSku();
            itemId = payload.GetId();
            itemImagePath = payload.GetPath();
            hasSpecialHair = payload.GetSpecialHair();
            offset = payload.GetOffset();
            pivot = payload.GetPivot();
        }
    }

    /// <summary>
    /// Data structure for the resulting avatar. A single atlas texture is created and the pixels and offsets are updated on every new download
    /// </summary>
    public class AvatarData {

        //size determined by the pivot, highest x, and highest y
        public Vector2 offset;
        //source info
        public Color32[] pixels;
        public Texture2D texture;
        public int width, height;

        public AvatarData() {
            // A 1x1 placeholder. Its width and height fields stay 0, so the first Flatten sizes
            // the canvas to the first layer.
            texture = new Texture2D(1, 1, TextureFormat.RGBA32, false);
            pixels = texture.GetPixels32();
            offset = Vector2.zero;
        }

        /// <summary>
        /// Create texture using the pixels and the last known size
        /// </summary>
        public void CreateTexture() {
            TextureFormat textureFormat = TextureFormat.ARGB32;
            // Uses ARGB32, not the RGBA32 of the placeholder. The pixels must hold exactly
            // width*height entries, or SetPixels32 fails.
            texture = new Texture2D(width, height, textureFormat, false);
            texture.SetPixels32(pixels);
            texture.Apply();

            texture.name = "AVATAR";

            //for sure delete the old pixel data from memory
            pixels = null;
        }
    }

}
