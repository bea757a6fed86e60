/*
 * Wire shape of one activity analytics event, serialized by Newtonsoft under the snake_case keys
 * in the attributes. Common fields give the event type, member, master account, timestamp and
 * analytics context. The gameplay fields carry activity and game ids. The nullable arrays carry
 * activity lists and bookmark or download additions and removals; the additions use the subtype
 * that also records who assigned them.
 */
using System;
using CYDAVIK.Analytics.V1;
using JetBrains.Annotations;
using Newtonsoft.Json;

namespace CYDAVIK.OfflineExperience.V2.Analytics
{
    [Serializable]
    public class ActivityEventLogPayload
    {
        [JsonProperty("event_type")] public string m_eventType;
        [JsonProperty("member_id")] public string m_memberId;
        [JsonProperty("master_id")] public string m_masterId;
        [JsonProperty("timestamp")] public long m_timestamp;
        [JsonProperty("analytics_info")] public AnalyticsInfo m_analyticsInfo;
        
        [JsonProperty("activity_sequence")] public string[] m_activityIdsSequence;
        
        //region Game Play
        [JsonProperty("activity_id")] public string m_activityId;
        /// <summary>
        /// The translator fills this with GameInstanceId.ToString(), the Guid's text form.
        /// </summary>
        [JsonProperty("game_id")] public string m_gameId;
        [JsonProperty("custom_points")] public string m_customPoints;
        //endregion
        
        //region My Lessons
        [JsonProperty("activity_ids")]
        [CanBeNull]
        public string[] m_activitiyIds;
            
        [JsonProperty("activities")]
        [CanBeNull]
        public ActivitiyIdInfo[] m_activities;
            
        [JsonProperty("bookmarks_to_add")]
        [CanBeNull]
        public ActivityIdMemberIdInfo[] m_addBookmarks;
            
        [JsonProperty("bookmarks_to_delete")]
        [CanBeNull]
        public ActivitiyIdInfo[] m_removeBookmarks;

        [JsonProperty("downloads_to_add")]
        [CanBeNull]
        public ActivityIdMemberIdInfo[] m_addDownload;
            
        [JsonProperty("downloads_to_delete")]
        [CanBeNull]
        public ActivitiyIdInfo[] m_removeDownload;
        //endregion

        [Serializable]
        public class AnalyticsInfo : AnalyticsPayload
        {
            /// <summary>
            /// Adds only the page_info_value key; the other analytics keys come from
            /// AnalyticsPayload.
            /// </summary>
            [JsonProperty("page_info_value")] public string m_pageDetail;
        }

        [Serializable]
        public class ActivitiyIdInfo
        {
            public ActivitiyIdInfo(string activityid, long timeStamp)
            {
                activity_id = activityid;
                this.timeStamp = timeStamp;
            }
            [JsonProperty("activity_id")] public string activity_id;
            [JsonProperty("timestamp")] public long timeStamp;
        }

        [Serializable]
        public class ActivityIdMemberIdInfo : ActivitiyIdInfo
        {
            /// <summary>
            /// Chains to the base constructor for the id and timestamp, so each serialized element
            /// has activity_id, timestamp and assigned_by_id.
            /// </summary>
            public ActivityIdMemberIdInfo(string activityid, long timeStamp, string masterid)
                : base(activityid, timeStamp)
            {
                m_masterid = masterid;
            }
            [JsonProperty("assigned_by_id")] public string m_masterid;
        }
    }
}
