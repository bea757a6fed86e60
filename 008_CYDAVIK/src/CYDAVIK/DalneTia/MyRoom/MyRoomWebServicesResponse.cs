/*
 * Adds a layout section to the web services response; its MY_ROOM_TICKET_AUDIO JSON entry
 * deserializes into a string-to-string dictionary.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace CYDAVIK.DalneTia.MyRoom
{
    public class CYDAVIKWebServicesResponseWithLayout<T> : CYDAVIK.WebServices.V1.CYDAVIKWebServicesResponse<T>
    {
        [JsonProperty("layout")]
        public Layout m_layout;
    }

    [Serializable]
    public class Layout
    {
        [JsonProperty("MY_ROOM_TICKET_AUDIO")]
        public Dictionary<string, string> m_localizedTicketAudio;
    }
}
