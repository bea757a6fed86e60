using CYDAVIK.Core.V1.WebServices;
using System.Collections.Generic;
using CYDAVIK.WebServices.V1;
using Newtonsoft.Json;

namespace CYDAVIK.DalneTia.Activities.V1
{
    /// <summary>
    /// Painting content, which is not generic over a level type.
    /// </summary>
    public class PaintingContentInfo
    {
        [JsonProperty("activity_id")]
        public int m_activityId = 0;
        /// <summary>
        /// Sent as an integer; it is not a color value.
        /// </summary>
        [JsonProperty("default_color")]
        public int m_defaultColor = 0;

        [JsonProperty("default_tool")]
        public string m_defaultTool = null;

        [JsonProperty("default_fill_mode")]
        public string m_defaultFillMode = null;

        /// <summary>
        /// A list of hex string colors to match the entiries in the mTargetColors.
        /// </summary>
        [JsonProperty("color_guide")]
        public List<string> m_colorGuide = new List<string>();

        [JsonProperty("background_music_paths")]
        public string[] m_backgroundMusicPaths = null;

        [JsonProperty("activity_start_audio_path")]
        public string m_activityStartAudioPath = null;

        /// <summary>
        /// The path to the image background.
        /// </summary>
        [JsonProperty("background_image_path")]
        public string m_backgroundImagePath = string.Empty;
    }
}
