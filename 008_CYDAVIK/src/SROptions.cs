/*
 * Exposes debug readouts and actions as members of one options object, which the debug panel lists
 * by their Category, SortAttribute and DisplayName attributes. Most actions do little themselves:
 * they read or write static AppData settings, send messages through Transmitter.instance, or call
 * other singletons such as UserDataManager and ActivityCidStarter. Editable properties (BookID,
 * SpeechRecognitionID, cidValue, SceneToLoad, proxy fields, CrashIdentifier) only store a value,
 * so set the property first and then press the matching action. All callers share the one instance
 * returned by Current. LogResources keeps a static snapshot between calls so that later calls can
 * report count changes.
 */
using CYDAVIK.DalneTia.Webview;
using CYDAVIK.OfflineExperience.V2;
using CYDAVIK.Core.ConnectivityManager;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Core.V1.AppData;
using Fabric.Crashlytics;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using MovementEffects;
using SRF.Service;
using SRDebugger.Services;
using SRDebugger;
using UnityEngine;
using UnityEngine.Networking;
using CYDAVIK.DalneTia.UserData;
using CYDAVIK.BookPlayer;
using CYDAVIK.UI.V1;
using BestHTTP;
using CYDAVIK.Core.V1;

public class SROptions
{
    /// <summary>
    /// Content id that GoToBook sends as its "cid" parameter; the BookID property edits it.
    /// </summary>
    public string bookID = "21645";
    /// <summary>
    /// Content id that GoToSpeechRecognition sends as its "cid" parameter; the SpeechRecognitionID
    /// property edits it.
    /// </summary>
    public string speechRecognitionID = "27672";
    /// <summary>
    /// Value passed to Crashlytics.SetUserIdentifier by Set Identifier; until edited it is the
    /// literal "DEBUG".
    /// </summary>
    private string _crashlyticsID = "DEBUG";

    /// <summary>
    /// Created during type initialization and handed out by Current, so every caller works with
    /// this one instance and its field defaults.
    /// </summary>
    private static readonly SROptions _current = new SROptions();

    /// <summary>
    /// Raised only through OnPropertyChanged, which passes this instance and the property name as a
    /// string.
    /// </summary>
    public event SROptionsPropertyChanged PropertyChanged;

    public SROptions()
    {
    }

    ////////////////////////////////
    /// Connectivity Manager ///
    ////////////////////////////////

    [SortAttribute(301)]
    [Category("Connectivity Manager")]
    public void LogDetails()
    {
        // Returns without logging anything when the manager singleton has not been created yet.
        if (ConnectivityManager.Instance == null)
        {
            return;
        }

        // Logs the manager object itself, so the output is whatever its ToString produces.
        Debug.Log(ConnectivityManager.Instance);
    }

    [SortAttribute(302)]
    [Category("Connectivity Manager")]
    public string PingStatus
    {
        get
        {
            // Maps the boolean from IsNetworkConnected to "OK" or "Bad" for display.
            return ConnectivityManager.Instance.IsNetworkConnected() ? "OK" : "Bad";
        }
    }

    ////////////////////////////////

    public static SROptions Current
    {
        get { return _current; }
    }

    public void OnPropertyChanged(string propertyName)
    {
        // With no subscribers the event is null, and this check makes the call a no-op instead of
        // throwing.
        if (PropertyChanged != null)
        {
            PropertyChanged(this, propertyName);
        }
    }

    /////////////////////////////

    // Servers

    [Category("Server")]
    [SortAttribute(12)]
    [DisplayName("API Server")]
    public string APIServer
    {
        get
        {
            // Reads and writes the static AppData.ServerURI directly, so an edit reaches AppData
            // as soon as it is entered, without pressing Set Server.
            return AppData.ServerURI;
        }
        set
        {
            AppData.ServerURI = value;
        }
    }

    [Category("Server")]
    [SortAttribute(11)]
    [DisplayName("Set Server")]
    public void SetServer()
    {
        // Saves the current URI under the "APIServer" key. The logout message is sent before
        // ChangeServerSC.
        PlayerPrefs.SetString("APIServer", APIServer);
        this.Logout();
        
        Debug.Log("Set Server to: " + APIServer);
        Transmitter.instance.Send(new ChangeServerSC(APIServer));
    }

    // Proxy

    [Category("Proxy")]
    [SortAttribute(30)]
    [DisplayName("Host")]
    public string ProxyHost
    {
        get
        {
            // Host and port live in AppData; they reach the HTTP layer only when SetProxy builds
            // the proxy.
            return AppData.ProxyHost;
        }
        set
        {
            AppData.ProxyHost = value;
        }
    }

    [Category("Proxy")]
    [SortAttribute(30)]
    [DisplayName("Port")]
    public int ProxyPort
    {
        get
        {
            return AppData.ProxyPort;
        }
        set
        {
            AppData.ProxyPort = value;
        }
    }

    [Category("Proxy")]
    [SortAttribute(30)]
    [DisplayName("Set Proxy")]
    public void SetProxy()
    {
        // Outside debug builds the whole action is skipped, including the logout.
        if (!Debug.isDebugBuild)
        {
            return;
        }

        Logout();

        string uri = "http://" + ProxyHost + ":" + ProxyPort.ToString();
        Uri proxyURI = new Uri(uri);
        // Sets BestHTTP's global proxy, which applies to requests made through HTTPManager after
        // this point.
        HTTPManager.Proxy = new HTTPProxy(proxyURI);
    }

    /////////////////////////////

    // Information

    [Category("Information")]
    [SortAttribute(1)]
    [DisplayName("Unity Version")]
    public string UnityVersion
    {
        get
        {
            return Application.unityVersion;
        }
    }

    [Category("Information")]
    [SortAttribute(2)]
    [DisplayName("App Version")]
    public string AppVersion
    {
        get
        {
            // Returns the same Application.version as BuildVersion, so the two rows always show
            // the same value.
            return UnityEngine.Application.version;
        }
    }

    [Category("Information")]
    [SortAttribute(4)]
    [DisplayName("Market")]
    public string Market
    {
        get
        {
            // Market and ApiVersion are shown through their ToString output.
            return AppData.Market.ToString();
        }
    }

    [Category("Information")]
    [SortAttribute(3)]
    [DisplayName("API Version")]
    public string ApiVersion
    {
        get
        {
            return AppData.ApiVersion.ToString();
        }
    }

    [Category("Information")]
    [SortAttribute(5)]
    [DisplayName("Build Version")]
    public string BuildVersion
    {
        get
        {
            return Application.version;
        }
    }

    [Category("User Data")]
    [SortAttribute(2)]
    [DisplayName("Current User")]
    public string CurrentUser
    {
        get
        {
            // Checks both the manager and its current user. The other user-data rows check only
            // the manager and call into it even when no user is signed in.
            if (UserDataManager.instance != null && UserDataManager.instance.GetCurrentUser() != null)
            {
                return UserDataManager.instance.GetUserName();
            }
            else
            {
                // "Null" is a literal display string, not a null reference.
                return "Null";
            }
        }
    }

    [Category("User Data")]
    [SortAttribute(3)]
    [DisplayName("Master Account ID")]
    public string MasterAccountID
    {
        get
        {
            if (UserDataManager.instance != null)
            {
                return UserDataManager.instance.GetAccountMasterID();
            }
            else
            {
                return "Null";
            }
        }
    }

    [Category("User Data")]
    [SortAttribute(4)]
    [DisplayName("User Homepage")]
    public string UserHomepage
    {
        get
        {
            if (UserDataManager.instance != null)
            {
                return UserDataManager.instance.GetUserGoToLocation();
            }
            else
            {
                return "Null";
            }
        }
    }

    [Category("User Data")]
    [SortAttribute(5)]
    [DisplayName("User Account Type")]
    public string UserAccountType
    {
        get
        {
            if (UserDataManager.instance != null)
            {
                return UserDataManager.instance.GetUserAccountType().ToString();
            }
            else
            {
                return "Null";
            }
        }
    }

    [Category("User Data")]
    [SortAttribute(6)]
    [DisplayName("User Gender")]
    public string UserGender
    {
        get
        {
            if (UserDataManager.instance != null)
            {
                return UserDataManager.instance.GetUserGender().ToString();
            }
            else
            {
                return "Null";
            }
        }
    }

    [Category("User Data")]
    [SortAttribute(7)]
    [DisplayName("Has Assessment Access")]
    public string HasAsessmentAccess
    {
        get
        {
            if (UserDataManager.instance != null)
            {
                return UserDataManager.instance.HasAsessementAccess().ToString();
            }
            else
            {
                return "Null";
            }
        }
    }

    // Webview Debugging
    [Category("Test")]
    [SortAttribute(20)]
    public void getRecording()
    {
        UnityWebviewController.instance.m_appCallParser.IdentifyUnityCall("uniwebview://{\"action\":\"checkForRecord\",\"cid\":10,\"type\":\"card\"}");
    }

    [Category("Test")]
    [SortAttribute(20)]
    public void StartRecording()
    {
        // Unlike the other three test calls, this payload also carries an upload uri and a section
        // name.
        UnityWebviewController.instance.m_appCallParser.IdentifyUnityCall("uniwebview://{\"action\":\"startRecording\",\"cid\":10,\"uri\":\"/userart2430221774_card_10.mp3\",\"type\":\"card\",\"sectionName\":\"html5 member::activities::ell practice\"}");
    }

    [Category("Test")]
    [SortAttribute(20)]
    public void StopRecording()
    {
        UnityWebviewController.instance.m_appCallParser.IdentifyUnityCall("uniwebview://{\"action\":\"stopRecording\",\"cid\":10}");
    }

    [Category("Test")]
    [SortAttribute(20)]
    public void playRecording()
    {
        UnityWebviewController.instance.m_appCallParser.IdentifyUnityCall("uniwebview://{\"action\":\"playRecord\",\"cid\":10}");
    }

    // Load Scene 
    [Category("Test")]
    [SortAttribute(25)]
    [DisplayName("Scene To Load")]
    public string SceneToLoad { get; set; }

    [Category("Test")]
    [SortAttribute(25)]
    [DisplayName("Load Scene SC")]
    public void LoadSceneSC()
    {
        // Sends the scene name exactly as typed, with a null parameter dictionary and the flag
        // false.
        Transmitter.instance.Send(new NavigationEventRequestedSC(SceneToLoad, null, false));
    }

    [Category("Utilities")]
    [SortAttribute(101)]
    [DisplayName("Logout")]
    public void Logout()
    {
        Debug.Log("Logout");
        // SetServer and SetProxy also call this before they change connection settings.
        Transmitter.instance.Send(new CYDAVIK.AppSession.V1.LogoutSC());
    }

    [Category("Utilities")]
    [SortAttribute(101)]
    [DisplayName("Clear Cookies")]
    public void ClearWebviewCookies()
    {
        Debug.Log("Clear Webview Cookies");
        // When no session handler exists, a temporary GameObject is given the component only to
        // run the clear and is then destroyed.
        if (UnityWebviewSessionHandler.instance != null)
        {
            UnityWebviewSessionHandler.instance.DebugClearCookies();
        }
        else
        {
            GameObject gameObject = new GameObject();
            gameObject.AddComponent<UnityWebviewSessionHandler>();
            gameObject.GetComponent<UnityWebviewSessionHandler>().DebugClearCookies();
            // Object.Destroy is deferred to the end of the frame, so the component is still alive
            // for the synchronous call above.
            UnityEngine.Object.Destroy(gameObject);
        }
    }

    [Category("Utilities")]
    [SortAttribute(101)]
    [DisplayName("Clear Webview Cache")]
    public void ClearWebviewCache()
    {
        Debug.Log("Clear Webview Cache");
        if (UnityWebviewSessionHandler.instance != null)
        {
            UnityWebviewSessionHandler.instance.DebugClearCache();
        }
        else
        {
            GameObject gameObject = new GameObject();
            gameObject.AddComponent<UnityWebviewSessionHandler>();
            gameObject.GetComponent<UnityWebviewSessionHandler>().DebugClearCache();
            UnityEngine.Object.Destroy(gameObject);
        }
    }

    [Category("Utilities")]
    [SortAttribute(100)]
    [DisplayName("BreakLoginToken")]
    public void BreakLoginToken()
    {
        Debug.Log("Setting login hash and token to empty strings...");
        // Clears the token held by the mobile plugin. The two PlayerPrefs keys are set to empty
        // strings, not deleted, so they still exist afterwards.
        CYDAVIK.UI.V1.MobilePluginControl.instance.SetXauthToken(string.Empty);
        PlayerPrefs.SetString("content_hash_player_pref", string.Empty);
        PlayerPrefs.SetString("token_player_pref", string.Empty);
    }

    [Category("Utilities")]
    [SortAttribute(100)]
    [DisplayName("Clear Player Prefs")]
    public void ClearPlayerPrefs()
    {
        Debug.Log("Clear Player Prefs");
        // Removes every key, including "APIServer" saved by SetServer and the token keys blanked
        // by BreakLoginToken.
        PlayerPrefs.DeleteAll();
    }

    /// ///////////////////////////// ///
    /// Activity                      ///
    /// ///////////////////////////// ///    

    [Category("Activity-Test")]
    [SortAttribute(11)]
    [DisplayName("Activity CID")]
    public string cidValue { get; set; }

    [Category("Activity-Test")]
    [SortAttribute(10)]
    [DisplayName("Start Activity")]
    public void TestActivityByCID()
    {          
        // All three activity buttons share the one cidValue field. It is passed unchanged and is
        // null if nothing has been entered.
        ActivityCidStarter.instance.StartActivityByCID(cidValue);

    }

    [Category("Activity-Test")]
    [SortAttribute(10)]
    [DisplayName("Start Read To Me")]
    public void TestReadToMeByCID()
    {
        ActivityCidStarter.instance.StartReadToMeByCID(cidValue);
    }

    [Category("Activity-Test")]
    [SortAttribute(10)]
    [DisplayName("Start Music Video")]
    public void TestMusicVideoCID()
    {
        ActivityCidStarter.instance.StartMovieTheaterVideoByCID(cidValue);
    }

    /// ///////////////////////////// ///
    /// Book                          ///
    /// ///////////////////////////// ///    
    [Category("Book")]
    [SortAttribute(12)]
    [DisplayName("BookID")]
    public string BookID
    {
        get { return bookID; }
        set { bookID = value; }
    }

    [Category("Book")]
    [SortAttribute(11)]
    [DisplayName("GoToBook")]
    public void GoToBook()
    {
        // Closes the debug panel before navigating. With the default id the parameters are {"cid":
        // "21645"}, sent to the "BookPlayerMain" scene.
        SRServiceManager.GetService<IDebugService>().DestroyDebugPanel();

        Dictionary<string, string> parameters = new Dictionary<string, string>();
        parameters.Add("cid", bookID);

        NavigationEventRequestedSC goBook = new NavigationEventRequestedSC("BookPlayerMain", parameters, false);
        Transmitter.instance.Send(goBook);
    }

    /// ///////////////////////////// ///
    /// Speech Recognition            ///
    /// ///////////////////////////// ///   
    [Category("SpeechRecognition")]
    [SortAttribute(11)]
    [DisplayName("GoToSpeechRecognition")]
    public void GoToSpeechRecognition()
    {
        SRServiceManager.GetService<IDebugService>().DestroyDebugPanel();

        Dictionary<string, string> parameters = new Dictionary<string, string>();
        // Same pattern as GoToBook, but it sends speechRecognitionID to the "SpeechRecognition"
        // scene.
        parameters.Add("cid", speechRecognitionID);

        NavigationEventRequestedSC goBook = new NavigationEventRequestedSC("SpeechRecognition", parameters, false);
        Transmitter.instance.Send(goBook);
    }

    [Category("SpeechRecognition")]
    [SortAttribute(12)]
    [DisplayName("SpeechRecognitionID")]
    public string SpeechRecognitionID
    {
        get { return speechRecognitionID; }
        set { speechRecognitionID = value; }
    }

    ///////////////////////////// ///
    /// Memory                        ///
    /// ///////////////////////////// ///   

    private static Dictionary<Type, int> _previousSet = new Dictionary<Type, int>();

    private static Dictionary<string, string> _layoutElements = new Dictionary<string, string>();

    [Category("Memory")]
    [SortAttribute(0)]
    [DisplayName("LogResources")]
    public void LogResources()
    {
        Debug.Log("<color=magenta>LOGGING RESOURCE COUNT...</color>");
        // Resources.FindObjectsOfTypeAll returns all loaded objects, including assets and inactive
        // ones, not only objects in the open scene.
        UnityEngine.Object[] allResources = Resources.FindObjectsOfTypeAll(typeof(UnityEngine.Object));
        Debug.LogFormat("All {0}", allResources.Length);
        Debug.LogFormat("GameObjects {0}", Resources.FindObjectsOfTypeAll<GameObject>().Length);
        Debug.LogFormat("Meshes {0}", Resources.FindObjectsOfTypeAll<Mesh>().Length);
        Debug.LogFormat("Materials {0}", Resources.FindObjectsOfTypeAll<Material>().Length);
        Debug.LogFormat("Textures {0}", Resources.FindObjectsOfTypeAll<Texture>().Length);
        Debug.LogFormat("Shaders {0}", Resources.FindObjectsOfTypeAll<Shader>().Length);
        Debug.LogFormat("AudioClips {0}", Resources.FindObjectsOfTypeAll<AudioClip>().Length);

        //Filter out common types
        Dictionary<Type, int> remainingTypes = new Dictionary<Type, int>(25);
        foreach (UnityEngine.Object item in allResources)
        {
            Type key = item.GetType();
            // The comparison is on the exact type, so subclasses such as Texture2D do not match
            // typeof(Texture) and are counted among the remaining types.
            if (key == typeof(Texture) ||
                key == typeof(AudioClip) ||
                key == typeof(Mesh) ||
                key == typeof(Material) ||
                key == typeof(GameObject) ||
                key == typeof(Shader))
            {
                continue;
            }

            // Builds counts per concrete type; three Texture2D objects and one Sprite give
            // {Texture2D: 3, Sprite: 1}.
            if (remainingTypes.ContainsKey(key))
            {
                remainingTypes[key]++;
            }
            else
            {
                remainingTypes.Add(key, 1);
            }
        }

        //Find the difference from the previous set
        if (_previousSet.Count > 0)
        {
            foreach (KeyValuePair<Type, int> remainingType in remainingTypes)
            {
                if (!_previousSet.ContainsKey(remainingType.Key))
                {
                    continue;
                }

                if (_previousSet[remainingType.Key] == remainingType.Value)
                {
                    continue;
                }

                Debug.LogFormat("{0}: \nNew: {1} Previous: {2}", remainingType.Key, remainingType.Value, _previousSet[remainingType.Key]);
            }
        }

        // Replaces the snapshot. The first call therefore prints only totals and seeds the
        // comparison for the next call.
        _previousSet = remainingTypes;
        Debug.Log("<color=magenta>LOGGING COMPLETE...</color>");
    }

    [Category("Memory")]
    [SortAttribute(1)]
    [DisplayName("GC.Collect")]
    public void GCCollect()
    {
        // Runs only a managed garbage collection; freeing unused Unity assets is done separately
        // by Unload Resources.
        GC.Collect();
    }

    [Category("Memory")]
    [SortAttribute(2)]
    [DisplayName("Unload Resources")]
    public void UnloadResources()
    {
        // Schedules the coroutine on the MovementEffects Timing runner and returns at once; the
        // completion message is logged later.
        Timing.RunCoroutine(UnloadResourcesCO());
    }

    private IEnumerator<float> UnloadResourcesCO()
    {
        Debug.Log("<color=magenta>Unloading unused assets...</color>");
        UnityEngine.AsyncOperation async = Resources.UnloadUnusedAssets();
        // Yields 0f on each pass until the asynchronous unload reports isDone, then logs
        // completion.
        while (!async.isDone)
        {
            yield return 0f;
        }

        Debug.Log("<color=magenta>Unused assets have been unloaded</color>");
    }

    ///////////////////////////// ///
    /// Offline Content Management  ///
    /// ///////////////////////////// ///   

    [Category("Offline Content")]
    [DisplayName("Display Offline Content")]
    public void ListPersistantDataContentsRecursive()
    {
        string output = string.Empty;
        // Walks persistentDataPath combined with OFFLINE_ROOT. If that folder is missing, the
        // output stays empty, and the empty text is still logged and shown in the popup.
        RecurseRoot(Path.Combine(Application.persistentDataPath, OfflineContentDownloader.OFFLINE_ROOT), ref output, 0);
        Debug.Log(output);
        Transmitter.instance.Send(new ShowMessageSC(output, "Offline Content", "Popup_GenericDebug"));
    }

    [Category("Offline Content")]
    [DisplayName("Wipe Offline Content")]
    public void DeleteOfflineContentFromDisk()
    {
        OfflineContentDownloader.ResetAndRemoveOfflineContent();
    }

    [Category("Offline Content")]
    [DisplayName("Restart Offline Downloads")]
    public void RestartOfflineContentDownloads()
    {
        Transmitter.instance.Send(new CYDAVIK.OfflineExperience.Synapse.V1.OfflineContentDownloaderRestartSC());
    }

    /// <summary>
    /// Depth-first listing. Each subfolder is written as indent spaces plus "*name", followed by
    /// its direct files at indent+2 with "-", and then its own subfolders at indent+2. Files
    /// sitting directly in the starting folder are not listed. For root/a/x.bin and root/a/b this
    /// gives "*a", "  -x.bin", "  *b".
    /// </summary>
    private static void RecurseRoot(string path, ref string collector, int indent)
    {
        if (!Directory.Exists(path))
        {
            return;
        }


        //Print keys
        var dirs = Directory.GetDirectories(path);
        foreach (string folder in dirs)
        {
            // Appends to the caller's string through ref, so every level of the recursion writes
            // into the same result.
            collector += string.Format("{0}*{1}\n", new string(' ', indent), Path.GetFileName(folder));

            var files = Directory.GetFiles(folder, "*.*", SearchOption.TopDirectoryOnly);
            foreach (string file in files)
            {
                collector += string.Format("{0}-{1}\n", new string(' ', indent + 2), Path.GetFileName(file));
            }

            RecurseRoot(folder, ref collector, indent + 2);
        }
    }

    ///////////////////////////// ///
    /// VideoPlayer                   ///
    /// ///////////////////////////// ///   

    [AttributeUsage(AttributeTargets.Property)]
    public sealed class NumberRangeAttribute : Attribute
    {
        public readonly double Max;
        public readonly double Min;

        public NumberRangeAttribute(double min, double max)
        {
            Min = min;
            Max = max;
        }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public sealed class IncrementAttribute : Attribute
    {
        public readonly double Increment;

        public IncrementAttribute(double increment)
        {
            Increment = increment;
        }
    }

    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Property)]
    public sealed class SortAttribute : Attribute
    {
        public readonly int SortPriority;

        public SortAttribute(int priority)
        {
            SortPriority = priority;
        }
    }

    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Property)]
    public sealed class DisplayNameAttribute : Attribute
    {
        public readonly string Name;

        public DisplayNameAttribute(string name)
        {
            Name = name;
        }
    }

    [SortAttribute(401)]
    [Category("VideoPlayer")]
    public void FinishVideo()
    {
        // Takes the first active VideoPlayer found among loaded objects; it logs an error and
        // stops if there is none.
        CYDAVIK.Video.V1.VideoPlayer player = UnityEngine.Object.FindObjectOfType<CYDAVIK.Video.V1.VideoPlayer>();

        if(player == null)
        {
            Debug.LogError("can't find video player");
            return;
        }

        // Calls the private OnVideoHasEnded through reflection with no arguments. If no such
        // instance method exists, GetMethod returns null and the Invoke line throws.
        MethodInfo mi = player.GetType().GetMethod("OnVideoHasEnded", BindingFlags.NonPublic | BindingFlags.Instance);
        mi.Invoke(player, null);
    }

    /// ///////////////////////////// ///
    /// Crashlytics                   ///
    /// ///////////////////////////// /// 

    [Category("Crashlytics")]
    [SortAttribute(0)]
    [DisplayName("Identifier")]
    public string CrashIdentifier
    {
        get
        {
            return _crashlyticsID;
        }
        set
        {
            _crashlyticsID = value;
        }
    }

    [Category("Crashlytics")]
    [SortAttribute(1)]
    [DisplayName("Set Identifier")]
    public void SetCrashlyticsIdentifier()
    {
        // Uses CrashIdentifier as it stands when the button is pressed.
        Crashlytics.SetUserIdentifier(CrashIdentifier);
    }

    [Category("Crashlytics")]
    [SortAttribute(2)]
    [DisplayName("Log")]
    public void CrashlyticsLog()
    {
        Crashlytics.Log("Crashlytics test message");
    }

    [Category("Crashlytics")]
    [SortAttribute(3)]
    [DisplayName("Non-Fatal")]
    public void CrashlyticsNonFatal()
    {
        try
        {
            // Any exception from ThrowNonFatal is logged to the Unity console and then recorded as
            // a custom exception that carries its stack trace.
            Crashlytics.ThrowNonFatal();
        }
        catch (Exception ex)
        {
            Debug.LogException(ex);
            Crashlytics.RecordCustomException("CrashlyticsNonFatal", "This an exceptional test!", ex.StackTrace);
        }
    }

    [Category("Crashlytics")]
    [SortAttribute(4)]
    [DisplayName("Crash")]
    public void CrashlyticsCrash()
    {
        // Calls Crashlytics.Crash with no try/catch around it, unlike the non-fatal action above.
        Crashlytics.Crash();
    }
}
