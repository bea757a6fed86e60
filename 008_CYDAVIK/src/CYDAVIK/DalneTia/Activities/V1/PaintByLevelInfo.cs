using Newtonsoft.Json;
using UnityEngine;

namespace CYDAVIK.DalneTia.Activities.V1
{
    /// <summary>
    /// One palette entry in the Paint By color key.
    /// </summary>
    public class ColorKey
    {
        /// <summary>
        /// The value of the color key, is an id information
        /// </summary>
        [JsonProperty("value")]
        public int m_value = 0;

        [JsonProperty("label")]
        public string m_label = string.Empty;

        [JsonProperty("label_audio_path")]
        public string m_labelAudioPath = string.Empty;
    }

	/// <summary>
	/// A container for a level info json data. Describes whether or not incorrect drawing is allowed and a possible label string.
	/// </summary>
    public class PaintByLevel
	{
		/// <summary>
		/// Defaults to false, which disallows incorrect fills when the key is absent.
		/// </summary>
		[JsonProperty("allow_incorrect_fill")]
		public bool m_allowIncorrectFill = false;

        [JsonProperty("label")]
        public string m_label = null;

    }
}
