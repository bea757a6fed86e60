/*
 * Holds one custom analytics event: a subject, a content grade level, a string map of extra
 * key-value pairs and a flag to send at once. Unity's serializer cannot store a Dictionary, so the
 * map is copied into two parallel lists before serialization and rebuilt from them afterwards,
 * while Newtonsoft JSON uses the dictionary directly. UpdateEvent copies the fields onto an
 * outgoing EventLogPayload.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

namespace CYDAVIK.Analytics.V1
{
    [Serializable]
    public class AnalyticEvents : ISerializationCallbackReceiver, IAnalyticsEvent
    {
        [JsonProperty("subject")] public string subject;
        [JsonProperty("content_grade_level")] public string contentGradeLevel;

        [JsonProperty("kvp")]
        public Dictionary<string, string> kvp;

        [JsonProperty("force_send")] public bool forceSend;


        /// <summary>
        /// Parallel key and value lists, matched by index, that Unity serializes in place of kvp;
        /// only OnBeforeSerialize fills them.
        /// </summary>
        [SerializeField] protected List<string> kvpKeys = new List<string>();
        [SerializeField] protected List<string> kvpValues = new List<string>();

        internal AnalyticEvents(Dictionary<string, string> kvp, string subject, string content_grade_level,
            bool forceSend)
        {
            this.subject = subject;
            this.contentGradeLevel = content_grade_level;
            // A null map becomes an empty one, so later code can count and enumerate it without a
            // null check.
            this.kvp = kvp ?? new Dictionary<string, string>();
            this.forceSend = forceSend;
        }

        /// <summary>
        /// Copies kvp into the two lists before serialization. Both lists end up the same
        /// length. Each key appears once.
        /// </summary>
        public virtual void OnBeforeSerialize()
        {
            if (kvp == null)
            {
                kvp = new Dictionary<string, string>();
            }

            // Rebuilding the lists first means entries no longer in kvp are dropped at
            // this point.
            kvpKeys = new List<string>();
            kvpValues = new List<string>();

            foreach (var pair in kvp)
            {
                kvpKeys.Add(pair.Key);
                kvpValues.Add(pair.Value);
            }
        }

        /// <summary>
        /// Pairs entries only up to the length of the shorter list; with duplicate keys the later
        /// one wins, so keys [a, a] and values [1, 2] give a = 2.
        /// </summary>
        public virtual void OnAfterDeserialize()
        {
            kvp = new Dictionary<string, string>();

            for (int i = 0; i != Math.Min(kvpKeys.Count, kvpValues.Count); ++i)
            {
                kvp[kvpKeys[i]] = kvpValues[i];
            }
        }

        /// <summary>
        /// An empty subject or an empty map is sent as null, but an empty grade level leaves
        /// whatever value the payload already holds.
        /// </summary>
        public virtual void UpdateEvent(EventLogPayload eventLogPayload)
        {
            eventLogPayload.m_subject = string.IsNullOrEmpty(subject) ? null : subject;
            eventLogPayload.m_kvp = kvp != null && kvp.Count > 0 ? kvp : null;
            eventLogPayload.m_contentGradeLevel = string.IsNullOrEmpty(contentGradeLevel) ? eventLogPayload.m_contentGradeLevel : contentGradeLevel;
        }
    }
}
