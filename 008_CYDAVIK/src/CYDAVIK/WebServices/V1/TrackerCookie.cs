using System.Linq;
using Newtonsoft.Json;
using UnityEngine;

namespace CYDAVIK.WebServices.V1
{
    /// <summary>
    /// Fields default to empty strings, so a cookie that is missing keys deserializes without null
    /// strings.
    /// </summary>
    public class TrackerCookie
    {
        /// <summary>
        /// Cookie name
        /// </summary>
        [JsonProperty("name")]
        public string m_name = string.Empty;

        /// <summary>
        /// Value of the cookie
        /// </summary>
        [JsonProperty("value")]
        public string m_value = string.Empty;

        //The path of the Cookie
        [JsonProperty("path")]
        public string m_path = string.Empty;

        /// <summary>
        /// The domain of the cookie
        /// </summary>
        [JsonProperty("domain")]
        public string m_domain = string.Empty;

        /// <summary>
        /// the expiration len in seconds from right now.
        /// </summary>
        [JsonProperty("expire")]
        public int m_expire;

        //true if secure cookie (cookie with https only information)
        [JsonProperty("secure")]
        public bool m_secure;
    }
}
