// Stand-in for the Adjust SDK (com.adjust.sdk): tracked events are recorded in memory instead of being sent; AdjustUtils reads the SDK's JSON callbacks.
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

namespace com.adjust.sdk
{
    public class Adjust : MonoBehaviour
    {
        /// <summary>Every event the app tracked, in order.</summary>
        public static readonly List<AdjustEvent> TrackedEvents = new List<AdjustEvent>();

        static Adjust() { EngineLoop.Resetting += () => TrackedEvents.Clear(); }

        public static void trackEvent(AdjustEvent adjustEvent)
        {
            if (adjustEvent == null) { Debug.Log("[Adjust]: Missing event to track."); return; }
            TrackedEvents.Add(adjustEvent);
        }
    }

    public class AdjustEvent
    {
        public string eventToken;
        public List<string> callbackList;

        public AdjustEvent(string eventToken) { this.eventToken = eventToken; }

        /// <summary>Parameters are kept as key, value pairs in the order they were added.</summary>
        public void addCallbackParameter(string key, string value)
        {
            if (callbackList == null) callbackList = new List<string>();
            callbackList.Add(key);
            callbackList.Add(value);
        }
    }

    public static class AdjustUtils
    {
        public static string KeyAdid = "adid";
        public static string KeyMessage = "message";
        public static string KeyTimestamp = "timestamp";
        public static string KeyEventToken = "eventToken";
        public static string KeyWillRetry = "willRetry";
        public static string KeyJsonResponse = "jsonResponse";

        /// <summary>The value under the key as text; null when the node or key is missing or the value is empty.</summary>
        public static string GetJsonString(JSONNode node, string key)
        {
            if (node == null) return null;
            JSONNode value = node[key];
            if (value == null || value.Value == "") return null;
            return value.Value;
        }

        /// <summary>Copies an object into the dictionary: nested objects become dictionaries, everything else its text.</summary>
        public static void WriteJsonResponseDictionary(JSONClass jsonObject, Dictionary<string, object> output)
        {
            foreach (KeyValuePair<string, JSONNode> pair in jsonObject)
            {
                JSONClass inner = pair.Value.AsObject;
                if (inner == null) { output.Add(pair.Key, pair.Value.Value); continue; }
                var nested = new Dictionary<string, object>();
                output.Add(pair.Key, nested);
                WriteJsonResponseDictionary(inner, nested);
            }
        }

        public static string GetJsonResponseCompact(Dictionary<string, object> dictionary)
        {
            return dictionary == null ? "" : JsonConvert.SerializeObject(dictionary, Formatting.None);
        }
    }
}
