/*
 * Produces the start-of-activity argument string. A builder is made either with all values at
 * once, where an integer cid is turned into a string, or with a string cid and chainable setters,
 * and Build turns it into the argument. ToJSONString writes the fields into an array ordered by
 * StartActivityArgumentIndex. With no analytics payload, the array, cid, path and lesson ids and
 * any page detail go to the analytics translator and its result is returned; otherwise the payload
 * fills its slot and Json.NET serializes the array.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace CYDAVIK.DalneTia.Activities.V1
{
    public class StartActivityArgument
    {
        public string cid { get; set; }
        public string activityName { get; set; }
        public int level { get; set; }
        public int pathId { get; set; }
        public int lessonId { get; set; }
        public string instance { get; set; }
        public string url { get; set; }
        public string area { get; set; }
        public int timestamp { get; set; }
        public Analytics.V1.BaseEventLogPayload baseEventLogPayload { get; set; }
        public Dictionary<string, string> optionalInfo;
        /// <summary>
        /// Not part of the array: it is only forwarded to the analytics translator, and only the
        /// full builder constructor sets it.
        /// </summary>
        protected string pageDetail;
        public string ToJSONString()
        {
            var args = new object[(int)StartActivityArgumentIndex.TOTALCOUNT];
            args[(int)StartActivityArgumentIndex.CID] = cid;
            // Null text fields become empty strings so their slots always hold text, but cid is
            // stored as given and can be null.
            args[(int)StartActivityArgumentIndex.ACTIVITYNAME] = activityName ?? string.Empty;
            args[(int)StartActivityArgumentIndex.LEVEL] = level.ToString();
            args[(int)StartActivityArgumentIndex.PATHID] = pathId.ToString();
            args[(int)StartActivityArgumentIndex.LESSONID] = lessonId.ToString();
            args[(int)StartActivityArgumentIndex.INSTANCE] = instance ?? string.Empty;
            args[(int)StartActivityArgumentIndex.URL] = url ?? string.Empty;
            args[(int)StartActivityArgumentIndex.AREA] = area ?? string.Empty;
            args[(int)StartActivityArgumentIndex.TIMESTAMP] = timestamp.ToString();
            // Stored even when null, so the optional slot serializes as null rather than being
            // dropped.
            args[(int)StartActivityArgumentIndex.OPTIONAL] = optionalInfo;

            if(baseEventLogPayload == null) {
                Dictionary<string,string> optInfo = null;
                // Page detail travels as a one-entry dictionary under the key "pageDetail", so
                // "menu" gives {"pageDetail": "menu"}. An empty or null value sends null
                // parameters instead.
                if(!string.IsNullOrEmpty(pageDetail)) {
                    optInfo = new Dictionary<string, string>();
                    optInfo["pageDetail"] = pageDetail;
                }
                // Slot 9 is still null in the list passed here, and cid.ToString() requires cid to
                // be non-null on this path.
                return CYDAVIK.Analytics.V1.AnalyticsTranslator.instance.AddActivitiesAnalytics((int)StartActivityArgumentIndex.ANALYTICS,
                new List<object>(args),
                    cid.ToString(),
                    pathid: pathId.ToString(),
                    lessonId: lessonId.ToString(),
                    parameters: optInfo);
            }
            args[(int)StartActivityArgumentIndex.ANALYTICS] = baseEventLogPayload;
            return JsonConvert.SerializeObject(args);
            
        }
        private StartActivityArgument(StartActivityArgumentsBuilder builder)
        {
            this.cid = builder.m_cid;
            this.activityName = builder.m_activityName;
            this.level = builder.m_level;
            this.pathId = builder.m_pathId;
            this.lessonId = builder.m_lessonId;
            this.instance = builder.m_instance;
            this.url = builder.m_url;
            this.area = builder.m_area;
            this.timestamp = builder.m_timestamp;
            this.baseEventLogPayload = builder.m_baseEventLogPayload;
            // optionalInfo receives the builder's dictionary reference, not a copy.
            this.optionalInfo = builder.m_optionalInfo;
            this.pageDetail = builder.m_pageDetail;
        }
        public class StartActivityArgumentsBuilder
        {
            /// <summary>
            /// Every value has a default, so new StartActivityArgumentsBuilder(7) gives cid "7",
            /// empty strings, zeros and null optional info.
            /// </summary>
            public StartActivityArgumentsBuilder(int cid, string activityName = "", int level = 0, int pathId = 0, int lessonId = 0, string instance = "", string url = "", string area = "", int timestamp = 0, 
                                                    string pageDetail = "", Dictionary<string, string> optionalInfo = null)
            {
                this.m_cid = cid.ToString();
                this.m_activityName = activityName;
                this.m_level = level;
                this.m_pathId = pathId;
                this.m_lessonId = lessonId;
                this.m_instance = instance;
                this.m_url = url;
                this.m_area = area;
                this.m_timestamp = timestamp;
                this.m_optionalInfo = optionalInfo;
                this.m_pageDetail = pageDetail; 
            }
            /// <summary>
            /// Only cid is set here; the other strings, including page detail, stay null until a
            /// setter runs, and the ints stay 0. No setter exists for page detail, so this path
            /// never forwards it.
            /// </summary>
            public StartActivityArgumentsBuilder(string cid)
            {
                this.m_cid = cid;
            }

            /// <summary>
            /// Each setter overwrites one field and returns the same builder, so calls chain and
            /// the last call for a field wins.
            /// </summary>
            public StartActivityArgumentsBuilder activityName(string name)
            {
                m_activityName = name;
                return this;
            }
            public StartActivityArgumentsBuilder level(int level)
            {
                m_level = level;
                return this;
            }
            public StartActivityArgumentsBuilder pathId(int pathId)
            {
                m_pathId = pathId;
                return this;
            }
            public StartActivityArgumentsBuilder lessonId(int lessonId)
            {
                m_lessonId = lessonId;
                return this;
            }
            public StartActivityArgumentsBuilder instance(string instance)
            {
                m_instance = instance;
                return this;
            }
            public StartActivityArgumentsBuilder url(string url)
            {
                m_url = url;
                return this;
            }
            public StartActivityArgumentsBuilder area(string area)
            {
                m_area = area;
                return this;
            }
            public StartActivityArgumentsBuilder timestamp(int timestamp)
            {
                m_timestamp = timestamp;
                return this;
            }
            public StartActivityArgumentsBuilder analyticsInfo(Analytics.V1.BaseEventLogPayload baseEventLogPayload)
            {
                m_baseEventLogPayload = baseEventLogPayload;
                return this;
            }
            public StartActivityArgumentsBuilder optionalInfo(Dictionary<string, string> optionalInfo)
            {
                m_optionalInfo = optionalInfo;
                return this;
            }
            public StartActivityArgument Build()
            {
                return new StartActivityArgument(this);
            }
            public string m_cid;
            public string m_activityName;
            public int m_level;
            public int m_pathId;
            public int m_lessonId;
            public string m_instance;
            public string m_url;
            public string m_area;
            public int m_timestamp;
            public Analytics.V1.BaseEventLogPayload m_baseEventLogPayload;
            public Dictionary<string, string> m_optionalInfo;
            public string m_pageDetail;
        }
        /// <summary>
        /// Slot order of the serialized array: ANALYTICS is index 9 and OPTIONAL is index 10.
        /// TOTALCOUNT sizes the array and must stay the highest value.
        /// </summary>
        public enum StartActivityArgumentIndex
        {
            CID = 0,
            ACTIVITYNAME = 1,
            LEVEL = 2,
            PATHID = 3,
            LESSONID = 4,
            INSTANCE = 5,
            URL = 6,
            AREA = 7,
            TIMESTAMP = 8,
            ANALYTICS = 9,
            OPTIONAL=10,
            TOTALCOUNT = 11  //!!! dont move
        }
    };
}
