using Newtonsoft.Json;

namespace CYDAVIK.DalneTia.Activities.V1
{
    /// <summary>
    /// A json container describing a single dot and the position of its label
    /// </summary>
    public class DotInfo
    {
        /// <summary>
        /// The dot position and its label position are separate coordinates.
        /// </summary>
        [JsonProperty("point_x")]
        public float m_pointX;

        [JsonProperty("point_y")]
        public float m_pointY;

        [JsonProperty("label_x")]
        public float m_labelX;

        [JsonProperty("label_y")]
        public float m_labelY;

        [JsonProperty("label")]
        public string m_label;
    }
}
