using CYDAVIK.WebServices.V1;
using Newtonsoft.Json;
namespace CYDAVIK.Models.V1
{
    /// <summary>
    /// Hold user usage statistics payload data
    /// </summary>
    public class UserUsageStatisticsPayload : Payload
    {
        /// <summary>
        /// Object for current usage statistics
        /// </summary>
        [JsonProperty("current")]
        public UserUsageStatisticsCurrent current;

        /// <summary>
        /// Object for current cumalitve statistics
        /// </summary>
        [JsonProperty("cumulative")]
        public UserUsageStatisticsCumalitve  cumulative;

        /// <summary>
        /// Object for daily statistics statistics
        /// </summary>
        [JsonProperty("daily")]
        public UserUsageStatisticsDaily  daily;
    }
}
