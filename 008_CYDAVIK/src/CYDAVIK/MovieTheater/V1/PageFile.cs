using Newtonsoft.Json;

namespace CYDAVIK.MovieTheater.V1
{
    /// <summary>
    /// One category page of the theater; url is relative to the CDN root.
    /// </summary>
    public class PageFile
    {
        [JsonProperty("page_id")]
        public int pageId;

        [JsonProperty("page_name")]
        public string pageName;

        [JsonProperty("url")]
        public string url;
    }
}
