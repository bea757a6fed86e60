/*
 * JSON payload naming a rotation by key, tag and integer tag value.
 */
using Newtonsoft.Json;


namespace CYDAVIK.Core.Rotations.V1.Payloads
{
    public class RotationKeyData
    {
        [JsonProperty("key")]
        public string m_key;

        [JsonProperty("tag")]
        public string m_tag;

        [JsonProperty("tag_value")]
        public int m_tagValue;

        public string GetAPIKey()
        {
            // The key is left out; tag "lp" with value 3 gives "ROTATION_lp_3".
            return string.Format("ROTATION_{0}_{1}", m_tag, m_tagValue);
        }
    }

}
