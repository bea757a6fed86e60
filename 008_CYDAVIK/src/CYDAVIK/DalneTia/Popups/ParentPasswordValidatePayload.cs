/*
 * Holds the parent password check result, read from the JSON field "valid".
 */
using Newtonsoft.Json;

namespace CYDAVIK.DalneTia.Popups
{
    public class ParentPasswordValidatePayload
    {
        [JsonProperty("valid")]
        public bool m_valid;
    }
}
