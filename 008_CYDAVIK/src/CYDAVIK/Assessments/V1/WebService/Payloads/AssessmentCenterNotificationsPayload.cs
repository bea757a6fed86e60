/*
 * Holds banner notifications, each a title, a body and named, numbered locations, inside
 * AssessmentCenterMessagesPayload, plus a separate request type that lists modal and banner names
 * as string arrays.
 */
using CYDAVIK.WebServices.V1;
using Newtonsoft.Json;
using System;

namespace CYDAVIK.Assessments.V1.WebService.Payloads
{
    public class AssessmentCenterMessagesPayload : Payload
    {
        /// <summary>
        /// Null when the notifications key is missing, and Banner inside it can be null as well.
        /// </summary>
        [JsonProperty("notifications")]
        public AssessmentCenterMessagesPayloadNotifications Notifications;
    }

    [System.Serializable]
    public class AssessmentCenterMessagesPayloadNotifications
    {
        [JsonProperty("banner")]
        public AssessmentCenterBannerPayload[] Banner;
    }

    [System.Serializable]
    public class AssessmentCenterBannerPayload
    {
        [JsonProperty("title")]
        public string Title;
        [JsonProperty("body")]
        public string Body;
        [JsonProperty("locations")]
        public AssessmentCenterMessagePosition[] Locations;
    }

    [System.Serializable]
    public class AssessmentCenterMessagePosition
    {
        [JsonProperty("name")]
        public string Name;
        [JsonProperty("id")]
        public int Id;
    }

    [System.Serializable]
    public class AssessmentCenterSupportedMessageRequest
    {
        [JsonProperty("modal")]
        public string[] Modal;
        [JsonProperty("banner")]
        public string[] Banner;

        /// <summary>
        /// As the only constructor, Newtonsoft calls it when reading JSON, matching modal and
        /// banner by parameter name; written out, the object gives {"modal":[...],"banner":[...]}.
        /// </summary>
        public AssessmentCenterSupportedMessageRequest(string[] modal, string[] banner)
        {
            Modal = modal;
            Banner = banner;
        }
    }
}
