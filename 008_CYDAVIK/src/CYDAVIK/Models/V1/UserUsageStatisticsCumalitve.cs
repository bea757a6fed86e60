using Newtonsoft.Json;

namespace CYDAVIK.Models.V1 
{
    /// <summary>
    /// Holds running totals; the JSON keys are snake_case while the field names are camelCase, and
    /// the class name is used as it stands.
    /// </summary>
    public class UserUsageStatisticsCumalitve
    {
        /// <summary>
        /// Stars earned object
        /// </summary>
        [JsonProperty("stars_earned")]
        public UserUsageStatisticsStarsEarned starsEarned;

        /// <summary>
        /// Gets total number of acitivities students have completed
        /// </summary>
        [JsonProperty("activities_completed")]
        public int activitiesCompleted = 0;

        /// <summary>
        /// Gets activities comepted by type
        /// </summary>
        [JsonProperty("activities_completed_by_type")]
        public UserUsageStatisticsActivitiesCompletedByType activitiesCompletedByType;
    }
}
