/*
 * Keeps the list of open pop-up windows and handles commands from Transmitter.instance: show a
 * message, hide one window, hide all but one, native back presses and navigation requests. Awake
 * makes this object the static instance that survives scene loads, builds a prefab lookup keyed by
 * prefab name, and registers five handlers that OnDestroy removes. A ShowMessageSC is dropped when
 * its unique id matches an open window. Otherwise a coroutine waits for scene loading to end,
 * instantiates the styled prefab and attaches a Window, which joins m_openedWindows through its
 * finished-loading callback. The last registered window receives back presses, and emptying the
 * list broadcasts AllPopupsDestroyedSC. WindowStyleExtensions maps WindowStyle values to bundle
 * prefab names, falling back to a default.
 */
#region using

using System;
using System.Collections.Generic;

using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Core.V1.Scenes;
using CYDAVIK.Error.V1;

using UnityEngine;

#endregion

public class WindowsManager : MonoBehaviour {

    #region Fields
    /// <summary>
    /// When set, Escape presses call this delegate instead of NativeBackButtonPressed;
    /// NativeBackButtonDefault points it at that same method.
    /// </summary>
    public NativeBackDelegate m_native_back_delegate;

    public GameObject m_defaultMessageWindowsInBuild;

    public List<GameObject> m_windowsPrefabInBuild;

    public List<string> m_windowsPrefabNamesForBunldesPreloaded;

    public List<string> m_windowsPrefabNamesForBunldesByRequest;

    public List<GameObject> m_windowsPrefabFromBunldesPreloaded;

    /// <summary>
    /// Parent for shown windows; Awake falls back to this object when it is left unassigned.
    /// </summary>
    public GameObject m_target;

    /// <summary>
    /// Ordered by registration; the last entry is treated as the topmost window when handling back
    /// presses.
    /// </summary>
    protected List<Window> m_openedWindows = new List<Window>();

    #endregion

    /// <summary>
    /// Built from the enum member's name; for example, WindowStyle.DEFAULT gives
    /// "WindowStyle_DEFAULT".
    /// </summary>
    public static string WindowStyleToPrefabName(WindowStyle windowStyle) {
        return "WindowStyle_" + windowStyle;
    }

    /// <summary>
    /// Filled once by InitDictionary and keyed by prefab name; the default prefab is entered first.
    /// </summary>
    private Dictionary<string, GameObject> m_windowsPrefabMap = new Dictionary<string, GameObject>();

    public static WindowsManager instance {
        get;
        private set;
    }

    public bool ContainsOpenWindow(Type windowType) {
        foreach (Window w in m_openedWindows) {
            // Compares exact runtime types, so an open window of a subclass of windowType does not
            // count.
            if (w.GetType() == windowType) {
                return true;
            }
        }

        return false;
    }

    public bool IsThereAnyPopupOpen {
        get { return m_openedWindows.Count > 0; }
    }

    private bool m_popupIsLoading;

    /// <summary>
    /// Indicates if a window is still in the process of being loaded.
    /// </summary>
    public bool popupIsLoading {
        // Becomes true when a coroutine starts building a window. It becomes false when the window
        // reports finished loading or when building it throws.
        get { return m_popupIsLoading; }
    }


    protected virtual void Awake() {
        // Full screen is forced only when no target was assigned, while screen sleep is disabled
        // every time.
        if (m_target == null) {
            m_target = gameObject;
            Screen.fullScreen = true;
        }

        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        instance = this;
        DontDestroyOnLoad(gameObject);

        // The prefab lookup is built before the listeners are added, so any ShowMessageSC handled
        // afterwards can resolve its style.
        InitDictionary();

        Transmitter.instance.AddListener<ShowMessageSC>(HandleSC);

        Transmitter.instance.AddListener<HideAllMessageWindowsSC>(HandleSC);

        Transmitter.instance.AddListener<NativeBackButtonPressedSC>(HandleSC);

        Transmitter.instance.AddListener<NavigationEventRequestedSC>(HandleSC);

        Transmitter.instance.AddListener<HideMessageSC>(HandleSC);
    }

    protected virtual void OnDestroy() {
        Transmitter.instance.RemoveListener<ShowMessageSC>(HandleSC);

        Transmitter.instance.RemoveListener<HideAllMessageWindowsSC>(HandleSC);


        Transmitter.instance.RemoveListener<NativeBackButtonPressedSC>(HandleSC);

        Transmitter.instance.RemoveListener<NavigationEventRequestedSC>(HandleSC);

        Transmitter.instance.RemoveListener<HideMessageSC>(HandleSC);
    }

    /// <summary>
    /// Registers a window when it's first opened, so it is kept track of.
    /// </summary>
    /// <param name="window"></param>
    public void RegisterOpenWindow(Window window) {
        // WindowRegisteredOpenSC is sent only on a window's first registration.
        // PopupInstantiatedSC is sent on every call, repeats included.
        if (m_openedWindows.Contains(window) == false) {
            m_openedWindows.Add(window);
            Transmitter.instance.Send(new WindowRegisteredOpenSC(window));
        }

        Transmitter.instance.Send(new PopupInstantiatedSC());
    }

    public void HandleSC(NavigationEventRequestedSC command) {
        // A navigation request resets the back delegate, so later Escape presses go through
        // NativeBackButtonPressed.
        NativeBackButtonDefault();
    }


    public void HandleSC(NativeBackButtonPressedSC command) {
        // Only the most recently registered window handles the back press; with no window open the
        // command is ignored.
        if (m_openedWindows.Count > 0) {
            m_openedWindows[m_openedWindows.Count - 1].HandleNativeBackButtonPressed();
        }
    }


    public void HandleSC(HideMessageSC com) {
        if (com == null || com.hideThisWindow == null) {
            Debug.LogError("Cannot hide a non-existent  window");
            return;
        }

        com.hideThisWindow.CloseWindowImediately();
    }


    public void HandleSC(HideAllMessageWindowsSC com) {
        Window wndPass = null;
        List<Window> passWindowsChildren = new List<Window>();

        // The spared set is the excepted window plus every Window below it.
        // GetComponentsInChildren also returns the excepted window's own component.
        if (com.exceptThisWindow != null) {
            passWindowsChildren.AddRange(com.exceptThisWindow.transform.GetComponentsInChildren<Window>());
        }

        foreach (Window wnd in m_openedWindows) {
            // If exist Except Window and the currentWindow is
            // different from Except Window, Close Window
            if (wnd != com.exceptThisWindow && !passWindowsChildren.Contains(wnd)) {
                wnd.CloseWindowImediately();
                continue;
            } else {
                // wndPass records that a spared window was found in the list. It always holds the
                // excepted window itself, even when the match was one of its children.
                wndPass = com.exceptThisWindow;
            }
        }

        // There window left be closerd
        // Close All != Only One Window
        if (m_openedWindows.Count > 0 && wndPass == null ||  // Close everyone window without exceptThisWindow
            m_openedWindows.Count > 1 && wndPass != null) // Close everyone window but not the exceptThisWindow
        {
            // Since && binds tighter than ||, this runs when windows were closed. For example,
            // three open windows with one spared gives 3 > 1, so the list is cleared and only the
            // excepted window is added back. A lone spared window gives 1 > 1, which is false, so
            // nothing changes.
            Transmitter.instance.Send(new AllPopupsDestroyedSC());

            m_openedWindows.Clear();

            if (wndPass != null) {
                m_openedWindows.Add(wndPass);
            }
        }

        OnHideAllMessageWindowsReceived(com);
    }

    /// <summary>
    /// Handles the SendCommand.ShowMessage command.
    /// Creates the window as a child of the WindowSystem and initializes it with the given parameters.
    /// </summary>
    public void HandleSC(ShowMessageSC com) {
        // Do not show windows which are not unique
        string uid = Window.GenerateUniqueId(com.title, com.message, com.windowStyle);

        // The id is built only from title, message and style, so two messages that differ only in
        // callbacks, labels or images count as duplicates.
        if (IsUniqueWindowAlreadyOpen(uid)) {
            Debug.LogWarning("You can not show duplicated windows. " +
                             "Tried to open window with id: " + uid);
            return;
        }

        StartCoroutine(WaitForSceneToFinishLoadingAndShowMessage(com));
    }

    private System.Collections.IEnumerator WaitForSceneToFinishLoadingAndShowMessage(ShowMessageSC com) {
        Debug.LogWarning("WindowsManager: Pausing ShowMessageSC until SceneLoader.instance.IsLoadingProcessActive has finished.");

        // Polls once per frame until the scene loader reports no active loading process.
        while (SceneLoader.instance.IsLoadingProcessActive) {
            yield return null;
        }

        m_popupIsLoading = true;

        GameObject wndObj = CreateObjectForMessage(com.windowStyle);


        Window wnd = wndObj.GetComponent<Window>();

        try {
            // Moves the window from the manager's transform, where CreateObjectForMessage placed
            // it, to under m_target while keeping local layout, then centres it.
            wndObj.transform.SetParent(m_target.transform, false);

            wndObj.transform.localPosition = Vector3.zero;

            // A Window already on the prefab is used as is. Otherwise controllerType is added and
            // only then receives com.arguments, or a plain Window is added when no type is given.
            if (wnd == null) {
                if (com.controllerType != null) {
                    wnd = wndObj.AddComponent(com.controllerType) as Window;

                    if (com.arguments != null) {
                        wnd.HandleArguments(com.arguments);
                    }
                } else {
                    wnd = wndObj.AddComponent<Window>();
                }
            }

            // Through this callback, OnFinishedLoadingWindow clears the loading flag and adds the
            // window to m_openedWindows.
            wnd.finishedLoadingCallback = OnFinishedLoadingWindow;

            wnd.InitAndShowWidow(com.title, com.message, com.windowStyle, com.callbackAction, com.lables, com.images,
                com.blockClose);

            wnd.uniqueId = Window.GenerateUniqueId(com.title, com.message, com.windowStyle);
            OnShowMessageReceived(com, wndObj);
        } catch (Exception ex) {
            Debug.LogException(ex);

            // The loading flag is reset directly so it does not stay true after a failed build.
            m_popupIsLoading = false;

            if (wnd != null) {
                // CloseWindowImediately will call OnWindowClosed which will take care of cleaning up the
                // window reference. We also want to execute the failure callback.
                wnd.CloseWindowImediately();
            } else {
                // This case really shouldn't happen.
                Destroy(wndObj);
            }
        }
    }

    private void OnFinishedLoadingWindow(Window window) {
        m_popupIsLoading = false;
        RegisterOpenWindow(window);
    }


    protected virtual void OnShowMessageReceived(ShowMessageSC command, GameObject wndObj) {
    }


    protected virtual void OnHideAllMessageWindowsReceived(HideAllMessageWindowsSC command) {
    }

    protected virtual void OnAllWindowsClose() {
    }

    /// <summary>
    /// Removes the object from list of open windows.
    /// </summary>
    /// <param name="wnd"></param>
    public void OnWindowsClosed(Window wnd) {
        // Windows that are not in the list are ignored, so a repeated or unregistered close sends
        // nothing.
        if (m_openedWindows.Contains(wnd) == false) {
            return;
        }

        m_openedWindows.Remove(wnd);

        // AllPopupsDestroyedSC and the OnAllWindowsClose hook fire only when the last window is
        // removed.
        if (m_openedWindows.Count == 0) {
            Transmitter.instance.Send(new AllPopupsDestroyedSC());
            OnAllWindowsClose();
        }
    }

    /// <summary>
    /// Check if a window with the specified unique id is already opened.
    /// </summary>
    /// <param name="uid"></param>
    /// <returns></returns>
    public bool IsUniqueWindowAlreadyOpen(string uid) {
        // A null id logs an error and reports the window as not open, so the caller goes on to
        // show it.
        if (uid == null) {
            Debug.LogError("wnd uid cannot be null");
            return false;
        }

        foreach (Window wnd in m_openedWindows) {
            if (uid == wnd.uniqueId) {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Creates the GameObject for the message.
    /// </summary>
    /// <returns>The object for message.</returns>
    private GameObject CreateObjectForMessage(string windowsStyle = null) {
        // A null style uses the default prefab. GetPrefabForWindowsByStyle also falls back to the
        // default for an unknown style, after logging an error.
        GameObject windowsPrefabSelected = m_defaultMessageWindowsInBuild;

        if (windowsStyle != null) {
            windowsPrefabSelected = GetPrefabForWindowsByStyle(windowsStyle);
        }


        GameObject msg = Instantiate(windowsPrefabSelected);

        // UI windows keep their local layout under this transform. Other windows are parented by
        // assignment, which keeps their world position.
        if (msg.GetComponent<RectTransform>() != null) {
            msg.GetComponent<RectTransform>().SetParent(transform, false);
        } else {
            msg.transform.parent = transform;
        }

        return msg;
    }

    private GameObject GetPrefabForWindowsByStyle(string windowsStyle) {
        if (m_windowsPrefabMap.ContainsKey(windowsStyle)) {
            return m_windowsPrefabMap[windowsStyle];
        }
        Debug.LogError("No this style for windows = " + windowsStyle + " So return default windows");
        return m_defaultMessageWindowsInBuild;
    }

    private void InitDictionary() {
        m_windowsPrefabMap.Add(string.Empty, m_defaultMessageWindowsInBuild);

        foreach (GameObject windowsPrefab in m_windowsPrefabInBuild) {
            // Entries are keyed by prefab name. Null prefabs and names already present are skipped
            // with the same warning, so the first prefab with a given name wins.
            if (windowsPrefab != null && !m_windowsPrefabMap.ContainsKey(windowsPrefab.name)) {
                m_windowsPrefabMap.Add(windowsPrefab.name, windowsPrefab);
            } else {
                Debug.LogWarning("Null object in windows prefab map in windows manager.");
            }
        }
    }

    protected virtual void Update() {
        // Escape stands in for the Android back key and is also checked in the Windows editor. A
        // custom delegate takes priority over the default handler.
        if (Application.platform == RuntimePlatform.Android ||
            Application.platform == RuntimePlatform.WindowsEditor) {
            // This is to handle event from android back button only.
            if (Input.GetKeyDown(KeyCode.Escape)) {
                if (m_native_back_delegate != null) {
                    m_native_back_delegate();
                } else {
                    NativeBackButtonPressed();
                }
            }
        }
    }

    protected virtual void NativeBackButtonPressed() {
        // In the "OfflineContentInit" scene a different command is sent, so the window list's back
        // handling does not receive that press.
        if (!SceneLoader.instance.currentSceneName.Equals("OfflineContentInit")) {
            Transmitter.instance.Send(new NativeBackButtonPressedSC());
        } else {
            Transmitter.instance.Send(new NativeOfflineContentBackButtonPressedSC());
        }
    }

    public delegate void NativeBackDelegate();

    public virtual void NativeBackButtonDefault() {
        m_native_back_delegate = NativeBackButtonPressed;
    }
}

public static class WindowStyleExtensions {
    /// <summary>
    /// Built lazily on the first ToPrefabName call; each call to Init rebuilds it from scratch.
    /// </summary>
    public static Dictionary<WindowStyle, string> windowsStylePrefabBundleNameMap = null;

    public static void Init() {
        windowsStylePrefabBundleNameMap = new Dictionary<WindowStyle, string>();
        windowsStylePrefabBundleNameMap.Add(WindowStyle.DEFAULT, "defaultStyle");
        windowsStylePrefabBundleNameMap.Add(WindowStyle.DARK_BLUE_YES_NO, "darkBuleYesNoNoImages");
        windowsStylePrefabBundleNameMap.Add(WindowStyle.LIGHT_BLUE_OK, "lightBlueOkNoImages");
        windowsStylePrefabBundleNameMap.Add(WindowStyle.DEFAULT_WHITE_OK, "defaultStyleWhiteOk");
        windowsStylePrefabBundleNameMap.Add(WindowStyle.LIGHT_BLUE_YES_NO, "lightBlueYesNo");
        windowsStylePrefabBundleNameMap.Add(WindowStyle.WITH_MOUSE_OK, "withMouseOk");
    }

    public static string ToPrefabName(this WindowStyle windowStyle) {
        if (windowsStylePrefabBundleNameMap == null) {
            Init();
        }

        string result = null;

        // Unknown values are reported through ErrorHandler and mapped to "defaultStyle", the same
        // name that DEFAULT maps to.
        if (windowsStylePrefabBundleNameMap.TryGetValue(windowStyle, out result)) {
            return result;
        }
        ErrorHandler.TrackError(ErrorCategory.CAN_NOT_RECOGNIZE_RES, "CannotFindWindowsStyleByEnumWindowStyle", windowStyle.ToString(), "so_use_defaultStyle", "stack");
        return "defaultStyle";
    }
}
