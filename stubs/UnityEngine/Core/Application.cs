// Stand-in for the Unity engine: Application (an Android device; paths under one data root), PlayerPrefs (a dictionary kept in a file there).
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13,
        LinuxEditor = 16, WebGLPlayer = 17, WSAPlayerX86 = 18, WSAPlayerX64 = 19, WSAPlayerARM = 20, PS4 = 25, XboxOne = 27, tvOS = 31, Switch = 32
    }
    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese, Finnish, French,
        German, Greek, Hebrew, Icelandic = 19, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian, Norwegian, Polish, Portuguese,
        Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified,
        ChineseTraditional, Unknown, Hungarian = 18
    }
    public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }
    public enum UserAuthorization { WebCam = 1, Microphone = 2 }
    public enum ApplicationInstallMode { Unknown, Store, DeveloperBuild, Adhoc, Enterprise, Editor }
    public enum ThreadPriority { Low = 0, BelowNormal = 1, Normal = 2, High = 4 }

    public static partial class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public delegate void LowMemoryCallback();

        static string s_Root;
        static LogCallback s_LogReceived, s_LegacyLog;

        /// <summary>The one folder the data paths lie under: UNITY_DATA_ROOT, else a folder in the temp dir.</summary>
        internal static string DataRoot
        {
            get
            {
                if (s_Root != null) return s_Root;
                string r = Environment.GetEnvironmentVariable("UNITY_DATA_ROOT");
                if (string.IsNullOrEmpty(r)) r = Path.Combine(Path.GetTempPath(), "cydavik-unity-data");
                Directory.CreateDirectory(r);
                return s_Root = r;
            }
        }
        static string Sub(string name) { string p = Path.Combine(DataRoot, name); Directory.CreateDirectory(p); return p; }

        public static string persistentDataPath => Sub("persistent");
        public static string temporaryCachePath => Sub("cache");
        public static string streamingAssetsPath => Sub("StreamingAssets");
        public static string dataPath => Sub("Data");
        public static string consoleLogPath => Path.Combine(DataRoot, "Player.log");

        /// <summary>
        /// Fixed to Android in this stub, whatever machine runs it; Unity reports the platform the
        /// player actually runs on, so code that branches on platform always takes its Android path
        /// here.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.Android;
        public static bool isEditor => false;
        public static bool isPlaying => true;
        public static bool isMobilePlatform => true;
        public static bool isConsolePlatform => false;
        public static bool isFocused { get; internal set; } = true;
        /// <summary>
        /// Settable here so tests can fake the network state; in Unity this property is read-only
        /// and reflects the device's connection.
        /// </summary>
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        /// <summary>
        /// version, unityVersion, identifier, productName and companyName are fixed strings in this
        /// stub; Unity returns the values from the build's player settings.
        /// </summary>
        public static string version => "1.0.0";
        public static string unityVersion => "2019.4.40f1";
        public static string identifier => "com.example.cydavik";
        [Obsolete] public static string bundleIdentifier => identifier;
        public static string productName => "CYDAVIK";
        public static string companyName => "Example";
        public static string cloudProjectId => "";
        public static string buildGUID => "00000000000000000000000000000000";
        public static bool genuine => true;
        public static bool genuineCheckAvailable => false;
        public static ApplicationInstallMode installMode => ApplicationInstallMode.Store;
        /// <summary>
        /// Settable in this stub and reset to English by ResetState; Unity's systemLanguage is
        /// read-only and comes from the device.
        /// </summary>
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
        public static int targetFrameRate { get; set; } = -1;
        public static bool runInBackground { get; set; }
        public static ThreadPriority backgroundLoadingPriority { get; set; } = ThreadPriority.Normal;
        public static bool isQuitting { get; private set; }

        /// <summary>Stand-in only: the last URL given to OpenURL.</summary>
        public static string lastOpenedURL { get; private set; }
        /// <summary>
        /// This stub only records the URL and logs it; Unity hands the URL to the operating system
        /// to open.
        /// </summary>
        public static void OpenURL(string url) { lastOpenedURL = url; Debug.Log("Application.OpenURL: " + url); }
        public static void Quit() => Quit(0);
        /// <summary>
        /// Unlike Unity, which ends the player, this never exits the process: it raises quitting
        /// and sends OnApplicationQuit once, and later calls return early because isQuitting stays
        /// set until ResetState.
        /// </summary>
        public static void Quit(int exitCode)
        {
            if (isQuitting) return;
            isQuitting = true;
            Debug.Log("Application.Quit(" + exitCode + ")");
            try { quitting?.Invoke(); } catch (Exception e) { Debug.LogException(e); }
            EngineLoop.SendToAll("OnApplicationQuit", null);
        }
        public static bool CanStreamedLevelBeLoaded(string levelName) => SceneManagement.SceneManager.IsRegistered(levelName);
        public static bool CanStreamedLevelBeLoaded(int levelIndex) => levelIndex >= 0 && levelIndex < SceneManagement.SceneManager.sceneCountInBuildSettings;
        [Obsolete] public static void LoadLevel(string name) => SceneManagement.SceneManager.LoadScene(name);
        [Obsolete] public static void LoadLevel(int index) => SceneManagement.SceneManager.LoadScene(index);
        [Obsolete] public static AsyncOperation LoadLevelAsync(string name) => SceneManagement.SceneManager.LoadSceneAsync(name);
        [Obsolete] public static string loadedLevelName => SceneManagement.SceneManager.GetActiveScene().name;
        [Obsolete] public static int loadedLevel => SceneManagement.SceneManager.GetActiveScene().buildIndex;

        /// <summary>
        /// Completes on a later EngineLoop step without asking anyone, and HasUserAuthorization
        /// below always answers true, where Unity depends on what the user grants.
        /// </summary>
        public static AsyncOperation RequestUserAuthorization(UserAuthorization mode)
        {
            AsyncOperation op = new AsyncOperation();
            EngineLoop.Post(op.SetDone);
            return op;
        }
        public static bool HasUserAuthorization(UserAuthorization mode) => true;

        public static event LogCallback logMessageReceived { add => s_LogReceived += value; remove => s_LogReceived -= value; }
        /// <summary>
        /// Shares one handler list with logMessageReceived in this stub, so a handler added to both
        /// gets each message twice; in Unity the two events are separate.
        /// </summary>
        public static event LogCallback logMessageReceivedThreaded { add => s_LogReceived += value; remove => s_LogReceived -= value; }
        public static event LowMemoryCallback lowMemory;
        public static event Action quitting;
        public static event Action<bool> focusChanged;
        [Obsolete] public static void RegisterLogCallback(LogCallback handler) { s_LegacyLog = handler; }
        [Obsolete] public static void RegisterLogCallbackThreaded(LogCallback handler) { s_LegacyLog = handler; }

        internal static void RaiseLog(string condition, string stackTrace, LogType type)
        {
            LogCallback a = s_LogReceived, b = s_LegacyLog;
            try { a?.Invoke(condition, stackTrace, type); b?.Invoke(condition, stackTrace, type); }
            catch (Exception e) { Console.Error.WriteLine("Exception in a log callback: " + e); }
        }

        internal static void ResetState()
        {
            s_LogReceived = null; s_LegacyLog = null; lowMemory = null; quitting = null; focusChanged = null;
            lastOpenedURL = null; isQuitting = false; isFocused = true; systemLanguage = SystemLanguage.English; targetFrameRate = -1; internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        }
    }

    public static partial class PlayerPrefs
    {
        static Dictionary<string, object> s_Values;
        static readonly object s_Lock = new object();
        static string FilePath => Path.Combine(Application.DataRoot, "PlayerPrefs.json");

        static Dictionary<string, object> Values
        {
            get
            {
                if (s_Values != null) return s_Values;
                Dictionary<string, object> v = null;
                try { if (File.Exists(FilePath)) v = JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(FilePath)); }
                catch (Exception e) { Debug.LogWarning("PlayerPrefs file unreadable: " + e.Message); }
                return s_Values = v ?? new Dictionary<string, object>();
            }
        }

        static void Set(string key, object value) { lock (s_Lock) Values[key] = value; }
        static object Get(string key) { lock (s_Lock) return Values.TryGetValue(key, out object v) ? v : null; }

        public static void SetInt(string key, int value) => Set(key, (long)value);
        public static void SetFloat(string key, float value) => Set(key, (double)value);
        public static void SetString(string key, string value) => Set(key, value ?? "");
        public static int GetInt(string key) => GetInt(key, 0);
        public static int GetInt(string key, int defaultValue) => Get(key) is long l ? (int)l : defaultValue;
        public static float GetFloat(string key) => GetFloat(key, 0f);
        public static float GetFloat(string key, float defaultValue) => Get(key) is double d ? (float)d : defaultValue;
        public static string GetString(string key) => GetString(key, "");
        public static string GetString(string key, string defaultValue) => Get(key) is string s ? s : defaultValue;
        public static bool HasKey(string key) { lock (s_Lock) return Values.ContainsKey(key); }
        public static void DeleteKey(string key) { lock (s_Lock) Values.Remove(key); }
        public static void DeleteAll() { lock (s_Lock) Values.Clear(); }
        /// <summary>EngineLoop.Reset: tests start with no preferences (the file changes only on Save).</summary>
        internal static void ResetState() { lock (s_Lock) s_Values = new Dictionary<string, object>(); }
        public static void Save()
        {
            lock (s_Lock) File.WriteAllText(FilePath, JsonConvert.SerializeObject(Values, Formatting.Indented));
        }
    }
}
