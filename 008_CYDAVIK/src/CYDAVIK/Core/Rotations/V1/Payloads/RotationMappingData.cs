/*
 * JSON payload mapping scene names to replacement scene names, plus a list of blacklisted scene
 * names.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Collections.Generic;


namespace CYDAVIK.Core.Rotations.V1.Payloads
{
    public class RotationMappingData
    {
        [JsonProperty("scenes")]
        [JsonConverter(typeof(ObjectOrEmptyArrayConverter<Dictionary<string, string>>))]
        public Dictionary<string, string> m_sceneMapping;

        [JsonProperty("blacklist")]
        public List<string> m_blacklist;
    }
}
