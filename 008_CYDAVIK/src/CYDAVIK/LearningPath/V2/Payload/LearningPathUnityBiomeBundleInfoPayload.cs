/*
 * Maps a biome bundle response with two string-keyed dictionaries: bundle paths under
 * "bundle_paths" and per-bundle manifest-only info under "bundle_info". Both are read through
 * ObjectOrEmptyArrayConverter.
 */
using System.Collections.Generic;

using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace CYDAVIK.LearningPath.V2.Payload
{
    public class LearningPathUnityBiomeBundleInfoPayload
    {
        /// <summary>
        /// Keys and values are both strings. The setter is protected, so outside code only reads
        /// the dictionary that Json.NET fills.
        /// </summary>
        [JsonProperty("bundle_paths")]
        [JsonConverter(typeof(ObjectOrEmptyArrayConverter<Dictionary<string, string>>))]
        public Dictionary<string, string> BundlePaths { get; protected set; }

        [JsonProperty("bundle_info")]
        [JsonConverter(typeof(ObjectOrEmptyArrayConverter<Dictionary<string, LearningPathBundleInfoOnlyPayload>>))]
        public Dictionary<string, LearningPathBundleInfoOnlyPayload> BundleInfo { get; protected set; }
    }
}
