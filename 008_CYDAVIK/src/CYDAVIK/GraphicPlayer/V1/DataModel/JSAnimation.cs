/*
 * Holds one deserialized animation: its size, frame count and rate, sprites, events, per-frame
 * depth orders, sequences, and sound and image lists. Two lookups are built lazily on first use
 * and kept in private caches. One maps each frame index to a depth order, carrying the last listed
 * order forward over frames missing from depthArray. The other maps sprite names to sprites. The
 * caches are never rebuilt, so sprites, depthArray and totalFrames must be final before the first
 * lookup.
 */
using System.Collections.Generic;
using CYDAVIK.GraphicPlayer.V1.Util;
using UnityEngine;


namespace CYDAVIK.GraphicPlayer.V1.DataModel
{
    public class JSAnimation
    {
        public string id;
        public int width;
        public int height;
        public int totalFrames;
        public int frameRate;
        public long buildTime;
        public JSSprite[] sprites;
        public JSEvent[] events;
        /// <summary>
        /// Keys are one-based frame numbers as strings, such as "1", while GetDepthArrayForFrame
        /// takes zero-based indices.
        /// </summary>
        public Dictionary<string, string[]> depthArray;
        public JSSequence[] sequences;
        public string[] allSound;
        public JSAudio[] audio;
        public string[] allImages;
        /// <summary>
        /// Maps each zero-based frame index to the depth order in effect on that frame; it is null
        /// until the first GetDepthArrayForFrame call.
        /// </summary>
        private Dictionary<int, string[]> depthOrderCache;
        private Dictionary<string, JSSprite> spriteCache;
        
        /// <summary>
        /// A frame at or beyond totalFrames logs an error and returns null, and a negative frame
        /// throws KeyNotFoundException from the cache.
        /// </summary>
        public string[] GetDepthArrayForFrame(int frameNumber)
        {
            if (frameNumber >= totalFrames)
            {
                Debug.LogError("frame number exced max frame");
                return null;
            }

            if (depthOrderCache == null)
            {
                depthOrderCache = new Dictionary<int, string[]>();
                
                string[] lastOrder = null;
                // Example: with totalFrames 4 and keys "1" and "3", frames 0 and 1 get the order
                // from "1", and frames 2 and 3 get the order from "3". Without key "1", each
                // leading frame gets null and logs an error.
                for (int i = 0; i < totalFrames; i++)
                {
                    string frameIndex =  (string.Empty + (i+1));
                    if (depthArray.ContainsKey(frameIndex))
                    {
                        depthOrderCache.Add(i, depthArray[frameIndex]);
                        lastOrder = depthArray[frameIndex];
                    }
                    else
                    {
                        if (lastOrder == null)
                        {
                            Debug.LogError("don't have default order with key 1");
                        }
                        depthOrderCache.Add(i, lastOrder);
                    }
                }
            }

            return depthOrderCache[frameNumber];
        }

        /// <summary>
        /// The name table is built on the first call. Duplicate sprite names make Dictionary.Add
        /// throw ArgumentException, and an unknown name throws KeyNotFoundException.
        /// </summary>
        public JSSprite GetSpriteByName(string spriteName)
        {
            if (spriteCache == null)
            {
                spriteCache = new Dictionary<string, JSSprite>();
                foreach (JSSprite sprite in sprites)
                {
                    spriteCache.Add(sprite.name, sprite);
                }
            }

            return spriteCache[spriteName];
        }
        
        public override string ToString()
        {
            return
                string.Format("[JSAnimation: id={0}, width={1}, height={2}, totalFrames={3}, frameRate={4}, buildTime={5}, sprites={6}, events={7}, depthArray={8}, sequences={9}, allSound={10}, audio={11}, allImages={12}]", id, width, height, totalFrames, frameRate, buildTime, sprites, events, depthArray, sequences, allSound, audio, allImages);
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            if (obj.GetType() != typeof(JSAnimation))
            {
                return false;
            }
            
            var jsan = (JSAnimation)obj;
            // Requires the exact type JSAnimation. Array and dictionary fields go through
            // ContentEquals, and sequences goes through Equals.
            return
                (id == jsan.id) && 
                (width == jsan.width) &&
                (height == jsan.height) &&
                (totalFrames == jsan.totalFrames) &&
                (frameRate == jsan.frameRate) &&
                (buildTime == jsan.buildTime) &&
                (sprites.ContentEquals(jsan.sprites)) && 
                (events.ContentEquals(jsan.events)) &&
                (depthArray.ContentEquals(jsan.depthArray)) &&
                (sequences.Equals(jsan.sequences)) &&
                (allSound.ContentEquals(jsan.allSound)) &&
                (audio.ContentEquals(jsan.audio)) &&
                (allImages.ContentEquals(jsan.allImages));

        }

        public override int GetHashCode()
        {
            // XOR of all field hashes, where a null reference field contributes 0.
            return 
                (id == null ? 0 : id.GetHashCode()) ^
                (width.GetHashCode()) ^
                (height.GetHashCode()) ^
                (totalFrames.GetHashCode()) ^
                (frameRate.GetHashCode()) ^
                (buildTime.GetHashCode()) ^
                (sprites == null ? 0 : sprites.GetHashCode()) ^
                (events == null ? 0 : events.GetHashCode()) ^
                (depthArray == null ? 0 : depthArray.GetHashCode()) ^
                (sequences == null ? 0 : sequences.GetHashCode()) ^
                (allSound == null ? 0 : allSound.GetHashCode()) ^
                (audio == null ? 0 : audio.GetHashCode()) ^
                (allImages == null ? 0 : allImages.GetHashCode());
        }
    }
}
