/*
 * JSON model for a usage statistics response. It combines lifetime totals with current, daily and
 * star counts keyed by string.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Collections.Generic;

namespace CYDAVIK.DalneTia.UsageStatistics
{
    public class UsageStatisticsPayload
    {
        [JsonProperty("cumulative")]
        public CumulativeStatistics m_cumulative;

        /// <summary>
        /// These dictionaries start empty, so a response that omits the key leaves an empty
        /// dictionary rather than null.
        /// </summary>
        [JsonProperty("current")]
        [JsonConverter(typeof(ObjectOrEmptyArrayConverter<Dictionary<string, int>>))]
        public Dictionary<string, int> m_current = new Dictionary<string, int>();

        [JsonProperty("daily")]
        [JsonConverter(typeof(ObjectOrEmptyArrayConverter<Dictionary<string, int>>))]
        public Dictionary<string, int> m_daily = new Dictionary<string, int>();

        [JsonProperty("stars_earned")]
        [JsonConverter(typeof(ObjectOrEmptyArrayConverter<Dictionary<string, int>>))]
        public Dictionary<string, int> m_stars = new Dictionary<string, int>();
    }
}
