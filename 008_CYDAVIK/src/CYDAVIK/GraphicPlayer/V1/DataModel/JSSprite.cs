/*
 * Describes one sprite of an animation: size, appear frame and optional hide frame, frame rate,
 * image list, keyframes and events. The JsonConverter attribute sends deserialization through
 * JSSpriteConverter, which reads the "type" field and may return the JSSpkSprite subclass instead.
 * Equality demands the exact JSSprite type, so it never matches a JSSpkSprite, and the hash XORs
 * the field hashes.
 */
using System;
using CYDAVIK.GraphicPlayer.V1.Converter;
using CYDAVIK.GraphicPlayer.V1.Util;
using Newtonsoft.Json;
using UnityEngine;

namespace CYDAVIK.GraphicPlayer.V1.DataModel
{
    [JsonConverter (typeof (JSSpriteConverter))]
    public class JSSprite
    {
        public string name;
        public int width;
        public int height;
        /// <summary>
        /// Nullable so that a sprite can have no hide frame. In Equals two nulls match, but a null
        /// never matches a value.
        /// </summary>
        public int? hideFrame;
        public int appearFrame;
        public int frameRate;
        public string[] images;
        public JSFrame[] frames;
        public JSEvent[] events;
        /// <summary>
        /// Used when loading to pick the class; Equals, GetHashCode and ToString leave it out.
        /// </summary>
        public string type;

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

            if (obj.GetType() != typeof(JSSprite))
            {
                return false;
            }

            var jsSprite = (JSSprite)obj;

            return
                (name == jsSprite.name) && 
                (width == jsSprite.width) &&
                (height == jsSprite.height) &&
                (
                    (this.hideFrame == null && jsSprite.hideFrame == null) ||
                    (this.hideFrame != null &&
                        jsSprite.hideFrame != null &&
                        this.hideFrame.Value == jsSprite.hideFrame.Value)
                ) &&
                (appearFrame == jsSprite.appearFrame) &&
                (frameRate == jsSprite.frameRate) &&
                (images.ContentEquals(jsSprite.images)) &&
                (frames.ContentEquals(jsSprite.frames)) &&
                (events.ContentEquals(jsSprite.events));

        }

        public override int GetHashCode()
        {
            return 
                (name == null ? 0 : name.GetHashCode()) ^
                (width.GetHashCode()) ^
                (height.GetHashCode()) ^
                (hideFrame.GetHashCode()) ^
                (appearFrame.GetHashCode()) ^
                (frameRate.GetHashCode()) ^
                (images == null ? 0 : images.GetHashCode()) ^
                (frames == null ? 0 : frames.GetHashCode()) ^
                (events == null ? 0 : events.GetHashCode());
        }

        public override string ToString()
        {
            return string.Format("[Sprite: name={0}, width={1}, height={2}, hideFrame={3}, appearFrame={4}, frameRate={5}, images={6}, frames={7}, events={8}]", name, width, height, hideFrame, appearFrame, frameRate, images, frames, events);
        }
    }
}
