/*
 * Payload carrying two strings read from the "bundle_file" and "bundle_json_file" keys.
 */
using UnityEngine;
using Newtonsoft.Json;


namespace CYDAVIK.WebServices.V1
{
    public class BundlePathPayload : Payload
    {
        [JsonProperty("bundle_file")]
        public string m_bundle_file;

        [JsonProperty("bundle_json_file")]
        public string m_bundle_json_file;

    }
}
