/*
 * Reads per-category analytics settings from a JSON text asset and forwards events to
 * AnalyticsReceiver. The constructor asks BundleStorage for the asset, and the callback replaces
 * the map when the load succeeds. Until then, or after a failed load, the map is empty and both
 * log methods do nothing.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using CYDAVIK.Analytics.V1;
using CYDAVIK.Assets.V2;

namespace CYDAVIK.MovieTheater.V1
{
    public class MovieTheaterAnalytics
    {
        private const string ANALYTICS_NAME = "MovieTheater/MovieTheaterAdditionalAnalytics";
        private const string MOVIE_THEATER_PLAY_ALL_EVENT = "@movieTheater:playAll";
        private const string VIDEO_CATEGORY_NAME = "video category";
        private const string PLAYLIST_RANK_NAME = "playlist rank";
        private const string CID_NAME = "cid";
        private const string PLAY_ALL = "play_all";

        private Dictionary<string, MovieTheaterAnalyticsParameters> m_moviePageMap = new Dictionary<string, MovieTheaterAnalyticsParameters>();

        public MovieTheaterAnalytics()
        {
            BundleStorage.instance.GetUnityObject<UnityEngine.TextAsset>(ANALYTICS_NAME, OnAssetsTextLoaded, AssetSourceType.RESOURCES_ALWAYS_IN_BUILD);
        }

        protected void OnAssetsTextLoaded(bool isSuccess, UnityEngine.TextAsset assetLoaded, AssetBundleRequest request)
        {
            if (isSuccess)
            {
                // The JSON must be an object keyed by category, with each value holding
                // analyticsEvent and play_All fields.
                m_moviePageMap = JsonConvert.DeserializeObject<Dictionary<string, MovieTheaterAnalyticsParameters>>(assetLoaded.text);
            }
        }

        /// <summary>
        /// Sends a click event only if the category is known and its play_All string is not empty.
        /// </summary>
        public void LogPlayAll(string category)
        {
            if (m_moviePageMap.ContainsKey(category))
            {

                var parameters = m_moviePageMap[category];
                if (!string.IsNullOrEmpty(parameters.play_All))
                {
                    AnalyticsReceiver.instance.LogClickEvent(parameters.play_All);
                }
            }
        }

        public void LogCategory(string category)
        {
            if (m_moviePageMap.ContainsKey(category))
            {
                // Passes the category's stored analyticsEvent to the receiver unchanged.
                AnalyticsReceiver.instance.LogEvent(m_moviePageMap[category].analyticsEvent);
            }
        }


        public class MovieTheaterAnalyticsParameters
        {
            public ViewAnalyticsEvent analyticsEvent;
            public string play_All;
        }
    }
}
