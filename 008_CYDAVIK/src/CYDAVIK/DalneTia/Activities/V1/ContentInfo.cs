using System.Collections.Generic;
using Newtonsoft.Json;

namespace CYDAVIK.DalneTia.Activities.V1
{
    /// <summary>
    /// A json container for an enginepackage start payload content info
    /// </summary>
    /// <typeparam name="T"> A subclass of level expected to contain the level info</typeparam>
    public class ContentInfo<T> where T : Level
    {
        /// <summary>
        /// These defaults stay in place when the JSON omits a key. The level value starts at 1.
        /// </summary>
        [JsonProperty("activity_id")]
        public int m_activityId = 0;
        [JsonProperty("background_image_path")]
        public string m_backgroundImagePath = string.Empty;
        [JsonProperty("level_info")]
        public Dictionary<string, T> m_levelInfo = new Dictionary<string, T>();
        [JsonProperty("level")]
        public int m_level = 1;
    }
}
