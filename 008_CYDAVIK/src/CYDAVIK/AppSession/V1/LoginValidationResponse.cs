using CYDAVIK.DalneTia.UserData;
using CYDAVIK.WebServices.V1;
using Newtonsoft.Json;

namespace CYDAVIK.AppSession.V1
{
    /// <summary>
    /// Login reply carrying the user data as its payload.
    /// </summary>
    public class LoginValidationResponse : WebServicesResponse
    {
        /// <summary>
        /// If the login was valid (true) or invalid (false).
        /// </summary>
        [JsonProperty("success")]
        public bool success;

        /// <summary>
        /// The user data.
        /// </summary>
        [JsonProperty("payload")]
        public UserDataManager userDataPayload;
    }
}
