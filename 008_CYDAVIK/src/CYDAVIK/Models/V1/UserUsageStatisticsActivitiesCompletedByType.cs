using Newtonsoft.Json;

namespace CYDAVIK.Models.V1 
{
    /// <summary>
    /// Holds usage statistics for activities completed by type payload
    /// </summary>
    public class UserUsageStatisticsActivitiesCompletedByType
    {
        /// <summary>
        /// Gets number of activities student has completed by type art
        /// </summary>
        [JsonProperty("Art")]
        public int art = 0;

        /// <summary>
        /// Gets number of activities student has completed by type games
        /// </summary>
        [JsonProperty("Games")]
        public int games = 0;

        /// <summary>
        /// Gets number of activities student has completed by type songs
        /// </summary>
        [JsonProperty("songs")]
        public int songs = 0;

        /// <summary>
        /// Gets number of activities student has completed by type books
        /// </summary>
        [JsonProperty("books")]
        public int books = 0;

        /// <summary>
        /// Gets number of activities student has completed by type puzzles
        /// </summary>
        [JsonProperty("puzzles")]
        public int puzzles = 0; 
    }
}
