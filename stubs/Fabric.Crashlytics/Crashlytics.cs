// Stand-in for Fabric Crashlytics (Fabric.Crashlytics): keys, logs, the user id and recorded exceptions are kept in memory; Crash throws.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Fabric.Crashlytics
{
    public static class Crashlytics
    {
        /// <summary>What the crash reporter would upload, for tests to read.</summary>
        public static readonly Dictionary<string, string> Keys = new Dictionary<string, string>();
        public static readonly List<string> Logs = new List<string>();
        public static readonly List<string> RecordedExceptions = new List<string>();
        public static string UserIdentifier { get; private set; }

        static Crashlytics()
        {
            EngineLoop.Resetting += () => { Keys.Clear(); Logs.Clear(); RecordedExceptions.Clear(); UserIdentifier = null; };
        }

        public static void SetKeyValue(string key, string value) { Keys[key] = value; }
        public static void Log(string message) { Logs.Add(message); }
        public static void SetUserIdentifier(string identifier) { UserIdentifier = identifier; }
        public static void RecordCustomException(string name, string reason, string stackTrace) { RecordedExceptions.Add(name + ": " + reason); }
        public static void ThrowNonFatal() { throw new InvalidOperationException("Crashlytics non-fatal test exception"); }
        public static void Crash() { throw new InvalidOperationException("Crashlytics forced crash"); }
    }
}
