using System.Collections.Generic;
using CYDAVIK.WebServices.V1;
using Newtonsoft.Json;

namespace CYDAVIK.DalneTia.Activities.V1
{
    /// <summary>
    /// A container for the content info describing the key values and additional data for the Pain By activity
    /// </summary>
    /// <typeparam name="T"> A subclass of level expected to contain the level info</typeparam>
    public class PaintByContentInfo<T> where T: PaintByLevel
    {
        [JsonProperty("activity_id")]
        public int m_activityId = 0;

        /// <summary>
        /// Null when the JSON omits painting_pieces.
        /// </summary>
        [JsonProperty("painting_pieces")]
        public PaintingPiece[] m_paintingPieces = null;

        [JsonProperty("background_music_paths")]
        public string[] m_backgroundMusicPaths = null;

        /// <summary>
        /// The path to the image background.
        /// </summary>
        [JsonProperty("background_image_path")]
        public string m_backgroundImagePath = string.Empty;

        /// <summary>
        /// The path to the image outline for the color key.
        /// </summary>
        [JsonProperty("background_image_outline_path")]
        public string m_backgroundImageOutlinePath = string.Empty;

        /// <summary>
        /// A dictionary mapping color values (integer value 0-..) to unity colors of the color key pallete.
        /// </summary>
        [JsonProperty("color_keys")]
        public Dictionary<string, ColorKey> m_colorKeys = new Dictionary<string, ColorKey>();

		/// <summary>
		/// Level info related to the paintby activity that may contain an animation name, image path, or mask image path,
		/// </summary>
        [JsonProperty("level_info")]
        public Dictionary<string, T> m_levelInfo = new Dictionary<string, T>();
    }
}
