/*
 * The sprite variant chosen when the JSON type is "spk". It adds an array of JSSpk sizes, a string
 * array, and an audio name and length.
 */
using CYDAVIK.GraphicPlayer.V1.Util;

namespace CYDAVIK.GraphicPlayer.V1.DataModel
{
    public class JSSpkSprite : JSSprite
    {
        public JSSpk[] spkArray;
        public string[] spk;
        public string spkAudio;
        public int spkAudioLength;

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

            if (obj.GetType() != typeof(JSSpkSprite))
            {
                return false;
            }

            var jsSpkSprite = (JSSpkSprite)obj;

            // Only these four added fields are compared, so inherited fields such as name and
            // frames play no part. Because of the exact-type check, a plain JSSprite never equals
            // one.
            return
                (spkArray.ContentEquals(jsSpkSprite.spkArray)) &&
                (spk.ContentEquals(jsSpkSprite.spk)) &&
                (spkAudio == jsSpkSprite.spkAudio) &&
                (spkAudioLength == jsSpkSprite.spkAudioLength);
        }

        public override int GetHashCode()
        {
            return 
                (spkArray == null ? 0 : spkArray.GetHashCode()) ^
                (spkAudio == null ? 0 : spkAudio.GetHashCode()) ^
                (spk == null ? 0 : spk.GetHashCode()) ^
                (spkAudioLength.GetHashCode());
        }
    }
}
