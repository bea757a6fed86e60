using CYDAVIK.WebServices.V1;
using Newtonsoft.Json;

namespace CYDAVIK.AppSession.V1
{
    public class MemberGetValidLogin : WebServicesResponse
    {
    } // MemberGetValidLogin

    /// <summary>
    /// The success flag together with the token and content hash.
    /// </summary>
    public class MemberMigrateLogin : WebServicesResponse
    {
        /// <summary>
        /// If the login was valid (true) or invalid (false).
        /// </summary>
        [JsonProperty("success")]
        public bool success;

        /// <summary>
        /// Contains token and content hash.
        /// </summary>
        [JsonProperty("login_info")]
        public LoginInfo m_loginInfo;
    } // MemberMigrateLogin

    public class LoginInfo
    {
        [JsonProperty("token")]
        public string m_token;

        [JsonProperty("content_hash")]
        public string m_contentHash;
    } // LoginInfo
} // CYDAVIK.AppSession.V1
