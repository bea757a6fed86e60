using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

namespace CYDAVIK.DalneTia.Activities.V1
{
    /// <summary>
    /// Art engine start data: per-level settings keyed by level id, plus the art content.
    /// </summary>
    public class ArtEngineInfo<T> : EngineInfo where T : Level
    {
        /// <summary>
        /// The LevelInfo dictionary json object
        /// </summary>
        [JsonProperty("level_info")]
        public Dictionary<string, T> m_levelInfo = new Dictionary<string, T>();

        /// <summary> 
        /// The ContentInfo dictionary json object
        /// </summary>
        [JsonProperty("art_info")]
        public ArtInfo m_artInfo = new ArtInfo();
    }
}
