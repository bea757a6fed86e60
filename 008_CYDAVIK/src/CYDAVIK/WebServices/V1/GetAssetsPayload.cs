/*
 * Maps a lesson key to a map of asset key to file path; it starts empty, so an absent asset_info
 * leaves an empty map.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace CYDAVIK.WebServices.V1
{
    public class GetAssetsPayload
    {
        [JsonProperty("asset_info")]
        public Dictionary<string /*lesson key*/, Dictionary<string /*asset key*/, string /*file path*/>> m_assets = new Dictionary<string, Dictionary<string, string>>();
    }
}
