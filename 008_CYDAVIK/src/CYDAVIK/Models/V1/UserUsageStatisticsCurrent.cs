using Newtonsoft.Json;

namespace CYDAVIK.Models.V1 
{
    /// <summary>
    /// Holds usage statistics for current activities payload
    /// </summary>
    public class UserUsageStatisticsCurrent
    {
        /// <summary>
        /// Gets number of tickets students have available
        /// </summary>
        [JsonProperty("tickets")]
        public int tickets = 0;
    }
}
