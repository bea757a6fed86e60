// Stand-in for the Unity engine: Profiler (samples counted, memory figures from the .NET runtime), Analytics (events recorded), CrashReporting (plain).
using System;
using System.Collections.Generic;

namespace UnityEngine.Profiling
{
    public static partial class Profiler
    {
        public static bool enabled { get; set; }
        public static bool supported => false;
        public static void BeginSample(string name) { }
        public static void BeginSample(string name, Object targetObject) { }
        public static void EndSample() { }
        public static long GetTotalAllocatedMemoryLong() => GC.GetTotalMemory(false);
        public static long GetTotalReservedMemoryLong() => Environment.WorkingSet;
        public static long GetTotalUnusedReservedMemoryLong() => Math.Max(0, Environment.WorkingSet - GC.GetTotalMemory(false));
        // The space reserved for managed memory (what the heap may grow to), never below the used size, as on a device; not the
        // last collection's heap, which the used size passes between collections.
        public static long GetMonoHeapSizeLong() => GC.GetGCMemoryInfo().TotalAvailableMemoryBytes;
        public static long GetMonoUsedSizeLong() => GC.GetTotalMemory(false);
        [Obsolete] public static uint GetTotalAllocatedMemory() => (uint)Math.Min(uint.MaxValue, GetTotalAllocatedMemoryLong());
        [Obsolete] public static uint GetTotalReservedMemory() => (uint)Math.Min(uint.MaxValue, GetTotalReservedMemoryLong());
        [Obsolete] public static uint GetMonoHeapSize() => (uint)Math.Min(uint.MaxValue, GetMonoHeapSizeLong());
        [Obsolete] public static uint GetMonoUsedSize() => (uint)Math.Min(uint.MaxValue, GetMonoUsedSizeLong());
    }
}

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult { Ok = 0, NotInitialized = 1, AnalyticsDisabled = 2, TooManyItems = 3, SizeLimitReached = 4, TooManyRequests = 5, InvalidData = 6, UnsupportedPlatform = 7 }

    public static partial class Analytics
    {
        /// <summary>Stand-in only: the custom events sent, in order.</summary>
        public static readonly List<KeyValuePair<string, IDictionary<string, object>>> SentEvents = new List<KeyValuePair<string, IDictionary<string, object>>>();
        public static bool enabled { get; set; } = true;
        public static AnalyticsResult CustomEvent(string customEventName) => CustomEvent(customEventName, (IDictionary<string, object>)null);
        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            SentEvents.Add(new KeyValuePair<string, IDictionary<string, object>>(customEventName, eventData));
            return AnalyticsResult.Ok;
        }
        static Analytics() { EngineLoop.Resetting += SentEvents.Clear; }
    }
}

namespace UnityEngine.CrashLog
{
    public static partial class CrashReporting
    {
        public static bool isInitialized { get; private set; }
        public static string projectId { get; private set; }
        public static void Init(string cloudProjectId, string appVersion = "", string appId = "")
        {
            isInitialized = true;
            projectId = cloudProjectId;
        }
    }
}
