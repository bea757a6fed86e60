/*
 * Defines the Json.NET shape of the resource enumeration payload: a token, content hash, server
 * timestamp, endpoint and domain maps, a store map, a tracker cookie, and kill-switch prompts
 * nested under action.message. Collection and nested-object fields start non-null, so a JSON
 * property that is absent leaves an empty value rather than null.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using CYDAVIK.WebServices.V1;
using Newtonsoft.Json;

namespace CYDAVIK.ResourceEnumerate
{
    /// <summary>
    /// Response payload from resource_enumerate.
    /// </summary>
    [Serializable]
    public class ResourceEnumerateDataPayload : Payload
    {
        [JsonProperty("token")]
        public string m_token;

        [JsonProperty("content_hash")]
        public string m_contentHash;

        [JsonProperty("server_timestamp")]
        public long m_serverTimeStamp;

        [JsonProperty("api_endpoints")]
        public Dictionary<string, string> m_apiEndpoints = new Dictionary<string, string>();

        [JsonProperty("api_domains")]
        public Dictionary<string, string> m_apiDomains = new Dictionary<string, string>();

        [JsonProperty("action")]
        public ResourceEnumerateActionData m_actionData = new ResourceEnumerateActionData();

        /// <summary>
        /// Read through ObjectOrEmptyArrayConverter instead of the default dictionary handling, as
        /// ResourceEnumerateResponse does for its layout field.
        /// </summary>
        [JsonProperty("store")]
        [JsonConverter(typeof(Newtonsoft.Json.Converters.ObjectOrEmptyArrayConverter<Dictionary<string, string>>))]
        public Dictionary<string, string> m_store = new Dictionary<string, string>();

        [JsonProperty("tracker_cookie")]
        public ResourceEnumerateTrackerCookie m_trackerCookie = new ResourceEnumerateTrackerCookie();
    }

    public class ResourceEnumerateActionData
    {
        /// <summary>
        /// The JSON key is message even though it holds the two kill-switch prompt lists, not text.
        /// </summary>
        [JsonProperty("message")]
        public KillSwitchData killSwitchData = new KillSwitchData();
    }

    public class ResourceEnumerateTrackerCookie
    {
        [JsonProperty("name")]
        public string m_name;

        [JsonProperty("value")]
        public string m_value;

        [JsonProperty("expire")]
        public int m_expire;

        [JsonProperty("path")]
        public string m_path;

        [JsonProperty("domain")]
        public string m_domain;

        [JsonProperty("secure")]
        public bool m_secure;
    }

    public class KillSwitchData
    {
        /// <summary>
        /// Both arrays stay null when their keys are absent, since neither has an initializer.
        /// </summary>
        [JsonProperty("inform")]
        public KillSwitchPromptData[] informative;

        [JsonProperty("restrict")]
        public KillSwitchPromptData[] restrictive;
    }

    public class KillSwitchPromptData
    {
        [JsonProperty("identifier")]
        public string m_identifier;

        [JsonProperty("device")]
        public string m_device;

        /// <summary>
        /// Nullable, so an absent api_vers stays distinct from 0.
        /// </summary>
        [JsonProperty("api_vers")]
        public float? m_apiVersion;

        /// <summary>
        /// Version and OS bounds are kept as raw strings; these types do no comparison.
        /// </summary>
        [JsonProperty("app_vers_min")]
        public string m_appVersionMin;

        [JsonProperty("app_vers_max")]
        public string m_appVersionMax;

        [JsonProperty("repeat_freq")]
        public double m_repeatFrequency;

        [JsonProperty("display_max")]
        public int m_displayMax;

        [JsonProperty("os_min")]
        public string m_osMin;

        [JsonProperty("os_max")]
        public string m_osMax;

        [JsonProperty("image_bg")]
        public string m_imageBG;

        [JsonProperty("title")]
        public string m_title;

        [JsonProperty("message")]
        public string m_message;

        [JsonProperty("action")]
        public string m_action;
    }
}
