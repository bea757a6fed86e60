using UnityEngine;
using Newtonsoft.Json;

namespace CYDAVIK.DalneTia.Activities.V1
{
    /// <summary>
    /// A container for a level info json object
    /// </summary>
    public class Level
    {
        /// <summary>
        /// Base level settings that every engine's level type inherits.
        /// </summary>
        [JsonProperty("center_hotspot")]
        public bool m_centerHotspot = false;
        [JsonProperty("tickets_to_reward")]
        public int m_ticketsToReward = 0;
    }
}
