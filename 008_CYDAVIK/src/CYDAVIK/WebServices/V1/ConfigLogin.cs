/*
 * Config section named "Login" that holds a server URL, username, password, user id, platform and
 * two manual-mode flags, read from and written to LitJson data through the ConfigBase overrides.
 * Initialize resets the strings to empty and the user id to -1, but leaves both flags at their
 * field defaults of true. Export writes only the URL. The normal import reads the URL, credentials
 * and flags, while the debug import reads the URL, credentials and user id. No method here reads
 * or writes platform.
 */
using CYDAVIK.Core.V1.Frameworks.MonoMVC.ExternalConfigSystem;
using CYDAVIK.Core.V1.Utils;
using LitJson;

namespace CYDAVIK.WebServices.V1
{
    /// <summary>
    /// This is a ConfigLogin class
    /// </summary>
    public class ConfigLogin  : ConfigBase
    {
        public const string CONFIG_NAME    = "Login";
        public const string CONFIG_URL_DEFAULT = "";

        /// <summary>
        /// JSON keys.
        /// </summary>
        const string JSON_KEY_URL       = "url";
        const string JSON_KEY_USERNAME  = "username";
        const string JSON_KEY_PASSWORD  = "password";
        const string JSON_KEY_USER_ID   = "user_id";
        const string JSON_KEY_MANUAL_LOGIN = "manualLogin";
        const string JSON_KEY_MANUAL_INIT = "manualInit";

        string m_url;
        string m_username;
        string m_password;
        int    m_userId;
        string m_platform;
        bool   m_manuaLogin = true;
        bool   m_manualInit = true;

        public string url
        {
            get { return m_url; }
            set { m_url = value; }
        }

        public string username
        {
            get { return m_username; }
            set { m_username = value; }
        }

        public string password
        {
            get { return m_password; }
            set { m_password = value; }
        }

        public int userId
        {
            get { return m_userId; }
            set { m_userId = value; }
        }

        public bool manualLogin
        {
            get { return m_manuaLogin; }
            set { m_manuaLogin = value; }
        }

        public bool manualInit
        {
            get { return m_manualInit; }
            private set { m_manualInit = value; }
        }

        public string platform
        {
            get { return m_platform; }
            set { m_platform = value; }
        }

       #region IConfig overrides

        public override void Initialize()
        {
            base.Initialize();
            name = CONFIG_NAME;
            m_url = string.Empty;
            m_username = string.Empty;
            m_password = string.Empty;
            // Stays -1 unless JsonImportDebugOnly or the setter replaces it, since JsonImport
            // never reads user_id.
            m_userId = -1;
        }

        public override void JsonExportWork(JsonData aJsonData)
        {
            base.JsonExportWork(aJsonData);
            // Only the URL is exported; username, password, user id and both flags are not
            // written.
            aJsonData[JSON_KEY_URL] = m_url;
        } // JsonExportWork

        public override void JsonImport(JsonData aJsonData)
        {
            base.JsonImport(aJsonData);
            // Each read passes the field's current value as the default, so a missing key keeps
            // what Initialize or an earlier import set.
            m_url = JsonDataUtil.StringGet(aJsonData, JSON_KEY_URL, m_url);
            m_username  = JsonDataUtil.StringGet(aJsonData, JSON_KEY_USERNAME, m_username);
            m_password  = JsonDataUtil.StringGet(aJsonData, JSON_KEY_PASSWORD, m_password);
            // Only the exact lowercase text "true" counts as true. bool.ToString() gives "True",
            // so the default is lowercased before it is compared.
            m_manuaLogin = JsonDataUtil.StringGet(aJsonData, JSON_KEY_MANUAL_LOGIN, m_manuaLogin.ToString().ToLowerInvariant()) == "true" ? true : false;
            // Same rule as the line above: with manualInit true and no manualInit key, the default
            // "true" keeps it true, while a stored value of "True" or "1" turns it false.
            m_manualInit = JsonDataUtil.StringGet(aJsonData, JSON_KEY_MANUAL_INIT, m_manualInit.ToString().ToLowerInvariant()) == "true" ? true : false;
        } // JsonImport

        public override void JsonImportDebugOnly(JsonData aJsonData)
        {
            base.JsonImportDebugOnly(aJsonData);
            m_url = JsonDataUtil.StringGet(aJsonData, JSON_KEY_URL, m_url);
            m_username  = JsonDataUtil.StringGet(aJsonData, JSON_KEY_USERNAME, m_username);
            m_password  = JsonDataUtil.StringGet(aJsonData, JSON_KEY_PASSWORD, m_password);
            // Only this debug import reads user_id; it does not touch the two flags.
            m_userId = JsonDataUtil.IntGet(aJsonData, JSON_KEY_USER_ID, m_userId);
        } // JsonImportDebugOnly

        #endregion

    } // ConfigLogin class
} // CYDAVIK.WebServices.V1
