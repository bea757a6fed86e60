/*
 * This is a Json container that pairs an activity record with per-level settings keyed by string
 * and with a cutout puzzle description.
 */
using System.Collections.Generic;
using CYDAVIK.Classroom.V1;
using Newtonsoft.Json;

namespace CYDAVIK.DalneTia.Activities.V1
{
    public class CutoutLevelInfo<T> where T : Level
    {
        [JsonProperty("activity_info")]
        public ActivityGroupInfo m_activityInfo;
        /// <summary>
        /// This starts empty, so an absent level_info leaves an empty dictionary.
        /// </summary>
        [JsonProperty("level_info")]
        public Dictionary<string, T> m_levelInfo = new Dictionary<string, T>();
        [JsonProperty("puzzle_info")]
        public CutoutInfo m_puzzleInfo = new CutoutInfo();
    }
}
