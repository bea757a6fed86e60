using CYDAVIK.Core.V1.WebServices;
using System.Collections.Generic;
using CYDAVIK.WebServices.V1;
using Newtonsoft.Json;

namespace CYDAVIK.DalneTia.Activities.V1
{
    /// <summary>
    /// A json container for an enginepackage start payload content info that is specific to the Dots activity
    /// </summary>
    /// <typeparam name="T"> A subclass of level expected to contain the level info</typeparam>
    public class DotsContentInfo<T> : ContentInfo<T> where T : Level
    {
        /// <summary>
        /// The list of label info accoring to points to be drawn.
        /// </summary>
        [JsonProperty("points")]
        public List<DotInfo> m_dots = new List<DotInfo>();

        /// <summary>
        /// These null defaults mark the settings as unset when the JSON omits them.
        /// </summary>
        [JsonProperty("default_tool")]
        public string m_defaultTool = null;

        [JsonProperty("default_fill_mode")]
        public string m_defaultFillMode = null;

        /// <summary>
        /// A list of hex string colors to match the entiries in the mTargetColors.
        /// </summary>
        [JsonProperty("color_guide")]
        public List<string> m_colorGuide = new List<string>();

        [JsonProperty("point_style")]
        public string m_pointStyle = null;

        /// <summary>
        /// Null when absent, not an empty array.
        /// </summary>
        [JsonProperty("background_music_paths")]
        public string[] m_backgroundMusicPaths = null;
    }
}
