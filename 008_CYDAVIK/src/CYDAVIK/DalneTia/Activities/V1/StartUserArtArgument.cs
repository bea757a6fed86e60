/*
 * Builds the argument for starting a user-art activity, either jigsaw or free draw. The builder
 * gathers activity type, image path, level, path and lesson ids and page detail; Build copies them
 * into the argument, and ToJSONString places them in a six-slot array. A jigsaw start with no
 * analytics payload is handed to the analytics translator under a fixed cid. Every other case
 * serializes the array with Json.NET, with the payload, or null, filling the last slot.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using UnityEngine;
namespace CYDAVIK.DalneTia.Activities.V1
{
    public class StartUserArtArgument
    {
        /// <summary>
        /// TOTALCOUNT is 6 and sizes the array, and ANALYTICS is the last real slot, so new slots
        /// go before TOTALCOUNT.
        /// </summary>
        public enum StartUserArtArgumentIndex
        {
            ACTIVITYTYPE = 0,
            IMAGEPATH = 1,
            LEVEL = 2,
            PATHID = 3,
            LESSONID = 4,
            ANALYTICS = 5,
            TOTALCOUNT = 6
        }
        /// <summary>
        /// ToString writes member names as-is into slot 0, so renaming one changes the emitted
        /// text, e.g. "jigsaw".
        /// </summary>
        public enum StartUserArtActivityType
        {
            jigsaw,
            freedraw
        }
        public StartUserArtActivityType activityType;
        public string imagePath;
        public int activityLevel;
        public int pathId;
        public int lessonId;
        public Analytics.V1.BaseEventLogPayload baseEventLogPayload { get; set; }
        protected string pageDetail;
        /// <summary>
        /// Cid sent to the analytics translator for jigsaw starts, as the string "5", since this
        /// argument has no cid field of its own.
        /// </summary>
        private const int CID_MAKE_PUZZLE = 5;
        public string ToJSONString()
        {
            object[] args = new object[(int)StartUserArtArgumentIndex.TOTALCOUNT];
            args[(int)StartUserArtArgumentIndex.ACTIVITYTYPE] = activityType.ToString();
            args[(int)StartUserArtArgumentIndex.IMAGEPATH] = imagePath != null ? imagePath : string.Empty;
            args[(int)StartUserArtArgumentIndex.LEVEL] = activityLevel.ToString();
            args[(int)StartUserArtArgumentIndex.PATHID] = pathId.ToString();
            args[(int)StartUserArtArgumentIndex.LESSONID] = lessonId.ToString();

            // Only jigsaw goes through the translator; a freedraw start without a payload skips it
            // and serializes with null at index 5.
            if (baseEventLogPayload == null && activityType.Equals(StartUserArtActivityType.jigsaw)) {
                Dictionary<string, string> optInfo = null;
                // Page detail is forwarded as {"pageDetail": value} only when non-empty; otherwise
                // parameters is null.
                if (!string.IsNullOrEmpty(pageDetail)) {
                    optInfo = new Dictionary<string, string>();
                    optInfo["pageDetail"] = pageDetail;
                }
                return CYDAVIK.Analytics.V1.AnalyticsTranslator.instance.AddActivitiesAnalytics((int)StartUserArtArgumentIndex.ANALYTICS,
                new List<object>(args),
                CID_MAKE_PUZZLE.ToString(),
                    pathid: pathId.ToString(),
                    lessonId: lessonId.ToString(),
                    parameters: optInfo);
            }

            args[(int)StartUserArtArgumentIndex.ANALYTICS] = baseEventLogPayload;
            return JsonConvert.SerializeObject(args);
        }
        private StartUserArtArgument(StartUserArtArgumentBuilder builder)
        {
            this.activityType = builder.m_activityType;
            this.imagePath = builder.m_imagePath;
            this.activityLevel = builder.m_activityLevel;
            this.pathId = builder.m_pathId;
            this.lessonId = builder.m_lessonId;
            this.baseEventLogPayload = builder.m_baseEventLogPayload;
            this.pageDetail = builder.m_pageDetail;
        }

        public class StartUserArtArgumentBuilder
        {
            /// <summary>
            /// Full constructor, and the only place that sets page detail. Page detail defaults to
            /// an empty string, so it is not forwarded unless given.
            /// </summary>
            public StartUserArtArgumentBuilder(StartUserArtActivityType activityType, string imagePath, int activityLevel = 0, int pathId = 0, int lessonId = 0, string pageDetail = "")
            {
                this.m_activityType = activityType;
                this.m_imagePath = imagePath;
                this.m_activityLevel = activityLevel;
                this.m_pathId = pathId;
                this.m_lessonId = lessonId;
                this.m_pageDetail = pageDetail;
            }
            /// <summary>
            /// Leaves image path and page detail null and the numbers at 0; ToJSONString writes a
            /// null image path as an empty string.
            /// </summary>
            public StartUserArtArgumentBuilder(StartUserArtActivityType activityType)
            {
                this.m_activityType = activityType;
            }
            /// <summary>
            /// Each setter overwrites one field and returns the builder for chaining.
            /// </summary>
            public StartUserArtArgumentBuilder imagePath(string imagePath)
            {
                m_imagePath = imagePath;
                return this;
            }
            public StartUserArtArgumentBuilder activityLevel(int level)
            {
                m_activityLevel = level;
                return this;
            }
            public StartUserArtArgumentBuilder pathId(int pathId)
            {
                m_pathId = pathId;
                return this;
            }
            public StartUserArtArgumentBuilder lessonId(int lessonId)
            {
                m_lessonId = lessonId;
                return this;
            }
            public StartUserArtArgumentBuilder analyticsInfo(Analytics.V1.BaseEventLogPayload baseEventLogPayload)
            {
                m_baseEventLogPayload = baseEventLogPayload;
                return this;
            }
            public StartUserArtArgument Build()
            {
                return new StartUserArtArgument(this);
            }
            public StartUserArtActivityType m_activityType;
            public string m_imagePath;
            public int m_activityLevel;
            public int m_pathId;
            public int m_lessonId;
            public Analytics.V1.BaseEventLogPayload m_baseEventLogPayload { get; set; }
            public string m_pageDetail;
        }
    }
}
