// CYDAVIK
using CYDAVIK.Core.V1.AppData;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.AppSession.V1;
using CYDAVIK.ResourceEnumerate;
using CYDAVIK.UI.V1;

using BestHTTP;

using Newtonsoft.Json;
using UnityEngine;

using CYDAVIK.Core.Utils.V2;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace CYDAVIK.WebServices.V1
{
    /// <summary>
    /// MonoBehaviour that turns a mobile config into per-key resource enumerate responses, then
    /// uses the stored responses to build, authenticate and send API calls and to fetch web assets
    /// by coroutine. Control runs Initialize, LoadMobileConfig, OnLoadMobileConfig,
    /// ResourceEnumerate("default"), ResourceEnumerateInternal, OnResourceEnumerateCallBack and
    /// DeserializeResourceEnumerate, after which queued callbacks run and the ApiRequest methods
    /// can resolve URLs. Until the response for a key is stored, every request against that key
    /// fails early.
    /// </summary>
    public class ServicesWrapperBase : MonoBehaviour
    {
        /*
         *****************************************
         * CONSTANTS
         *****************************************
        */
        // Request String Constants
        private const string PLATFORM = "platform";
        /// <summary>
        /// Together with PLATFORM, AddPlatformDetails adds this to every API request's params,
        /// where it carries Application.version.
        /// </summary>
        private const string PLATFORM_VERSION = "platform_version";

        // Header Constants
        private const string COOKIE = "Cookie";

        // Config URL
        protected const string MOBILE_CONFIG_PATH = "mobile_config_url";
        /// <summary>
        /// Key for the primary resource enumerate response. It is the storage key, the value of the
        /// resource-key header, and the key used by every overload that omits an API key. Only
        /// failures for this key go to OnLoadDefaultResourceEnumerateFailed.
        /// </summary>
        protected const string DEFAULT_API_KEY = "default";

        // API URLs
        protected const string RESOURCE_ENUMERATE = "Resource/Enumerate/init";

        // Analytics
        public static string USER_START_ACTIVITY = "user_start_activity";

        /*
         *****************************************
         * MEMBERS
         *****************************************
        */
        public ResourceEnumerateResponse<ResourceEnumerateDataPayload> resourcePayload {
            // Returns null when the default response has not arrived, because TryGetValue leaves
            // the out value at its default on a miss. The mime-type upload checks for that.
            get
            {
                ResourceEnumerateResponse<ResourceEnumerateDataPayload> payload = null;
                _resourceEnumerateResponses.TryGetValue(DEFAULT_API_KEY, out payload);
                return payload;
            }
        }

        /// <summary>
        /// Stays false until the first token-bearing request sends the plain pid or RestorePidValue
        /// runs. After that, requests carry a pidv hash instead, unless AppSessionManager asks for
        /// pid again.
        /// </summary>
        private bool m_wasPidSet;

        // Header Key Values
        private readonly string USER_AGENT_KEY = "User-Agent";
        /// <summary>
        /// Param keys added by AddAuthToRequest; a single request gets either pid or pidv, never
        /// both.
        /// </summary>
        private readonly string PID_KEY = "pid";
        private readonly string PIDV_KEY = "pidv";
        private readonly string TOKEN_KEY = "token";
        /// <summary>
        /// Sent as the pid value, and also appended to the endpoint key before hashing for pidv.
        /// </summary>
        private readonly string PID_KEY_VALUE = "purebred";

        /// <summary>
        /// Created in Awake. AddAuthToRequest hashes with it for pidv, so it must exist before the
        /// first request that takes that path.
        /// </summary>
        private SHA512 m_sha512;
        /// <summary>
        /// Domain key looked up in m_apiDomains to build every API request URL. It is the same
        /// string that m_domainKeyMap holds for DomainKey.ApiRootUrl.
        /// </summary>
        protected static readonly string API_ROOT_URL = "api_root_url";

        // Headers for all Requests
        Dictionary<string, string> m_headers;

        // Mobile Config Payload
        protected MobileConfigPayload _mobileConfigPayload;

        /// <summary>
        /// Callbacks waiting on each resource key. QueueResourceEnumerateCallback fills it, and a
        /// key's list is emptied once that key's response is stored; Initialize clears all lists.
        /// </summary>
        protected Dictionary<string, List<Action>> _resourceEnumerateCallbacks = new Dictionary<string, List<Action>>();
        /// <summary>
        /// Parsed responses per resource key. A key's presence here is what ResourceEnumerate
        /// treats as already loaded, and what the ApiRequest and GetDomainWithKey methods require
        /// before doing anything.
        /// </summary>
        protected Dictionary<string, ResourceEnumerateResponse<ResourceEnumerateDataPayload>> _resourceEnumerateResponses = new Dictionary<string, ResourceEnumerateResponse<ResourceEnumerateDataPayload>>();

        /// <summary>
        /// Only DeserializeResourceEnumerate sets this, so it reflects the latest response that had
        /// a payload, whatever its key.
        /// </summary>
        private bool m_isLibraryAccount;

        // Domain Keys
        public enum DomainKey
        {
            /// <summary>
            /// Each member maps through m_domainKeyMap to a string key that GetDomainWithKey reads
            /// from the default response's m_apiDomains.
            /// </summary>
            SiteRootUrl,
            CdnRootUrl,
            RealCdnRootUrl,
            CdnContentRootUrl,
            UserartRootUrl,
            ApiRootUrl,
            MemberRootUrl
        }

        // Domain Keys Map
        private readonly Dictionary<DomainKey, string> m_domainKeyMap = new Dictionary<DomainKey, string>
        {
            { DomainKey.SiteRootUrl, "site_root_url" },
            { DomainKey.CdnRootUrl, "cdn_root_url" },
            { DomainKey.RealCdnRootUrl, "real_cdn_root_url" },
            { DomainKey.CdnContentRootUrl, "cdn_content_root_url" },
            { DomainKey.UserartRootUrl, "userart_root_url" },
            { DomainKey.ApiRootUrl, "api_root_url" },
            { DomainKey.MemberRootUrl, "member_root_url" }
        };

        /*
         *****************************************
         * METHODS
         *****************************************
        */
        public bool IsLibraryAccount()
        {
            // False until a response with a payload has been deserialized, and false again
            // whenever the latest payload lacks a token or the hash comes out empty.
            return m_isLibraryAccount;
        }

        virtual public void Awake()
        {
            // The SHA512 instance must exist before any API request, since AddAuthToRequest uses
            // it for pidv.
            m_sha512 = SHA512.Create();
            // A server change reruns Initialize through HandleSC, which discards stored responses
            // and reloads the config. OnDestroy removes this listener so a destroyed wrapper is no
            // longer called.
            Transmitter.instance.AddListener<ChangeServerSC>(HandleSC);
        }

        void OnDestroy()
        {
            Transmitter.instance.RemoveListener<ChangeServerSC>(HandleSC);
        }

        virtual public void Initialize()
        {
            // Clear In-Memory Payloads
            _resourceEnumerateResponses.Clear();
            // Pending callbacks are dropped without being invoked, so anything waiting on the old
            // server's responses never hears back.
            _resourceEnumerateCallbacks.Clear();

            // Reload Mobile Config
            LoadMobileConfig();
        }

        /// <summary>
        /// Posts the resource enumerate straight to the given URI under the default key, skipping
        /// the mobile config. The reply goes through the same OnResourceEnumerateCallBack as the
        /// normal path.
        /// </summary>
        virtual protected void Initialize(Uri ResourceEnumeratePath)
        {
            // Clear In-Memory Payloads
            _resourceEnumerateResponses.Clear();
            _resourceEnumerateCallbacks.Clear();
            string platform = AppData.Platform;

            HTTPRequest request = new HTTPRequest(ResourceEnumeratePath, HTTPMethods.Post, OnResourceEnumerateCallBack);
            request.IsCookiesEnabled = false;
            // The callback reads this header back from the original request to learn which key the
            // reply belongs to.
            request.SetHeader("resource-key", DEFAULT_API_KEY);
            // The arguments field is a one-element JSON array string: a platform of "ios" gives
            // ["ios"].
            request.AddField("arguments", "[\"" + platform + "\"]");
            request.AddField(PLATFORM, platform);

            request.Send();
        }

        virtual protected void LoadMobileConfig()
        {
            // The config URL comes from AppData.MobileConfigPath. The GET sets no custom headers,
            // and OnLoadMobileConfig handles the reply.
            HTTPRequest request = new HTTPRequest(new Uri(AppData.MobileConfigPath), HTTPMethods.Get, OnLoadMobileConfig);
            request.Send();
        }

        virtual protected void OnLoadMobileConfig(HTTPRequest originalRequest, HTTPResponse response)
        {
            // Success needs both a finished request state and a success status; every other
            // outcome ends in OnLoadMobileConfigFailed.
            if(originalRequest.State == HTTPRequestStates.Finished && response.IsSuccess)
            {
                _mobileConfigPayload = JsonConvert.DeserializeObject<MobileConfigPayload>(response.DataAsText);
                if(_mobileConfigPayload != null)
                {
                    // The default resource enumerate starts only after the config parses, because
                    // ResourceEnumerate reads its endpoint from _mobileConfigPayload.
                    ResourceEnumerate(DEFAULT_API_KEY);
                }
                else
                {
                    UnityEngine.Debug.LogErrorFormat("WebServicesWrapper: Could not parse the mobile config! {0}", response.DataAsText);
                    OnLoadMobileConfigFailed();
                }
            }
            else
            {
                // A null response is logged as a time-out; otherwise the status code and body are
                // logged.
                if(response != null)
                    UnityEngine.Debug.LogErrorFormat("WebServicesWrapper: MobileConfig request did not complete! {0} {1}", response.StatusCode, response.DataAsText);
                else
                    UnityEngine.Debug.LogErrorFormat("WebServicesWrapper: MobileConfig request timed out!");
                OnLoadMobileConfigFailed();
            }
        }

        virtual protected void OnLoadMobileConfigFailed()
        {
            // A missing config is treated like an offline start. HandleOffline is empty here, so
            // nothing further happens unless it is overridden.
            HandleOffline();
        }

        /// <summary>
        /// Builds ServerURI + "/" + the endpoint's Target, so a Target of "v2/" gives ServerURI
        /// followed by "/v2/". Returns an empty string when the config has not loaded or has no
        /// entry for the key.
        /// </summary>
        public string GetAbsoluteApiPath(string resourceKey)
        {
            // Mobile Config
            if(_mobileConfigPayload != null)
            {
                MobileConfigApiEndpointPayload endpointPayload = _mobileConfigPayload.GetApiEndpointPayload(resourceKey);
                if(endpointPayload != null)
                {
                    return AppData.ServerURI + "/" + endpointPayload.Target;
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Queues the callback first. If the key's response is already stored, every queued
        /// callback runs at once; otherwise a request starts. A second call while a request is in
        /// flight queues its callback and sends another request.
        /// </summary>
        public void ResourceEnumerate(string resourceKey, Action callback = null)
        {
            // Queue Callback
            if(callback != null)
                QueueResourceEnumerateCallback(resourceKey, callback);

            // Check if already loaded
            if(_resourceEnumerateResponses.ContainsKey(resourceKey))
            {
                // This flush also runs callbacks queued by earlier callers, not just this one.
                InvokeResourceEnumerateCallbacks(resourceKey);
                return;
            }

            // Mobile Config
            MobileConfigApiEndpointPayload endpointPayload = _mobileConfigPayload.GetApiEndpointPayload(resourceKey);
            // The request and its header use the Key stored in the config entry, so the response
            // is saved under that key. The URL is the absolute API path with
            // "Resource/Enumerate/init" appended directly.
            if(endpointPayload != null)
            {
                // Perform request
                ResourceEnumerateInternal(endpointPayload.Key, GetAbsoluteApiPath(endpointPayload.Key) + RESOURCE_ENUMERATE);
            }
            else
            {
                // When the key is missing, the callback stays queued until Initialize clears it or
                // a later response for the key arrives.
                UnityEngine.Debug.LogErrorFormat("WebServicesWrapper: Could not load {0} resource enumerate. Key does not exist in MobileConfig!", resourceKey);
            }
        }

        private void QueueResourceEnumerateCallback(string resourceKey, Action callback)
        {
            // The list is created on a key's first use. The same delegate queued twice is kept
            // twice and runs twice.
            if(!_resourceEnumerateCallbacks.ContainsKey(resourceKey))
                _resourceEnumerateCallbacks.Add(resourceKey, new List<Action>());
            _resourceEnumerateCallbacks[resourceKey].Add(callback);
        }

        protected void InvokeResourceEnumerateCallbacks(string resourceKey)
        {
            if(_resourceEnumerateCallbacks.ContainsKey(resourceKey))
            {
                // Runs from last to first, so callbacks fire in reverse order of queuing: with A
                // then B queued, B runs before A.
                for(int i = _resourceEnumerateCallbacks[resourceKey].Count - 1; i >= 0; i--)
                {
                    if(_resourceEnumerateCallbacks[resourceKey][i] != null)
                        _resourceEnumerateCallbacks[resourceKey][i]();
                }
                // The list and its entry are removed after the loop, so each queued callback runs
                // at most once per flush.
                _resourceEnumerateCallbacks[resourceKey].Clear();
                _resourceEnumerateCallbacks.Remove(resourceKey);
            }
        }

        private void ResourceEnumerateInternal(string resourceKey, string absolutePath)
        {
            // Cookies are disabled for this POST. The resource-key header set below is how
            // OnResourceEnumerateCallBack maps the reply back to its key.
            HTTPRequest request = new HTTPRequest(new Uri(absolutePath), HTTPMethods.Post, OnResourceEnumerateCallBack);
            request.IsCookiesEnabled = false;
            request.SetHeader("resource-key", resourceKey);
            request.AddField("arguments", "[\"" + AppData.Platform + "\"]");
            request.AddField(PLATFORM, AppData.Platform);

            request.Send();
        }

        virtual protected void OnResourceEnumerateCallBack(HTTPRequest originalRequest, HTTPResponse response)
        {
            // Recovers the key this reply belongs to from the header set when the request was
            // built.
            string resourceKey = originalRequest.GetFirstHeaderValue("resource-key");
            // The response is checked for null before its status is read. A time-out or an error
            // status takes the failure path.
            if(response != null && originalRequest.State == HTTPRequestStates.Finished && response.IsSuccess)
            {
                DeserializeResourceEnumerate(resourceKey, response.DataAsText);
            }
            else
            {
                // Only a failed default key triggers offline handling. Other keys just log, and
                // their callbacks stay queued.
                if(resourceKey == DEFAULT_API_KEY)
                    OnLoadDefaultResourceEnumerateFailed();
                else
                    Debug.Log("Resource enumerate call response was FALSE");
            }
        }

        /// <summary>
        /// Parses the body. When a payload exists, it stores the response, updates the
        /// library-account flag and saved session, sets the track cookie, flushes callbacks,
        /// broadcasts ResourceEnumerateSC and, for the default key, calls the success hook. That
        /// order lets callbacks and listeners make API calls that find the response and carry the
        /// cookie.
        /// </summary>
        virtual protected void DeserializeResourceEnumerate(string resourceKey, string resourceEnumerate)
        {
            ResourceEnumerateResponse<ResourceEnumerateDataPayload> resourceResponse = JsonConvert.DeserializeObject<ResourceEnumerateResponse<ResourceEnumerateDataPayload>>(resourceEnumerate);
            if(resourceResponse != null)
            {
                if(resourceResponse.m_payload != null)
                {
                    // Save the response under the resource key
                    _resourceEnumerateResponses[resourceKey] = resourceResponse;

                    // The library-account logic runs only when the payload includes a token; a
                    // missing or empty token sets the flag false.
                    if(!string.IsNullOrEmpty(resourceResponse.m_payload.m_token))
                    {
                        string deviceName = SystemInfo.deviceName;
                        // Combines the payload's content hash with this device's name through
                        // AppSessionManager. The result is what gets saved as the content hash,
                        // and it must be non-empty for the account to count as a library account.
                        string myHash = AppSessionManager.instance.GenerateHash(resourceResponse.m_payload.m_contentHash, deviceName);
                        Debug.LogError(AppSessionManager.instance.GenerateHash(null, deviceName));
                        
                        // Token and hash are saved only when no complete pair is stored yet, so a
                        // later response never overwrites an earlier saved session. The plugin's
                        // auth token is set only in that same case.
                        if(!HasSessionDataInPlayerPrefs())
                        {
                            PlayerPrefs.SetString("token_player_pref", resourceResponse.m_payload.m_token);
                            PlayerPrefs.SetString("content_hash_player_pref", myHash);
                            PlayerPrefs.Save();
                            MobilePluginControl.instance.SetXauthToken(resourceResponse.m_payload.m_token);
                        }

                        // The token is known to be non-empty here, so the flag depends on myHash
                        // alone: an empty hash makes it false.
                        if(!string.IsNullOrEmpty(resourceResponse.m_payload.m_token) && !string.IsNullOrEmpty(myHash))
                        {
                            m_isLibraryAccount = true;
                        }
                        else
                        {
                            m_isLibraryAccount = false;
                        }
                    }
                    else
                    {
                        m_isLibraryAccount = false;
                    }

                    // Set the track cookie
                    SetTrackCookie(resourceResponse.m_payload);

                    // Invoke any queued callbacks
                    InvokeResourceEnumerateCallbacks(resourceKey);

                    // Alert anyone who is listening that we got the resource enumerate.
                    Transmitter.instance.Send<ResourceEnumerateSC>(new ResourceEnumerateSC(resourceResponse.m_payload, resourceResponse.m_layout));

                    // Make sure we got default
                    if(resourceKey == DEFAULT_API_KEY)
                        OnLoadDefaultResourceEnumerateSuccess(resourceResponse);
                }
                else
                {
                    // A response without a payload is not stored, so ResourceEnumerate will
                    // request that key again on its next call.
                    if(resourceKey == DEFAULT_API_KEY)
                        OnLoadDefaultResourceEnumerateFailed();
                    else
                        Debug.Log("Couldn't find resource enumerate payload");
                }
            }
            else
            {
                if(resourceKey == DEFAULT_API_KEY)
                    OnLoadDefaultResourceEnumerateFailed();
                else
                    Debug.LogError("WebServicesWrapper: Could not load Resource/Enumerate for key => " + resourceKey);
            }
        }

        /// <summary>
        /// Empty hook, called after a default-key response is stored and its callbacks have run.
        /// </summary>
        virtual protected void OnLoadDefaultResourceEnumerateSuccess(ResourceEnumerateResponse<ResourceEnumerateDataPayload> resourceResponse)
        {
        }

        /// <summary>
        /// Both a config failure and a default enumerate failure end in HandleOffline.
        /// </summary>
        virtual protected void OnLoadDefaultResourceEnumerateFailed()
        {
            UnityEngine.Debug.LogError("Resource enumerate failed: Moving user to offline content.");
            HandleOffline();
        }

        /// <summary>
        /// Unity's PlayerPrefs.GetString returns an empty string for a missing key, so this is true
        /// only when both the content hash and the token were saved non-empty.
        /// </summary>
        public bool HasSessionDataInPlayerPrefs()
        {
            string playerPrefsContentHash = PlayerPrefs.GetString("content_hash_player_pref");
            string playerPrefsToken = PlayerPrefs.GetString("token_player_pref");
            if(string.IsNullOrEmpty(playerPrefsContentHash) || string.IsNullOrEmpty(playerPrefsToken))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Empty here; the offline and failed-request paths do nothing further unless a derived
        /// class overrides these.
        /// </summary>
        virtual protected void HandleOffline()
        {
        }

        virtual protected void HandleFailedRequest()
        {
        }

        /// <summary>
        /// Ignores the command's contents: any server change triggers a full Initialize.
        /// </summary>
        public void HandleSC(ChangeServerSC command)
        {
            Initialize();
        }

        /// <summary>
        /// Marks pid as already sent without sending it, so the following token-bearing requests
        /// use pidv.
        /// </summary>
        public void RestorePidValue()
        {
            DoPidSent();
        }

        void DoPidSent()
        {
            m_wasPidSet = true;
            // Updates both the local flag and AppSessionManager's record.
            AppSessionManager.instance.SetPidWasSent();
        }

        /// <summary>
        /// Adds the session token when one exists and the params lack it. Then it adds pid on the
        /// first token-bearing request, or whenever the session asks for it, and a pidv hash
        /// otherwise. Requests without a token get neither.
        /// </summary>
        private void AddAuthToRequest(string endPoint, Dictionary<string, string> jsonParams)
        {
            if(AppSessionManager.instance != null)
            {
                string myToken = AppSessionManager.instance.GetToken();
                if(!string.IsNullOrEmpty(myToken))
                {
                    // A token supplied by the caller is kept as is.
                    if(!jsonParams.ContainsKey(TOKEN_KEY))
                        jsonParams.Add(TOKEN_KEY, AppSessionManager.instance.GetToken());
                }
            }

            // Add in pid or pidv
            if(jsonParams.ContainsKey(TOKEN_KEY))
            {
                // Either the first token-bearing request since startup or an explicit request from
                // the session sends the plain pid, which is then recorded as sent.
                if(!m_wasPidSet || AppSessionManager.instance.shouldSendPid)
                {
                    jsonParams.Add(PID_KEY, PID_KEY_VALUE);
                    DoPidSent();
                }
                else
                {
                    // pidv is the lowercase hex of SHA-512 over the UTF-8 bytes of endpoint key +
                    // pid value. BitConverter gives "AB-01-…", and removing dashes and lowering
                    // yields 128 characters such as "ab01…".
                    string concatString = endPoint + PID_KEY_VALUE;
                    byte[] bytesToHash = Encoding.UTF8.GetBytes(concatString);
                    byte[] hashedText = m_sha512.ComputeHash(bytesToHash);
                    string convertedHash = BitConverter.ToString(hashedText);
                    jsonParams.Add(PIDV_KEY, convertedHash.Replace("-", string.Empty).ToLower());
                }
            }
        }

        private void AddPlatformDetails(Dictionary<string, string> jsonParams)
        {
            // Check if json params included
            if(jsonParams == null)
                return;

            // The indexer assignment overwrites any platform or platform_version the caller
            // supplied.
            jsonParams[PLATFORM] = AppData.Platform;
            jsonParams[PLATFORM_VERSION] = Application.version;
        }

        public void ApiRequestWithEndpoint<T>(string endPoint, Dictionary<string, string> jsonParams, Action<T> onComplete, Action onFailure = null, Action onTimeout = null, int attempts = 2) where T : WebServicesResponse
        {
            // Default-key overload that forwards every argument to the keyed version.
            ApiRequestWithEndpoint<T>(DEFAULT_API_KEY, endPoint, jsonParams, onComplete, onFailure, onTimeout, attempts);
        }

        /// <summary>
        /// Validates in order: a stored response for the key, non-null domain and endpoint maps,
        /// then the api_root_url domain and the endpoint key. Each failure logs and calls onFailure
        /// once, without HandleFailedRequest, then returns.
        /// </summary>
        public void ApiRequestWithEndpoint<T>(string apiEndPoint, string endPoint, Dictionary<string, string> jsonParams, Action<T> onComplete, Action onFailure = null, Action onTimeout = null, int attempts = 2) where T : WebServicesResponse
        {
            // Check if we have a resource enumerate payload
            if(!_resourceEnumerateResponses.ContainsKey(apiEndPoint))
            {
                LogApiRequestFailure(onFailure, "Resource enumerate payload not found. Cannot make an API call.");
                return;
            }

            // Check if the payload is missing any API information
            var payload = _resourceEnumerateResponses[apiEndPoint];
            if(payload.m_payload.m_apiDomains == null || payload.m_payload.m_apiEndpoints == null)
            {
                LogApiRequestFailure(onFailure, "API domains or API endpoints is missing.");
                return;
            }

            // Check if the API target key and endpoint target exist in the payload
            if(!payload.m_payload.m_apiDomains.ContainsKey(API_ROOT_URL) || !payload.m_payload.m_apiEndpoints.ContainsKey(endPoint))
            {
                LogApiRequestFailure(onFailure, "API root url (" + API_ROOT_URL + ") or endpoint (" + endPoint + ") is missing.");
                return;
            }

            // Create params if none were given
            if(jsonParams == null)
            {
                // Null params are replaced so that auth and platform fields can still be added.
                jsonParams = new Dictionary<string, string>();
            }

            // Add token, if exist, and pid or pidv
            AddAuthToRequest(endPoint, jsonParams);
            AddPlatformDetails(jsonParams);

            // The domain and the endpoint path are joined with no separator: domain "A/" and path
            // "b/c" give "A/b/c".
            string url = payload.m_payload.m_apiDomains[API_ROOT_URL] + payload.m_payload.m_apiEndpoints[endPoint];
            // Appended only after validation, so HandleFailedRequest runs after the caller's
            // onFailure for send failures but not for the early checks above. With a null
            // onFailure, the combined delegate is just HandleFailedRequest.
            onFailure += HandleFailedRequest;
            // Once m_headers exists, the request holds that same dictionary. Headers changed later
            // by SetUserAgent or SetTrackCookie therefore apply to retries not yet sent.
            var request = new ApiSendRequest<T>(url, jsonParams, onComplete, onFailure, onTimeout, attempts, m_headers);

            request.doAttempt();
        }

        private void LogApiRequestFailure(Action onFailure, string reason)
        {
            // Adds the "WebServicesWrapper: " prefix, then calls onFailure if one was given.
            UnityEngine.Debug.LogError("WebServicesWrapper: " + reason);

            if(onFailure != null)
            {
                onFailure();
            }
        }

        /// <summary>
        /// Because of the Conditional attribute, calls to this method are removed at compile time
        /// unless DEBUG is defined; the body is empty either way.
        /// </summary>
        [System.Diagnostics.Conditional("DEBUG")]
        private void CheckForUserStartActivity(string endPoint, Dictionary<string, string> jsonParams)
        {
        }

        public void ApiRequestWithEndpointAndBinaryData<T>(string endPoint, string fieldNameBinaryData, string fileNameBinaryData, byte[] contentBinaryData, Dictionary<string, string> jsonParams, Action<T> onComplete, 
            Action onFailure = null, Action onTimeout = null, int attempts = 2) where T : WebServicesResponse
        {
            // Default-key overload of the multipart upload.
            ApiRequestWithEndpointAndBinaryData(DEFAULT_API_KEY, endPoint, fieldNameBinaryData, fileNameBinaryData, contentBinaryData, jsonParams, onComplete, onFailure, onTimeout, attempts);
        }

        /// <summary>
        /// Same checks and URL build as ApiRequestWithEndpoint, but nested. A null stored response
        /// or missing domain and endpoint maps only log, without calling onFailure; a missing
        /// domain or endpoint key does call it.
        /// </summary>
        public void ApiRequestWithEndpointAndBinaryData<T>(string apiEndpoint, string endpointKey, string fieldNameBinaryData, string fileNameBinaryData, byte[] contentBinaryData, Dictionary<string, string> jsonParams, Action<T> onComplete, 
            Action onFailure = null, Action onTimeout = null, int attempts = 2) where T : WebServicesResponse
        {
            // Check if we have a resource enumerate payload
            if(!_resourceEnumerateResponses.ContainsKey(apiEndpoint))
            {
                LogApiRequestFailure(onFailure, "Resource enumerate payload not found. Cannot make an API call.");
                return;
            }

            var payload = _resourceEnumerateResponses[apiEndpoint];

            // Only process non null payloads
            if(payload != null)
            {
                // Check for nulls
                if(payload.m_payload.m_apiDomains != null && payload.m_payload.m_apiEndpoints != null)
                {
                    if(payload.m_payload.m_apiDomains.ContainsKey(API_ROOT_URL) && payload.m_payload.m_apiEndpoints.ContainsKey(endpointKey))
                    {
                        if(jsonParams == null)
                        {
                            jsonParams = new Dictionary<string, string>();
                        }
                        // Add token, if exist, and pid or pidv
                        AddAuthToRequest(endpointKey, jsonParams);
                        AddPlatformDetails(jsonParams);

                        string url = payload.m_payload.m_apiDomains[API_ROOT_URL] + payload.m_payload.m_apiEndpoints[endpointKey];
                        onFailure += HandleFailedRequest;
                        // Sent through ApiSendRequestWithBinaryData, whose attempts set headers
                        // but skip DisableAutoCookies.
                        var request = new ApiSendRequestWithBinaryData<T>(url, fieldNameBinaryData, fileNameBinaryData, contentBinaryData, jsonParams, onComplete, onFailure, onTimeout, attempts, m_headers);
                        request.doAttempt();
                    }
                    else
                    {
                        LogApiRequestFailure(onFailure, "Could not find endpoint on dictionary");
                    }
                }
                else
                {
                    UnityEngine.Debug.LogFormat("Resource Enumerate Payload it's not populated");
                }
            }
            else
            {
                UnityEngine.Debug.LogFormat("Can't make an API request without a Resource Enumerate Payload");
            }
        }

        /// <summary>
        /// Reads only the default-key response through resourcePayload. A missing response or
        /// payload calls onFailure, while missing maps only log.
        /// </summary>
        public void ApiRequestWithEndpointAndBinaryDataAndMimeType<T>(string endPoint, string fieldNameBinaryData, string fileNameBinaryData, byte[] contentBinaryData, Dictionary<string, string> jsonParams, string mimeType, Action<T> onComplete, 
            Action onFailure = null, Action onTimeout = null, int attempts = 2) where T : WebServicesResponse
        {
            // Only process non null payloads
            if(resourcePayload != null && resourcePayload.m_payload != null)
            {
                // Check for nulls
                if(resourcePayload.m_payload.m_apiDomains != null && resourcePayload.m_payload.m_apiEndpoints != null)
                {
                    if(resourcePayload.m_payload.m_apiDomains.ContainsKey(API_ROOT_URL) && resourcePayload.m_payload.m_apiEndpoints.ContainsKey(endPoint))
                    {
                        if(jsonParams == null)
                        {
                            jsonParams = new Dictionary<string, string>();
                        }
                        // Add token, if exist, and pid or pidv
                        AddAuthToRequest(endPoint, jsonParams);
                        AddPlatformDetails(jsonParams);

                        string url = resourcePayload.m_payload.m_apiDomains[API_ROOT_URL] + resourcePayload.m_payload.m_apiEndpoints[endPoint];
                        onFailure += HandleFailedRequest;
                        // mimeType travels with the binary data. Retries and failure handling
                        // mirror the other upload.
                        var request = new ApiSendRequestWithBinaryDataAndMimeType<T>(url, fieldNameBinaryData, fileNameBinaryData, contentBinaryData, jsonParams, mimeType, onComplete, onFailure, onTimeout, attempts, m_headers);
                        request.doAttempt();
                    }
                    else
                    {
                        LogApiRequestFailure(onFailure, "Could not find endpoint on dictionary");
                    }
                }
                else
                {
                    UnityEngine.Debug.LogFormat("Resource Enumerate Payload it's not populated");
                }
            }
            else
            {
                LogApiRequestFailure(onFailure, "Can't make an API request without a Resource Enumerate Payload");
            }
        }

        public string GetDomainWithKey(string key)
        {
            // Looks up a domain in the default response.
            return GetDomainWithKey(DEFAULT_API_KEY, key);
        }

        /// <summary>
        /// Returns m_apiDomains[endpointKey] from the stored response for apiEndpoint, so
        /// endpointKey is looked up in the domains map, not the endpoints map. Both maps must be
        /// non-null even though only domains is read, and every miss returns an empty string.
        /// </summary>
        public string GetDomainWithKey(string apiEndpoint, string endpointKey)
        {
            // Check if we have a resource enumerate payload
            if(!_resourceEnumerateResponses.ContainsKey(apiEndpoint))
            {
                UnityEngine.Debug.LogErrorFormat("Resource enumerate payload not found. Cannot make an API call: {0}, {1}", apiEndpoint, endpointKey);
                return string.Empty;
            }

            var payload = _resourceEnumerateResponses[apiEndpoint];
            if(payload != null)
            {
                if(payload.m_payload.m_apiDomains != null && payload.m_payload.m_apiEndpoints != null)
                {
                    if(payload.m_payload.m_apiDomains.ContainsKey(endpointKey))
                    {
                        return payload.m_payload.m_apiDomains[endpointKey];
                    }
                    else
                    {
                        UnityEngine.Debug.LogFormat("Could not find endpoint on dictionary");
                        return string.Empty;
                    }
                }
                else
                {
                    UnityEngine.Debug.LogFormat("Resource Enumerate Payload it's not populated");
                    return string.Empty;
                }
            }
            else
            {
                UnityEngine.Debug.LogFormat("Can't make an API request without a Resource Enumerate Payload");
                return string.Empty;
            }
        }

        public string GetDomainWithKey(DomainKey key)
        {
            // Translates the enum through m_domainKeyMap, then reads the result from the default
            // response: DomainKey.RealCdnRootUrl looks up "real_cdn_root_url".
            if(m_domainKeyMap.ContainsKey(key))
                return GetDomainWithKey(m_domainKeyMap[key]);
            
            Debug.LogError("No key exists for: " + key.ToString());
            return string.Empty;
        }

        public void SetUserAgent(string userAgent)
        {
            // Creates the shared header map on first use. The value then goes with every API
            // request built from this wrapper afterwards.
            if(m_headers == null)
                m_headers = new Dictionary<string, string>();

            m_headers[USER_AGENT_KEY] = userAgent;
        }

        protected void SetTrackCookie(ResourceEnumerateDataPayload payload)
        {
            // Called for every stored response, so the cookie reflects the latest response of any
            // key.
            if(payload == null)
            {
                Debug.LogWarning("WebServiceWrapper: SetTrackCookie: Resource Enumerate payloud was null, so not setting track cookie.");
                return;
            }
            
            // The Cookie header becomes "track=" plus the tracker cookie value, replacing any
            // earlier one.
            if(m_headers == null)
                m_headers = new Dictionary<string, string>();

            // Set the "Cookie"
            m_headers[COOKIE] = "track=" + payload.m_trackerCookie.m_value;
        }

        /*
         *****************************************
         *  Media Fetching
         *****************************************
        */
        private void InvokeCallback<T>(bool success, T result, LoadWebAssetRequest<T> request) where T : UnityEngine.Object
        {
            try
            {
                // DynamicInvoke passes (success, result, request). Exceptions thrown by the
                // callback, or from an argument mismatch, are caught and logged as a warning so
                // the coroutine still ends normally.
                request.m_callback.DynamicInvoke(success, result, request);
            }
            catch (Exception e)
            {
                string errorMessage = string.Format("request{0} : We have error when we downloading {1} url: {2}. Error message: {3}", this.GetType().Name,
                    typeof(T), request.m_url, e.Message);
                Debug.LogWarning(errorMessage);
            }
        }

        // Formats a URL based on if it's from the CDN or if it's a new URL
        private string FormatURL(string url)
        {
            // Don't do anything if we were given a full URL or Local Path
            if(url.StartsWith("http:") || url.StartsWith("https:") || url.StartsWith("file:"))
                return url;

            // New full URL
            if(WebServicesWrapper.instance == null || string.IsNullOrEmpty(WebServicesWrapper.instance.GetDomainWithKey(WebServicesWrapper.DomainKey.RealCdnRootUrl)))
            {
                // With no CDN domain available, the relative path is appended to AppData.ServerURI
                // with no separator added: "/img/a.png" becomes ServerURI + "/img/a.png". Both
                // lookups go through WebServicesWrapper.instance rather than this object.
                return AppData.ServerURI + url;
            }
            else
            {
                return WebServicesWrapper.instance.GetDomainWithKey(WebServicesWrapper.DomainKey.RealCdnRootUrl) + url;
            }
        }

        /// <summary>
        /// GetAsset has already made request.m_url absolute. The download runs with WWW, then
        /// builds an asset matching T, and every outcome ends in exactly one InvokeCallback.
        /// </summary>
        private IEnumerator FetchAsset<T>(LoadWebAssetRequest<T> request) where T : UnityEngine.Object
        {
            using(var www = new WWW(request.m_url))
            {
                // Fetch asset from url
                yield return www;

                // Inspect request for errors
                UnityEngine.Object asset = null;
                // Stays true only when WWW reports no error and T is one of the handled types. On
                // failure the callback receives a null result.
                bool success = true;
                if(!string.IsNullOrEmpty(www.error))
                {
                    success = false;
                }
                else
                {
                    Type type = typeof(T);
                    // Types are matched exactly, so a subclass of a listed type falls through to
                    // the unsupported branch.
                    if(type == typeof(AudioClip))
                    {
                        // AudioClip
                        asset = www.GetAudioClip();
                    }
                    else if(type == typeof(Texture2D))
                    {
                        // Texture2D
                        asset = www.CreateTexture(true, TextureFormat.ARGB32, false);
                    }
                    else if(type == typeof(Sprite))
                    {
                        // Sprite
                        asset = www.CreateSprite(true, request.m_pivot);
                    }
                    else if(type == typeof(RuntimeTextAsset))
                    {
                        // TextAsset
                        asset = new RuntimeTextAsset(www.text);
                    }
                    else if(type == typeof(RuntimeBytesAsset))
                    {
                        // RuntimeBytesAsset
                        asset = new RuntimeBytesAsset(www.bytes);
                    }
                    else if(type == typeof(Texture2DReadable))
                    {
                        // Texture2DReadable
                        asset = new Texture2DReadable(www);
                    }
                    else if(type == typeof(SpriteReadable))
                    {
                        // SpriteReadable
                        asset = new SpriteReadable(www, request.m_pivot);
                    }
                    else
                    {
                        Debug.LogError("Web Services does not support fetching assets of type: " + typeof(T));
                        success = false;
                    }
                }

                // Finally, invoke callback
                InvokeCallback<T>(success, (T)(object)asset, request);
            }
        }

        /**
         * NOTE: Use this function if you wish to fetch a web asset.
         */
        public void GetAsset<T>(LoadWebAssetRequest<T> request) where T : UnityEngine.Object
        {
            // Validate params
            if(request == null)
            {
                // A null request is only logged, since there is no callback to report to.
                Debug.LogError("LoadWebAssetRequest cannot be null.");
                return;
            }

            // Validate request
            if((string.IsNullOrEmpty(request.m_url)) || request.m_callback == null)
            {
                // A request that has a callback still gets a failure callback with a null result;
                // one without a callback is only logged.
                Debug.LogError("Cannot fetch asset using empty/null url or with a null callback.");
                if(request.m_callback != null)
                {
                    InvokeCallback<T>(false, null, request);
                }
                return;
            }

            // Format URL
            request.m_url = FormatURL(request.m_url);

            // Perofmr request
            StartCoroutine(FetchAsset(request));
        }
    }

    /// <summary>
    /// Wraps one API call with retries. m_attempts is decremented before each send, so attempts=2
    /// means an initial send plus one retry on failure or time-out, and an attempts value of 0 or
    /// less still sends once.
    /// </summary>
    public class ApiSendRequest<T> where T : WebServicesResponse
    {
        public string m_url;
        public Dictionary<string, string> m_jsonParams;
        public Dictionary<string, string> m_headers;
        public Action<T> m_onComplete;
        public Action m_onFailure;
        public Action m_onTimeout;
        public int m_attempts;
        /// <summary>
        /// Delegate to this instance's onComplete, created once in the constructor so every attempt
        /// passes the same handler.
        /// </summary>
        protected Action<T> m_myOnComplete;

        public ApiSendRequest(string url, Dictionary<string, string> jsonParams, Action<T> onComplete, Action onFailure = null, Action onTimeout = null, int attempts = 2, Dictionary<string, string> headers = null)
        {
            m_url = url;
            m_jsonParams = jsonParams;
            m_onComplete = onComplete;
            m_onFailure = onFailure;
            m_onTimeout = onTimeout;
            m_attempts = attempts;
            m_headers = headers;

            m_myOnComplete = this.onComplete;
        }

        public void doAttempt()
        {
            doNextAttempt();
        }

        protected void doNextAttempt()
        {
            // Trace with attempts=2: the first send leaves 1, a failure retries and leaves 0, and
            // a second failure calls m_onFailure.
            m_attempts--;
            doRequestAttempt();
        }

        virtual protected void doRequestAttempt()
        {
            // Disables automatic cookies and applies this request's headers just before each send,
            // so the controller receives headers per attempt.
            WebServicesController.instance.DisableAutoCookies();
            WebServicesController.instance.SetHeadersForRequest(m_headers);
            WebServicesController.instance.SendRequest<T>(m_url, m_jsonParams, m_myOnComplete, this.onFailure, this.onTimeOut);
        }

        protected void onComplete(T payload)
        {
            // Given the constraint on T, this is false only for a null payload. That case skips
            // the token update but still reaches m_onComplete.
            if(payload is WebServicesResponse)
            {
                WebServicesResponse response = payload;
                if(!string.IsNullOrEmpty(response.m_token))
                {
                    // A token in any response replaces the session token before the caller's
                    // callback runs, so requests made from that callback use the new token.
                    AppSessionManager.instance.SetNewToken(response.m_token);
                }
            }

            m_onComplete(payload);
            // Zeroing attempts means a later failure or time-out report for this request will not
            // retry.
            doDestroy();
        }

        protected void doDestroy()
        {
            m_attempts = 0;
        }

        protected void onFailure()
        {
            // Failures and time-outs share the one attempt count, and each retry is a full resend
            // through doRequestAttempt.
            if(m_attempts > 0)
            {
                doNextAttempt();
            }
            else
            {
                if(m_onFailure != null)
                {
                    m_onFailure();
                }
                doDestroy();
            }
        }

        protected void onTimeOut()
        {
            // Same retry rule as onFailure, but the final outcome goes to m_onTimeout. A final
            // time-out with no handler ends without any callback.
            if(m_attempts > 0)
            {
                doNextAttempt();
            }
            else
            {
                if(m_onTimeout != null)
                {
                    m_onTimeout();
                }
                doDestroy();
            }
        }
    }

    /// <summary>
    /// Multipart variant that keeps the base retry and completion logic and changes only how each
    /// attempt is sent.
    /// </summary>
    public class ApiSendRequestWithBinaryData<T> : ApiSendRequest<T> where T : WebServicesResponse
    {
        public string m_fieldNameBinaryData;
        public string m_fileNameBinaryData;
        public byte[] m_contentBinaryData;

        public ApiSendRequestWithBinaryData(string url, string fieldNameBinaryData, string fileNameBinaryData, byte[] contentBinaryData, Dictionary<string, string> jsonParams, Action<T> onComplete, Action onFailure = null, Action onTimeout = null, int attempts = 2, Dictionary<string, string> headers = null)
                                     : base(url, jsonParams, onComplete, onFailure, onTimeout, attempts, headers)
        {
            m_fieldNameBinaryData = fieldNameBinaryData;
            m_fileNameBinaryData = fileNameBinaryData;
            m_contentBinaryData = contentBinaryData;
        }

        override protected void doRequestAttempt()
        {
            // Unlike the base attempt, this does not call DisableAutoCookies before sending.
            WebServicesController.instance.SetHeadersForRequest(m_headers);
            WebServicesController.instance.SendRequestWithBinaryData<T>(m_url, m_fieldNameBinaryData, m_fileNameBinaryData, m_contentBinaryData, m_jsonParams, m_myOnComplete, this.onFailure, this.onTimeOut);
        }
    }
}
