/*
 * Turns analytics events into EventLogPayload objects and hands them to the AnalyticsReporter. It
 * keeps state that later events inherit: the tracker cookie and server-time offset from
 * ResourceEnumerateSC, the latest page detail split into wall, category and section, the page
 * area, a webview URL and a stack of open view events. View events update that state before being
 * reported, while other events only read it through SetAreaAndPageInfoForPayload.
 * AddActivitiesAnalytics builds a similar payload for activities and returns it serialized inside
 * the caller's list instead of reporting it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using CYDAVIK.Core;
using CYDAVIK.Core.ConnectivityManager;
using CYDAVIK.Core.V1.AppData;
using Newtonsoft.Json;
using UnityEngine;
using CYDAVIK.DalneTia.UserData;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.ResourceEnumerate;
using CYDAVIK.WebServices.V1;

namespace CYDAVIK.Analytics.V1
{
    public class AnalyticsTranslator : MonoBehaviourSingleton<AnalyticsTranslator>
    {
        public const string LINK_NAME_KEY_NAME = "linkName";
        private const string CID_KEY_NAME = "cid";
        private const string PAGE_DETAIL_NAME = "pageDetail";
        private const string PAGE_DETAIL_NAME2 = "page_detail";
        public const string USER_AGENT = "UNITY";
        public const string LESSONID_KEY_NAME = "lessonid";
        public const string PATHID_KEY_NAME = "pathid";
        public const string PLAYID_KEY_NAME = "playid";
        public const string SITE_KEY_NAME = "site";

        public const string APP_NAME_FORMATTER = "<an>";
        public const string PAGE_CATEGORY_FORMATTER = "<pc>";
        public const string PAGE_SECTION_FORMATTER = "<ps>";
        
        /// <summary>
        /// When set, each view event is replaced by the result of its Format call before any of its
        /// fields are read.
        /// </summary>
        [SerializeField] private bool m_formatViewAnalytics;

        private readonly static DateTime Jan1st1970 = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        /// <summary>
        /// Milliseconds added to local time to match the server clock; it stays 0 until HandleSC
        /// runs.
        /// </summary>
        private long TRACKER_TIMESTAMP_DELTA;

        private string m_trackCookie;
        private string m_userAgent;
        private string m_defaultUserAgent;
        private string m_appName;

        /// <summary>
        /// Page area that was current before the latest view event changed it.
        /// </summary>
        private string m_recentPageArea = string.Empty;

        private string m_contentGradeLevel;
        private string m_pageDetail;
        protected string m_pageArea;
        /// <summary>
        /// Starts true, so the page area is read through GetNativePageArea until
        /// SetWebviewHidden(false) is called.
        /// </summary>
        private bool m_WebviewHidden = true;

        private string m_WebviewURL = string.Empty;

        /// <summary>
        /// The listener is registered before the wait, so a ResourceEnumerateSC that arrives while
        /// config loads is still handled; the app name is set only after AppData reports config
        /// loaded.
        /// </summary>
        private IEnumerator Start()
        {
            Transmitter.instance.AddListener<ResourceEnumerateSC>(HandleSC);
            yield return new WaitUntil(() => AppData.IsConfigLoaded);
            SetAppName();
        }

        private void OnDestroy()
        {
            Transmitter.instance.RemoveListener<ResourceEnumerateSC>(HandleSC);
        }

        private event Action<string> onNativePageAreaUpdated;

        /// <summary>
        /// Empty string means no page area
        /// </summary>
        public event Action<string> OnNativePageAreaUpdated
        {
            // Removing before adding keeps a handler from being registered twice, so repeated
            // subscriptions still invoke it once per update.
            add
            {
                onNativePageAreaUpdated -= value;
                onNativePageAreaUpdated += value;
            }
            remove
            {
                onNativePageAreaUpdated -= value;
            }
        }

        public string pageArea
        {
            // Both getters return the same stored area here; they are virtual so a subclass can
            // report different areas for native and webview pages.
            get
            {
                if (m_WebviewHidden )
                {
                    var nativePageArea = GetNativePageArea();
                    return nativePageArea;
                }
                else
                {
                    var webviewPageArea = GetWebviewPageArea();
                    return webviewPageArea;
                }
            }

            set
            {
                // Stored with the page-wall prefix stripped.
                var pageA = (RemovePageWall(value));
                m_pageArea = pageA;
            }
        }

        protected virtual string GetNativePageArea()
        {
            return m_pageArea;
        }

        protected virtual string GetWebviewPageArea()
        {
            return m_pageArea;
        }

        public string GetPageDetail()
        {
            return m_pageDetail;
        }

        /// <summary>
        /// Strips a leading wall-plus-double-colon prefix: with m_pageWall 'home', 'home::lessons'
        /// becomes 'lessons', while 'lessons', or any input when no wall is known, comes back
        /// unchanged.
        /// </summary>
        private string RemovePageWall(string inStr)
        {
            if (!string.IsNullOrEmpty(m_pageWall) && !string.IsNullOrEmpty(inStr))
            {
                string sPageFormat = m_pageWall + "::";
                if ( inStr.StartsWith(sPageFormat) )
                {
                    inStr = inStr.Remove(0, sPageFormat.Length);
                }
            }
            return inStr;
        }

        public void ResetPageArea()
        {
            pageArea = null;
        }

        public void SetWebviewHidden(bool bHidden)
        {
            m_WebviewHidden = bHidden;
        }

        public void SetWebviewCookieAreaAndURL(string szArea, string szURL)
        {
            // A null area is stored as empty.
            pageArea = szArea ?? string.Empty;
            if (!string.IsNullOrEmpty(szURL))
            {
                if (szURL.StartsWith("/"))
                {
                    szURL = szURL.Substring(1);
                }
                // The two replacements together leave slashes as they were and remove every
                // backslash, so '/a/b?x' ends as 'a/b?x' once the leading slash is dropped.
                szURL = szURL.Replace(@"/", @"\/");
                szURL = szURL.Replace(@"\", string.Empty);
            }

            m_WebviewURL = szURL;
        }

        public void HandleSC(ResourceEnumerateSC command)
        {
            m_trackCookie = command.resourceData.m_trackerCookie.m_value;
            long serverCurrentTimeMilliSeconds = command.resourceData.m_serverTimeStamp;
            long localCurrentTimeMilliSeconds = CurrentTimeMillis();
            // Multiplying by 1000 treats the server stamp as seconds; with a server time of 1000 s
            // and a local time of 999500 ms the offset is 500 ms.
            TRACKER_TIMESTAMP_DELTA = 1000 * serverCurrentTimeMilliSeconds - localCurrentTimeMilliSeconds;
        }

        /// <summary>
        /// Whole milliseconds since the Unix epoch in UTC; the cast drops any fraction.
        /// </summary>
        public static long CurrentTimeMillis()
        {
            // TRACKER USES TIMESTAMP IN SECONDS
            return (long)(DateTime.UtcNow - Jan1st1970).TotalMilliseconds;
        }

        public string AddActivitiesAnalytics(int analyticsIndex, List<System.Object> list, string cid = null,
            long? playid = null, string pathid = null, string lessonId = null, Dictionary<string, string> parameters = null)
        {
            // Pads with empty strings so that analyticsIndex is a valid slot: a list of 1 with
            // index 3 gains two entries, reaching count 3, and the payload is then appended at
            // index 3.
            while (list.Count < analyticsIndex)
            {
                list.Add(string.Empty);
            }

            var payload = GetBaseEventLogPayloadForActivities(parameters);

            // These arguments only fill keys that the parameters dictionary did not already
            // supply.
            if (!payload.m_kvp.ContainsKey(CID_KEY_NAME) && !string.IsNullOrEmpty(cid))
            {
                payload.m_kvp[CID_KEY_NAME] = cid;
            }

            // A lesson id of "0" is treated as absent.
            if (!payload.m_kvp.ContainsKey(LESSONID_KEY_NAME) && !string.IsNullOrEmpty(lessonId) && lessonId != "0")
            {
                payload.m_kvp[LESSONID_KEY_NAME] = lessonId;
            }

            if (!payload.m_kvp.ContainsKey(PATHID_KEY_NAME) && !string.IsNullOrEmpty(pathid))
            {
                payload.m_kvp[PATHID_KEY_NAME] = pathid;
            }

            if (!payload.m_kvp.ContainsKey(PLAYID_KEY_NAME) && playid.HasValue)
            {
                payload.m_kvp[PLAYID_KEY_NAME] = playid.Value.ToString();
            }

            // Appends when the slot is one past the end; otherwise overwrites the existing entry
            // at that index.
            if (list.Count == analyticsIndex)
            {
                list.Add(payload);
            }
            else
            {
                list[analyticsIndex] = payload;
            }

            // The list holds the same payload object, so removing empty values here still affects
            // the serialized output.
            IgnoreEmptyKvps(payload);
            return JsonConvert.SerializeObject(list);
        }

        /// <summary>
        /// Builds the shared activity payload: identity, platform, connectivity and time fields,
        /// selected ids copied from parameters, and page detail and area taken from the given or
        /// stored page state.
        /// </summary>
        public BaseEventLogPayload GetBaseEventLogPayloadForActivities(Dictionary<string, string> parameters)
        {
            var kvp = new Dictionary<string, string>();
            var baseEventLogPayload = new BaseEventLogPayload()
            {
                m_kvp = kvp,
                m_trackCookie = GetTrackerCookie(),
                m_codeBase = GetCodeBase(),
                m_userAgent = GetUserAgent(),
                m_defaultUserAgent = GetDefaultUserAgent(),
                m_appName = GetAppName(),
                m_connectionStatus = ConnectivityManager.Instance.IsNetworkConnected() ? "online" : "offline",
                m_time = GetTimeStamp(),
            };
            if (parameters != null)
            {
                // 'pageDetail' is tried before 'page_detail'; a key whose value is null counts as
                // missing.
                baseEventLogPayload.m_pageDetail =
                    GetStringFromDictionary(parameters, PAGE_DETAIL_NAME, PAGE_DETAIL_NAME2);

                string cid = null;
                if (parameters.ContainsKey(CID_KEY_NAME))
                {
                    cid = parameters[CID_KEY_NAME];

                    // Only the text before the first comma is kept, so '12,34' becomes '12'.
                    if (cid.Contains(","))
                    {
                        cid = cid.Substring(0, cid.IndexOf(","));
                    }

                    kvp[CID_KEY_NAME] = cid;
                }

                if (parameters.ContainsKey(LESSONID_KEY_NAME))
                {
                    kvp[LESSONID_KEY_NAME] = parameters[LESSONID_KEY_NAME];
                }

                if (parameters.ContainsKey(PATHID_KEY_NAME))
                {
                    kvp[PATHID_KEY_NAME] = parameters[PATHID_KEY_NAME];
                }

                if (parameters.ContainsKey(PLAYID_KEY_NAME))
                {
                    kvp[PLAYID_KEY_NAME] = parameters[PLAYID_KEY_NAME];
                }
            }


            kvp[SITE_KEY_NAME] = "html5";

            // A supplied page detail becomes the stored one and is split into its parts; otherwise
            // the last stored detail is reused.
            if (!string.IsNullOrEmpty(baseEventLogPayload.m_pageDetail))
            {
                m_pageDetail = baseEventLogPayload.m_pageDetail;
                SplitPageDetail();
            }
            else
            {
                baseEventLogPayload.m_pageDetail = m_pageDetail;
            }
            
            SetAreaAndPageInfoForPayload(baseEventLogPayload);

            return baseEventLogPayload;
        }

        private EventLogPayload GetEventLogPayload()
        {
            // Grade level comes from the last view event, and member ids are read from
            // UserDataManager when the payload is built.
            return new EventLogPayload
            {
                m_codeBase = GetCodeBase(),
                m_userAgent = GetUserAgent(),
                m_defaultUserAgent = GetDefaultUserAgent(),
                m_appName = GetAppName(),
                m_connectionStatus = ConnectivityManager.Instance.IsNetworkConnected() ? "online" : "offline",
                m_trackCookie = GetTrackerCookie(),
                m_time = GetTimeStamp(),
                m_contentGradeLevel = m_contentGradeLevel,
                m_masterAccountMemberId = UserDataManager.MasterAccountMemberId,
                m_memberId = UserDataManager.MemberId
            };
        }

        /// <summary>
        /// Open views keyed by guid in insertion order; the last entry is the view to restore when
        /// a temporary view closes. 10 is only an initial capacity.
        /// </summary>
        protected OrderedDictionary m_orderedDictionary = new OrderedDictionary(10);

        internal void AddEvent(ViewAnalyticsEvent analyticsEvent)
        {
            if (m_formatViewAnalytics)
            {
                analyticsEvent = analyticsEvent.Format();
            }

            // Grade level and page detail are overwritten on every view event, with empty values
            // stored as null, so they apply to all later events until the next view event.
            m_contentGradeLevel = string.IsNullOrEmpty(analyticsEvent.contentGradeLevel)
                ? null
                : analyticsEvent.contentGradeLevel;

            m_pageDetail = string.IsNullOrEmpty(analyticsEvent.pageDetail)
                ? null
                : analyticsEvent.pageDetail;
            SplitPageDetail();


            // The area changes only when the event supplies one; listeners receive an empty string
            // rather than null.
            if (!string.IsNullOrEmpty(analyticsEvent.area))
            {
                m_recentPageArea = pageArea;
                pageArea = analyticsEvent.area;
                onNativePageAreaUpdated?.Invoke(pageArea ?? string.Empty);
            }

            var payload = GetEventLogPayload();
            analyticsEvent.UpdateEvent(payload);
            // Set after UpdateEvent, so the translator's page area is the one that gets sent.
            payload.m_area = pageArea;
            ReportPayload(payload, analyticsEvent.forceSend);

            // A temporary view is moved to the end of the stack, and re-added if it was already
            // present; any other view clears the stack and becomes its only entry.
            if (analyticsEvent.isTempView)
            {
                if (m_orderedDictionary.Contains(analyticsEvent.guid))
                {
                    m_orderedDictionary.Remove(analyticsEvent.guid);
                }

                m_orderedDictionary.Add(analyticsEvent.guid, analyticsEvent);
            }
            else
            {
                m_orderedDictionary.Clear();
                m_orderedDictionary.Add(analyticsEvent.guid, analyticsEvent);
            }
        }

        protected string m_pageSection = string.Empty;
        protected string m_pageCategory = string.Empty;
        protected string m_pageWall = string.Empty;
        /// <summary>
        /// Expects exactly four parts separated by '::'; 'w::c::s::x' gives wall w, category c and
        /// section s, and the fourth part is unused. Any other count clears all three, while an
        /// empty detail logs an error and keeps the previous parts.
        /// </summary>
        private void SplitPageDetail()
        {
            if (!string.IsNullOrEmpty(m_pageDetail))
            {
                string[] composite = m_pageDetail.Split(new string[] { "::" }, StringSplitOptions.None);

                if (composite.Length != 4)
                {
                    m_pageSection = string.Empty;
                    m_pageCategory = string.Empty;
                    m_pageWall = string.Empty;

                    Debug.LogWarning("m_pageDetail, wrong format:\n" + m_pageDetail);
                    return;
                }
                m_pageSection = composite[2];
                m_pageCategory = composite[1];
                m_pageWall = composite[0];

            }
            else
            {
                Debug.LogError("m_pageDetail is empty");
            }
        }

        /// <summary>
        /// Leaves the translator's state unchanged; area and page detail come from whatever the
        /// last view event or webview call set.
        /// </summary>
        internal void AddEvent(AnalyticEvents analyticsEvent)
        {
            var payload = GetEventLogPayload();
            analyticsEvent.UpdateEvent(payload);
            SetAreaAndPageInfoForPayload(payload);
            ReportPayload(payload, analyticsEvent.forceSend);
        }

        private void ReportPayload(EventLogPayload eventLogPayload, bool forceSend)
        {
            // Empty values are removed before the payload is queued, so keys with empty values are
            // never sent.
            IgnoreEmptyKvps(eventLogPayload);
            MonoBehaviourSingleton<AnalyticsReporter>.instance.Report(eventLogPayload, forceSend);
        }

        protected virtual void SetAreaAndPageInfoForPayload(BaseEventLogPayload eventLogObject)
        {
            // Only a payload without an area takes the current one, so an area already set is
            // kept.
            if (eventLogObject.m_area == null)
            {
                eventLogObject.m_area = pageArea;
            }

            // With a visible webview that has a URL, only the webview detail is sent: the URL up
            // to its first '?', so 'a/b?x=1' gives 'a/b', or the whole URL when there is no '?' or
            // it comes first. Otherwise the native page detail is used and the webview detail is
            // cleared.
            if (!m_WebviewHidden && !string.IsNullOrEmpty(m_WebviewURL))
            {
                // leave now, they(analytics) use page detail webview only
                eventLogObject.m_pageDetail = null;

                if (eventLogObject.m_pageDetailWebview == null)
                {
                    var index = m_WebviewURL.IndexOf("?");

                    if (index == -1 || index == 0)
                    {
                        eventLogObject.m_pageDetailWebview = m_WebviewURL;
                    }
                    else
                    {
                        eventLogObject.m_pageDetailWebview = m_WebviewURL.Substring(0, index);
                    }
                }
            }
            else
            {
                if (eventLogObject.m_pageDetail == null)
                {
                    eventLogObject.m_pageDetail = m_pageDetail;
                }

                eventLogObject.m_pageDetailWebview = null;
            }
        }

        public double GetTimeStamp()
        {
            // Seconds as a double, with milliseconds kept as the fraction: 1500 ms of adjusted
            // time gives 1.5.
            return (CurrentTimeMillis() + TRACKER_TIMESTAMP_DELTA) / 1000.0;
        }

        public string GetTrackerCookie()
        {
            return m_trackCookie;
        }

        private string GetStringFromDictionary(Dictionary<string, string> parameters, params string[] key)
        {
            // Returns the value for the first key found with a non-null value, or null when none
            // match.
            for (int i = 0; i < key.Length; i++)
            {
                string result = GetStringFromDictionarySingle(parameters, key[i]);
                if (result != null)
                {
                    return result;
                }
            }

            return null;
        }

        private string GetStringFromDictionarySingle(Dictionary<string, string> parameters, string key)
        {
            return parameters.ContainsKey(key) ? parameters[key] : null;
        }

        public void SetUserAgent(string userAgent)
        {
            this.m_userAgent = userAgent;
        }

        public string GetRecentPageArea()
        {
            return m_recentPageArea;
        }

        public string GetUserAgent()
        {
            // An unset agent logs a warning and returns empty, never null; only SetUserAgent sets
            // it.
            if (string.IsNullOrEmpty(m_userAgent))
            {
                Debug.LogWarning(
                    "User agent is blank, this shouldn't happen.");
                return string.Empty;
            }

            return m_userAgent;
        }

        public void SetDefaultUserAgent(string inUserAgent)
        {
            m_defaultUserAgent = inUserAgent;
        }

        private string GetDefaultUserAgent()
        {
            if (string.IsNullOrEmpty(m_defaultUserAgent))
            {
                Debug.LogWarning(
                    "AnalyticsReporter: Original user agent is blank. This should not happen.");
                return string.Empty;
            }

            return m_defaultUserAgent;
        }

        private void SetAppName()
        {
            // The app name is stored in lowercase.
            m_appName = AppData.InternalAppName.ToLower() ?? string.Empty;
        }

        public string GetAppName()
        {
            if (string.IsNullOrEmpty(m_appName))
            {
                Debug.LogWarning("AnalyticsReporter: App name is blank. This should not happen.");
                return string.Empty;
            }

            return m_appName;
        }

        public string GetCodeBase()
        {
            // 'unity editor' is kept for any platform not checked below; the checks are exclusive,
            // so at most one of them overrides it.
            string codeBase = "unity editor";

            if (Application.platform == RuntimePlatform.Android)
            {
                codeBase = "android unity";
            }

            if (Application.platform == RuntimePlatform.WindowsEditor)
            {
                codeBase = "unity editor windows";
            }

            if (Application.platform == RuntimePlatform.OSXEditor)
            {
                codeBase = "unity editor osx";
            }

            if (Application.platform == RuntimePlatform.IPhonePlayer)
            {
                codeBase = "unity";
            }

            return codeBase;
        }

        /// <summary>
        /// Splits the stored detail by itself, accepting three or more parts where SplitPageDetail
        /// needs exactly four; 'a::b::c' gives 'c'. It returns null on empty or short input.
        /// </summary>
        public string GetPageSectionOnly()
        {
            if (!string.IsNullOrEmpty(m_pageDetail))
            {
                string[] splitter = new string[] {"::"};
                string[] composite = m_pageDetail.Split(splitter, StringSplitOptions.None);

                if (composite.Length < 3)
                {
                    Debug.LogError("m_pageDetail, wrong format:\n" + m_pageDetail);
                    return null;
                }

                return composite[2];
            }
            else
            {
                Debug.LogError("m_pageDetail is empty");
            }

            return null;
        }

        private void IgnoreEmptyKvps(BaseEventLogPayload payload)
        {
            if (payload.m_kvp == null)
            {
                return;
            }

            // Keys are gathered first because removing from a dictionary while enumerating it
            // throws.
            var toRemove = new List<string>();
            foreach (var pair in payload.m_kvp)
            {
                if (string.IsNullOrEmpty(pair.Value))
                {
                    toRemove.Add(pair.Key);
                }
            }

            toRemove.ForEach(key => { payload.m_kvp.Remove(key); });
        }

        internal string GetPageCategory()
        {
            // Null becomes empty so callers need no check.
            return m_pageCategory ?? string.Empty;
        }

        internal string GetPageSection()
        {
            return m_pageSection ?? string.Empty;
        }

        /// <summary>
        /// Closing a known view removes it and, if any views remain, re-runs AddEvent on the last
        /// one, which reports it again and restores its grade level and page detail, and its area
        /// when it has one. An unknown guid changes nothing.
        /// </summary>
        public void CloseTempView(ViewAnalyticsEvent analyticsEvent)
        {
            if (m_orderedDictionary.Contains(analyticsEvent.guid))
            {
                m_orderedDictionary.Remove(analyticsEvent.guid);
                if (m_orderedDictionary.Count > 0)
                {
                    AddEvent(m_orderedDictionary[m_orderedDictionary.Count - 1] as ViewAnalyticsEvent);
                }
            }
        }
    }
}
