using Newtonsoft.Json;

namespace CYDAVIK.Models.V1 
{
    /// <summary>
    /// Holds usage statistics for stars earned payload
    /// </summary>
    public class UserUsageStatisticsStarsEarned
    {
        /// <summary>
        /// Gets number of white stars earned
        /// </summary>
        [JsonProperty("white_stars")]
        public int whiteStars = 0;

        /// <summary>
        /// Gets number of gold stars earned
        /// </summary>
        [JsonProperty("gold_stars")]
        public int goldStars = 0; 
    }
}
