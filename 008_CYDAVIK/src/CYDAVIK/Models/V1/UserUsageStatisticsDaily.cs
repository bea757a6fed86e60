using Newtonsoft.Json;

namespace CYDAVIK.Models.V1 
{
    /// <summary>
    /// Holds usage statistics daily data
    /// </summary>
    public class UserUsageStatisticsDaily
    {
        /// <summary>
        /// Gets number of tickets earned by a student in current practice cycly
        /// </summary>
        [JsonProperty("tickets_earned")]
        public int ticketsEarned;
    }
}
