/*
 * Collects image paths into named atlases and packs each atlas's textures into one large texture,
 * with a sprite for each path. SpriteManager maps an atlas key to an AtlasData and creates it on
 * the first Add. AtlasData keeps TextureData entries in insertion order in an OrderedDictionary,
 * and PackTextures relies on that order to match each packed rect to its path. Each TextureData
 * must hold its texture, for instance after TextureRequest answers, before the atlas is packed. A
 * successful pack destroys the source textures and builds SpriteData sprites cut from the packed
 * texture, while Unload destroys that texture and empties the atlas.
 */
using System;
using System.Collections.Generic;
using CYDAVIK.WebServices.V1;
using UnityEngine;
using System.Collections.Specialized;

namespace CYDAVIK.DalneTia.MyRoom
{
    public class SpriteManager
    {
        // Fields
        public Dictionary<string, AtlasData> atlasData;

        // Constructors
        public SpriteManager()
        {
            Setup();
        }

        // Public Methods
        public void Add(string path, string atlasKey)
        {
            // Does key exist in our collection
            if (!atlasData.ContainsKey(atlasKey))
            {
                // Create new Atlas Data
                AtlasData newAtlasData = new AtlasData();

                // Add to collection
                atlasData.Add(atlasKey, newAtlasData);
            }

            // Add to Collection
            atlasData[atlasKey].Add(path);
        }

        public void Remove(string path, string atlasKey)
        {
            // Unknown atlas keys are ignored here and in Pack and Unload.
            if (!atlasData.ContainsKey(atlasKey))
            {
                return;
            }

            atlasData[atlasKey].Remove(path);
        }

        public void Pack(string atlasKey)
        {
            // If atlas not found, keep going
            if (!atlasData.ContainsKey(atlasKey))
            {
                return;
            }

            atlasData[atlasKey].PackTextures();
        }

        // Private Methods
        private void Setup()
        {
            atlasData = new Dictionary<string, AtlasData>();
        }

        public void Unload(string atlasKey)
        {
            // If atlas not found, keep going
            if (!atlasData.ContainsKey(atlasKey))
            {
                return;
            }

            atlasData[atlasKey].Unload();
        }

        public void UnloadAll()
        {
            // Each atlas is unloaded in place. The keys and AtlasData objects stay in the
            // dictionary, so later Add calls reuse them.
            foreach (KeyValuePair<string, AtlasData> entry in atlasData)
            {
                atlasData[entry.Key].Unload();
            }
        }
    }

    public class AtlasData
    {
        // Fields
        public OrderedDictionary textureDataCollection;
        public Texture2D packedTexture;
        /// <summary>
        /// Normalized rects from the last pack, one for each entry and in the same order.
        /// </summary>
        public Rect[] packedRect;
        public Dictionary<string, SpriteData> spriteDataCollection;

        // Constructors
        public AtlasData()
        {
            Setup();
        }

        // Public Methods
        public void Add(string path)
        {
            // Does key exist in our collection
            if (!textureDataCollection.Contains(path))
            {
                TextureData textureData = new TextureData();
                textureData.path = path;
                textureDataCollection.Add(path, textureData);
            }
            else
            {
                // A duplicate path is logged and not added again, so each path appears only once
                // in the atlas.
                Debug.LogError("this path already exits. " + path);
            }
        }

        public void PackTextures()
        {
            // Two pixels of padding between packed images, and the atlas may grow to at most 8192
            // pixels on a side.
            int texturePadding = 2;
            int textureMaxSize = 8192;

            // Output Textures
            Texture2D[] textures = new Texture2D[textureDataCollection.Count];

            // For each texture
            for (int textureDataCollectionIndex = 0; textureDataCollectionIndex < textureDataCollection.Count; textureDataCollectionIndex++)
            {
                textures[textureDataCollectionIndex] = ((TextureData) textureDataCollection[textureDataCollectionIndex]).texture;
            }

            // Packed Texture
            packedTexture = new Texture2D(textureMaxSize, textureMaxSize);
            // Texture2D.PackTextures resizes packedTexture to fit the content, up to the maximum
            // size. That is why the rects are later scaled by packedTexture's actual width and
            // height rather than by 8192.
            packedRect = packedTexture.PackTextures(textures, texturePadding, textureMaxSize);

            // Runs before the result is checked, so entries lose their texture references whether
            // or not packing succeeded.
            for (int textureDataCollectionIndex = 0; textureDataCollectionIndex < textureDataCollection.Count; textureDataCollectionIndex++)
            {
                ((TextureData)textureDataCollection[textureDataCollectionIndex]).texture = null;
            }

            // Check for issues
            if (packedRect == null)
            {
                Debug.LogError("Texture Packing Failed!");
                return;
            }

            // Destroy Textures
            for (int index = 0; index < textures.Length; index++)
            {
                // The packer has copied the pixels into the atlas, so the originals are destroyed,
                // but only on this success path.
                UnityEngine.Object.Destroy(textures[index]);
                textures[index] = null;
            }
            
            // Clear Array
            textures = new Texture2D[0];

            // Build Out Sprite Data Collection
            spriteDataCollection = new Dictionary<string, SpriteData>();
            for (int textureDataCollectionIndex = 0; textureDataCollectionIndex < textureDataCollection.Count; textureDataCollectionIndex++)
            {
                // Get texture
                string path = ((TextureData) textureDataCollection[textureDataCollectionIndex]).path;

                SpriteData spriteData = new SpriteData();
                spriteData.atlasData = this;
                // Texture2D.PackTextures returns normalized rects, so each is scaled to atlas
                // pixels.
                Rect uvRect = packedRect[textureDataCollectionIndex];
                // A normalized rect of (0.5, 0, 0.25, 0.25) on a 1024 pixel atlas becomes (512, 0,
                // 256, 256).
                spriteData.rect = new Rect(uvRect.x * packedTexture.width, uvRect.y * packedTexture.height, uvRect.width * packedTexture.width, uvRect.height * packedTexture.height);
                // Build needs atlasData and rect to be set first, which the lines above do.
                spriteData.Build();

                spriteDataCollection.Add(path, spriteData);
            }
        }

        public void Remove(string path)
        {
            // Make Sure texture exists
            if (!textureDataCollection.Contains(path))
            {
                return;
            }

            // Only the texture entry is removed, and spriteDataCollection is left as it is.
            textureDataCollection.Remove(path);
        }

        private void Setup()
        {
            textureDataCollection = new OrderedDictionary();
            spriteDataCollection = new Dictionary<string, SpriteData>();
        }

        public void Unload()
        {
            // Destroys the atlas texture that every sprite of this atlas was cut from.
            UnityEngine.Object.Destroy(packedTexture);
            packedTexture = null;

            // Walks from the end, so RemoveAt does not shift entries that have not yet been
            // visited.
            for (int index = textureDataCollection.Count - 1; index >= 0; index--)
            {
                string texturePath = ((TextureData)textureDataCollection[index]).path;
                if ( spriteDataCollection.ContainsKey(texturePath) )
                {
                    // SpriteData.Unload only drops references, so the Sprite objects are not
                    // destroyed here.
                    spriteDataCollection[texturePath].Unload();
                    spriteDataCollection.Remove(texturePath);
                }
                
                ((TextureData) textureDataCollection[index]).Unload();
                textureDataCollection.RemoveAt(index);
            }
        }
    }

    public class SpriteData
    {
        // Fields
        public AtlasData atlasData;
        public Rect rect;
        public Sprite sprite;

        // Constructors
        public SpriteData()
        {
            Setup();
        }

        // Methods
        public void Build()
        {
            // A pivot of (0, 0) puts the sprite's origin at its bottom-left corner.
            Vector2 pivot = new Vector2(0.0f, 0.0f);
            // Uses Sprite.Create's default pixels-per-unit, unlike the item sprites in
            // RoomObjectMoveable, which pass PIXELS_PER_UNIT.
            sprite = Sprite.Create(atlasData.packedTexture, rect, pivot);
        }

        private void Setup()
        {
        }

        public void Unload()
        {
            atlasData = null;
            sprite = null;
        }
    }

    
    
    
    public class TextureData
    {
        // Fields
        public string path;
        public Texture2D texture;
        /// <summary>
        /// Invoked from TextureSet once the texture arrives. It is not invoked when the download
        /// fails.
        /// </summary>
        public Action<TextureData> callback;

        // Constructors
        public TextureData()
        {
            Setup();
        }

        // Methods
        private void Setup()
        {
        }
        
        public void TextureRequest()
        {
            // Requests the path as a URL through WebServicesWrapper. The answer arrives later in
            // TextureReceived, so texture stays null until then.
            LoadWebAssetRequest<Texture2DReadable> loadWebAssetRequest = new LoadWebAssetRequest<Texture2DReadable>();
            loadWebAssetRequest.m_url = path;
            loadWebAssetRequest.m_callback = TextureReceived;
            WebServicesWrapper.instance.GetAsset(loadWebAssetRequest);
        }

        public void TextureReceived(bool isSuccess, Texture2DReadable assetLoaded,  LoadWebAssetRequest<Texture2DReadable> assetLoadRequest)
        {
            if (isSuccess)
            {
                TextureSet(assetLoaded.texture);
            }
            else
            {
                // On failure, texture stays null and callback is never invoked.
                Debug.LogError(" could not download image from " + assetLoadRequest.m_url);
            }
        }

        private void TextureSet(Texture2D texture)
        {
            this.texture = texture;

            // Trigger Callback
            if (callback != null)
            {
                callback(this);
            }
        }
        
        public void Unload()
        {
            // Destroys the texture this entry holds. After a successful pack it is already null.
            UnityEngine.Object.Destroy(texture);
            texture = null;
            callback = null;
            path = null;
            callback = null;
        }
    }
}
