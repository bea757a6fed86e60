using UnityEngine;
using Newtonsoft.Json;

namespace CYDAVIK.DalneTia.Activities.V1
{
    /// <summary>
    /// A container for a level json object specific to the parsing of point to point lines
    /// </summary>
    public class DotsLevel : Level
    {
		/// <summary>
		/// Null when the level has no label.
		/// </summary>
		[JsonProperty("label")]
		public string m_label = null;

        /// <summary>
        /// These flags all default to false when omitted.
        /// </summary>
        [JsonProperty("auto_draw")]
        public bool m_autoDraw = false;

        [JsonProperty("visible_dot")]
        public bool m_visibleDot = false;

        [JsonProperty("highlight_next_dot")]
        public bool m_highlightNextDot = false;
    }
}
