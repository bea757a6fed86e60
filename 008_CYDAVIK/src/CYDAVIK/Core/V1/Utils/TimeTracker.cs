using System.Collections.Generic;
using UnityEngine;

namespace CYDAVIK.Core.V1.Utils
{
    /// <summary>
    /// Named stopwatches on real time, e.g. how long an activity takes to load.
    /// </summary>
    public static class TimeTracker
    {
        private class Timer
        {
            public float m_start;
            public float? m_stop;
        }

        private static readonly Dictionary<string, Timer> s_timers = new Dictionary<string, Timer>();

        /// <summary>
        /// Starts the timer of the key. A timer already running for the key starts over, unless
        /// p_restart is false, which keeps its first start.
        /// </summary>
        public static void Start(string p_key, bool p_restart = true)
        {
            Timer timer;
            if (!p_restart && s_timers.TryGetValue(p_key, out timer) && timer.m_stop == null)
            {
                return;
            }
            s_timers[p_key] = new Timer { m_start = Time.realtimeSinceStartup };
        }

        /// <summary>
        /// Fixes the elapsed time; a second stop keeps the first one.
        /// </summary>
        public static void Stop(string p_key)
        {
            Timer timer;
            if (s_timers.TryGetValue(p_key, out timer) && timer.m_stop == null)
            {
                timer.m_stop = Time.realtimeSinceStartup;
            }
        }

        public static bool Contains(string p_key)
        {
            return s_timers.ContainsKey(p_key);
        }

        /// <summary>
        /// Seconds from start to stop, or to now while running; 0 for an unknown key.
        /// </summary>
        public static float GetElapsedTime(string p_key)
        {
            Timer timer;
            if (!s_timers.TryGetValue(p_key, out timer))
            {
                return 0f;
            }
            return (timer.m_stop ?? Time.realtimeSinceStartup) - timer.m_start;
        }

        public static void Delete(string p_key)
        {
            s_timers.Remove(p_key);
        }
    }
}
