/*
 * Newtonsoft reads this from the start-card response: a "holiday_info" object holding a
 * "video_info" array and a "respond_key". The two IHolidayCardData properties read through that
 * private object.
 */
using CYDAVIK.WebServices.V1;
using Newtonsoft.Json;

namespace CYDAVIK.HolidayCard.V1.Payloads
{
    public class StartHolidayCardPayload : Payload, IHolidayCardData
    {
        [JsonProperty("holiday_info")]
        private HolidayCardVideoInfo _holidayCardVideoInfo;
        
        private class VideoInfo
        {
            [JsonProperty("path")]
            public string Path;
        }
        private class HolidayCardVideoInfo
        {
            [JsonProperty("video_info")]
            public VideoInfo[] VideoInfos;
            [JsonProperty("respond_key")]
            public string RespondKey;
        }
        
        /// <summary>
        /// Only the first entry is used; a missing or empty array makes this throw.
        /// </summary>
        public string VideoPath => _holidayCardVideoInfo.VideoInfos[0].Path;
        public string RespondKey => _holidayCardVideoInfo.RespondKey;
    }
}
