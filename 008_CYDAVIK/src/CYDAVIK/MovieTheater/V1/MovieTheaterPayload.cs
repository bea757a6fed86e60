using CYDAVIK.WebServices.V1;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace CYDAVIK.MovieTheater.V1
{
    /// <summary>
    /// Answer of get_navigation_build_by_key for the theater: its category pages, keyed by name.
    /// </summary>
    public class MovieTheaterPayload : Payload
    {
        [JsonProperty("page_files")]
        public Dictionary<string, PageFile> pageFiles;
    }
}
