/*
 * Holds an avatar item image path with integer offset and pivot values; AvatarItemPayload turns
 * each pair into a Vector2.
 */
using Newtonsoft.Json;

namespace Store.Payloads
{
    public class AvatarItemImagePayload
    {
        [JsonProperty("path")]
        public string m_path;

        [JsonProperty("x_offset")]
        public int m_offsetX;

        [JsonProperty("y_offset")]
        public int m_offsetY;

        [JsonProperty("x_pivot")]
        public int m_pivotX;

        [JsonProperty("y_pivot")]
        public int m_pivotY;
    }
}
