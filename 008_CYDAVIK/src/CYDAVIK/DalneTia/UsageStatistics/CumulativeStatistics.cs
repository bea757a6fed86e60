/*
 * JSON model for lifetime usage totals: the overall count of completed activities plus counts for
 * each activity category.
 */
using Newtonsoft.Json;

namespace CYDAVIK.DalneTia.UsageStatistics
{
    public class CumulativeStatistics
    {
        [JsonProperty("activities_completed")]
        public int m_activitiesCompleted;

        [JsonProperty("activities_completed_by_type")]
        public ActivitiesType m_activitiesCompletedByType;
    }

    /// <summary>
    /// Category counts are read from capitalized JSON keys.
    /// </summary>
    public class ActivitiesType
    {
        [JsonProperty("Art")]
        public int m_art;

        [JsonProperty("Games")]
        public int m_games;

        [JsonProperty("Songs")]
        public int m_songs;

        [JsonProperty("Puzzles")]
        public int m_puzzles;

        [JsonProperty("Books")]
        public int m_books;
    }
}
