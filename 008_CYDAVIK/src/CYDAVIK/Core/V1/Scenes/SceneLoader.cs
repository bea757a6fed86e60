/*
 * Routes navigation requests to a Unity scene, a webview path or a popup, and keeps the
 * bookkeeping needed for going back. Awake registers HandleSC for NavigationEventRequestedSC, so
 * each request flows DoLoadScene → SceneMapper.Map → SceneChecker.Check → FinishChangingScene.
 * FinishChangingScene records the outgoing scene, publishes the new parameters and then starts
 * LoadScene or opens a popup. LoadScene runs the SceneManagerLoad coroutine, which reorients
 * through an empty scene when needed and then either loads a Unity scene or hands a '/'-prefixed
 * path to the webview. One loading flag, set in LoadScene and cleared by TurnOffLoadingFlag when
 * the completion callback runs, makes DoLoadScene and LoadScene refuse new requests until the
 * current one finishes.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using System;
using Fabric.Crashlytics;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using CYDAVIK.Core.V1.Settings;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Deeplink.V1;
using CYDAVIK.UI.V1;
using CYDAVIK.DalneTia.UserData;
using CYDAVIK.WebServices.V1;
using CYDAVIK.DalneTia.Popups;
using CYDAVIK.DalneTia.Webview;

namespace CYDAVIK.Core.V1.Scenes
{
    public class SceneLoader : MonoBehaviour
    {
        UnityEngine.GameObject m_loadingScreen;

        public const string PARENT_HOMEPAGE = "ParentHomepage";

        private readonly string TRANSITION_OVERLAY_PREFAB_NAME = "LoadingScreenOverlayCanvas";
        private readonly string SCENE_KEY = "scene";
        private readonly string IS_BACK_EVENT_KEY = "isBackEvent";

        public static readonly string CONTAINER_NAME = "SceneLoaderContainer";
        public static readonly string SCENES_FILENAME = "scenes";

        /// <summary>
        /// Assigned in Awake, and a later instance overwrites it with only a warning, so the last
        /// loader to wake wins.
        /// </summary>
        public static SceneLoader instance { get; private set; }
        private List<string> m_unityScenes;

        protected TransitionScreen m_transitionScreen;

        public delegate void OnLoadEventDelegate();

        /// <summary>
        /// Parameters of the scene being shown. It is null until the first FinishChangingScene, and
        /// after that call it always holds at least the "game_engine" key.
        /// </summary>
        public Dictionary<string, string> navigateParameters { get; private set; }
        public SerializableObject navigateParametersObject { get; private set; }

        /// <summary>
        /// Names checked by IsSceneInResetScenes; AddStackResetScene keeps empty names and
        /// duplicates out.
        /// </summary>
        private List<string> m_stackResetScenes = new List<string>();

        private Coroutine m_loadRoutine;

        public bool isBackEvent { get; private set; }

        /// <summary>
        /// The scene that was current before the latest stacked navigation. ClearLastScenes resets
        /// this field and m_lastUnitySceneName to empty.
        /// </summary>
        private string m_lastSceneName;
        /// <summary>
        /// The pre-mapping name of the latest stacked target whose mapped value does not start with
        /// '/'.
        /// </summary>
        private string m_lastUnitySceneName;

        /// <summary>
        /// LoadScene sets this as soon as a load starts, not when it ends, so during a load it
        /// already names the target.
        /// </summary>
        private string m_currentSceneName;
        public string currentSceneName
        {
            get { return m_currentSceneName; }
        }
        public string LastSceneName
        {
            get { return m_lastSceneName; }
        }
        public string LastUnitySceneName
        {
            get { return m_lastUnitySceneName; }
        }

        private ActionStack m_actionStack;
        /// <summary>
        /// True from LoadScene until TurnOffLoadingFlag runs; while it is set, DoLoadScene and
        /// LoadScene reject new requests.
        /// </summary>
        private bool m_isLoadingProcessActive;
        /// <summary>
        /// Becomes true once a request targets UserDataManager's go-to location; nothing in this
        /// class sets it back to false.
        /// </summary>
        private bool m_canGoBack = false;
        public void ClearActionStack()
        {
            m_actionStack.ClearActionStack();
        }
        public void AddActionIntoStack(CYDAVIK.Core.Synapse.V1.ISynapseReversalCommand command)
        {
            m_actionStack.AddActionIntoStack(command);
        }
        public void ClearLastScenes()
        {
            m_lastSceneName = string.Empty;
            m_lastUnitySceneName = string.Empty;
        }
        public bool IsLoadingProcessActive
        {
            get { return m_isLoadingProcessActive; }
        }

        private SceneType m_sceneType;
        private string m_sceneNameUnparsed;

        /// <summary>
        /// Reset to false on each request that gets past the busy checks. FinishChangingScene then
        /// sets it for MAPPED or URL targets that contain "NonMemberHomePage" or
        /// "SubscriptionPage".
        /// </summary>
        public bool isNonMember;
        public void DoLoadScene(NavigationEventRequestedSC command)
        {
            if (command == null)
            {
                Debug.LogWarning("LoadScene prevented: command is null");
                return;
            }

            // A payload without an engine type picks the target itself: a URL containing "html5",
            // "https:/" or "http:" becomes the scene, and otherwise the payload's type does.
            if (command.payload != null)
            {
                if (string.IsNullOrEmpty(command.payload.m_engineType))
                {
                    string url = command.payload.m_url;
                    if(!string.IsNullOrEmpty(url) && (url.Contains("html5") || url.Contains("https:/") || url.Contains("http:")))
                    {
                        command.m_scene = command.payload.m_url;
                    }
                    else
                    {
                        command.m_scene = command.payload.m_type;
                    }
                }
            }

            // Keeps the name as first requested, before the location map or SceneMapper below
            // rewrite m_scene.
            if (command.m_originalSceneName == null)
            {
                command.m_originalSceneName = command.m_scene;
            }
            // Requests that arrive while a popup or another scene is loading are dropped rather
            // than queued, and m_doNotStack is set on the command before returning.
            if(WindowsManager.instance.popupIsLoading)
            {
                command.m_doNotStack = true;
                return;
            }
            if (IsLoadingProcessActive)
            {
                command.m_doNotStack = true;
                return;
            }
            
            if(command.m_scene == UserDataManager.instance.GetUserGoToLocation())
            {
                m_canGoBack = true;
            }

            isNonMember = false;
            // Aliases in MWSDataCache.m_locationMap are resolved first, so SceneMapper sees the
            // alias target rather than the alias.
            if(MWSDataCache.m_locationMap.ContainsKey(command.m_scene))
            {
                command.m_scene = MWSDataCache.m_locationMap[command.m_scene];
            }

            // Map rewrites command.m_scene and may add parameters, so the pre-mapping name is
            // saved here for StackScene and for the crash keys in SceneManagerLoad.
            m_sceneNameUnparsed = command.m_scene;
            m_sceneType = SceneMapper.instance.Map(ref command);
            // A failed check ends the request with only a log message. The loading flag was never
            // set, so later requests are not blocked.
            if(SceneChecker.instance.Check(command))
            {
                FinishChangingScene(command);
            }
            else
            {
                Debug.Log("Scene Check failed");
            }
        }
        private void FinishChangingScene(NavigationEventRequestedSC command)
        {
            // StackScene must see the pre-mapping name, so the mapped name is swapped out for that
            // call and put back right after it.
            string onCompleteScene = command.m_scene;
            command.m_scene = m_sceneNameUnparsed;

            // This has to run before navigateParameters is replaced below, so that
            // command.m_lastParameters captures the outgoing scene's parameters.
            StackScene(command);
            command.m_scene = onCompleteScene;

            navigateParameters = command.m_parameters;
            navigateParametersObject = command.m_serializableParameters;
            
            Transmitter.instance.Send<HideAllMessageWindowsSC>(new HideAllMessageWindowsSC());
            Transmitter.instance.Send<NavigationEventHandledSC>(new NavigationEventHandledSC(command.m_scene, command.payload, true));

            if(navigateParameters == null)
            {
                navigateParameters = new Dictionary<string, string>();
            }
            // command.location is written under "game_engine" on every navigation and overwrites
            // any value the request carried.
            navigateParameters["game_engine"] = command.location;

            // Subclass hook. It sees the dictionary after "game_engine" has been set and before
            // loading starts.
            HandleNavigateParameters(navigateParameters);

            // UNITY, MAPPED and URL targets all go through LoadScene. UNKNOWN and any other value
            // open a popup named by the scene string instead, which leaves the loading flag
            // untouched.
            switch (m_sceneType)
            {
                case SceneType.UNITY:
                    LoadScene(command.m_scene, command.OnComplete);
                    break;

                case SceneType.MAPPED:
                    if(command.m_scene.Contains("NonMemberHomePage") || command.m_scene.Contains("SubscriptionPage"))
                    {
                        isNonMember = true;
                    }
                    LoadScene(command.m_scene, command.OnComplete);
                    break;

                case SceneType.URL:

                    if(command.m_scene.Contains("NonMemberHomePage") || command.m_scene.Contains("SubscriptionPage"))
                    {
                        isNonMember = true;
                    }
                    Debug.Log("SceneLoader: URL \"" + command.m_scene + "\" could not be found in scene-mappings.");
                    LoadScene(command.m_scene, command.OnComplete);
                    break;

                case SceneType.UNKNOWN:
                    Debug.LogError("\"" + command.m_scene + "\" could not be found in scene-mappings, and is also not a valid URL.");
                    OpenPopup(command.m_scene);
                    break;

                default:
                    OpenPopup(command.m_scene);
                    break;
            }

            // Called for every branch of the switch, popups included, right after the load starts
            // rather than when it finishes.
            if(SceneLoadedActionHandler.instance != null)
            {
                SceneLoadedActionHandler.instance.SceneLoaded(command);
            }
        }

        /// <summary>
        /// Commands with m_doNotStack skip this entirely. When the webview should be visible, the
        /// last scene is recorded as its current URL and no last parameters are stored.
        /// </summary>
        private void StackScene(NavigationEventRequestedSC command)
        {
            Debug.Log("StackScene " + Time.time);
            if (!command.m_doNotStack)
            {
                if (UnityWebviewController.instance.ShouldWebviewCurrentlyBeVisible())
                {
                    command.m_lastScene = UnityWebviewController.instance.m_Webview.currentUrl;
                }
                else
                {
                    command.m_lastScene = m_currentSceneName;
                    command.m_lastParameters = navigateParameters;
                }
                Debug.Log("command.m_scene = "+command.m_scene + " " + Time.time);
                // A mapped value starting with '/' is a webview path, and only other targets
                // update m_lastUnitySceneName. For example, if "Shop" maps to "/shop", navigating
                // to "Shop" leaves m_lastUnitySceneName unchanged.
                string mapValue = SceneMapper.instance.GetMappedValue(command.m_scene);
                if (!mapValue.StartsWith("/"))
                {
                    m_lastUnitySceneName = command.m_scene;
                }
                // m_currentSceneName still names the outgoing scene at this point, because
                // LoadScene has not run yet.
                m_lastSceneName = m_currentSceneName;
            }
        }

        /// <summary>
        /// Returns true when either the raw name or its mapped value was registered, so registering
        /// either form is enough.
        /// </summary>
        public bool IsSceneInResetScenes(string sceneName)
        {
            string mappedString = SceneMapper.instance.GetMappedValue(sceneName);
            return m_stackResetScenes.Contains(sceneName) || m_stackResetScenes.Contains(mappedString);
        }
        protected virtual void HandleNavigateParameters(Dictionary<string, string> navigateParameters)
        {

        }
        public void HandleSC(NavigationEventRequestedSC parameters)
        {
            DoLoadScene(parameters);
        }
        /// <summary>
        /// Returns false without queuing while a popup or a scene load is in progress. The flag set
        /// below is cleared only through TurnOffLoadingFlag.
        /// </summary>
        public bool LoadScene(string sceneName, Action onComplete = null)
        {
            if(WindowsManager.instance.popupIsLoading)
            {
                return false;
            }
            if (IsLoadingProcessActive)
            {
                return false;
            }
            m_isLoadingProcessActive = true;
            if (onComplete != null)
            {
                // Appending to the multicast delegate keeps the caller's callback first and runs
                // TurnOffLoadingFlag after it.
                onComplete += TurnOffLoadingFlag;
            }
            else
            {
                onComplete = TurnOffLoadingFlag;
            }
            
            StartCoroutine(SceneManagerLoad(sceneName, onComplete));
            m_currentSceneName = sceneName;
            return true;
        }

        /// <summary>
        /// Hook that runs after a Unity scene finishes loading and before onComplete. It is not
        /// called for '/'-prefixed webview paths.
        /// </summary>
        protected virtual void InternalOnComplete(string sceneName)
        {

        }
        
        /// <summary>
        /// Besides clearing the flag, this asks DeepLinkReceiver to deliver any deep link queued
        /// for the scene that is now current.
        /// </summary>
        private void TurnOffLoadingFlag()
        {
            m_isLoadingProcessActive = false;
            DeepLinkReceiver.Instance.CheckForQueuedMessageOnThisScene(currentSceneName);
        }
        /// <summary>
        /// Clears the flag whenever the component is disabled, so the flag does not stay set
        /// afterwards.
        /// </summary>
        private void OnDisable()
        {
            TurnOffLoadingFlag();
        }

        /// <summary>
        /// Stores the target name, the pre-mapping name and the last scene as Crashlytics keys. It
        /// then shows the progress indicator and blanks the webview before anything changes.
        /// </summary>
        private System.Collections.IEnumerator SceneManagerLoad(string sceneName, Action onComplete)
        {
            Crashlytics.SetKeyValue("sceneName",sceneName);
            Crashlytics.SetKeyValue("sceneNameUnparsed", m_sceneNameUnparsed);
            Crashlytics.SetKeyValue("lastSceneName", m_lastSceneName);
            LoadingIndicatorHandler.instance.ShowProgressIndicator(true, "SceneLoader");
            Transmitter.instance.Send<LoadBlankAndHideWebviewSC>(new LoadBlankAndHideWebviewSC());

            yield return ReOrient(sceneName);

            // '/'-prefixed paths go to the webview through LoadWebviewSceneSC. The completion
            // callback, and with it the clearing of the loading flag, travels with that command.
            if (sceneName.StartsWith("/"))
            {
                Transmitter.instance.Send<LoadWebviewSceneSC>(new LoadWebviewSceneSC(sceneName) { OnComplete = onComplete });
            }
            else
            {
                AsyncOperation asyncLoad = SceneManager.LoadSceneAsync(sceneName);
                yield return new WaitUntil(() => asyncLoad.isDone);
                InternalOnComplete(sceneName);
                if (onComplete != null)
                {
                    onComplete();
                }
            }

            // For webview paths this runs right after the command is sent, not after the page has
            // loaded.
            LoadingIndicatorHandler.instance.ShowProgressIndicator(false, "SceneLoader");
        }
        /// <summary>
        /// When the target needs a different orientation, "EmptySceneForLoading" is loaded first
        /// and the orientation is changed while it is active. The routine then waits one more
        /// frame.
        /// </summary>
        private System.Collections.IEnumerator ReOrient(string sceneName)
        {
            if (!OrientationManager.Instance.IsSceneInCorrectOrientation(sceneName))
            {
                AsyncOperation asyncLoad = SceneManager.LoadSceneAsync("EmptySceneForLoading");
                yield return new WaitUntil(() => asyncLoad.isDone);

                yield return OrientationManager.Instance.SetOrientationForScene(sceneName);
                yield return null;
            }
        }
        public void AddToStackResetScenes(List<string> inScenes)
        {
            if (inScenes == null)
            {
                Debug.LogError("List of stack reset scenes cannot be null.");
                return;
            }
            foreach (string scene in inScenes)
            {
                AddStackResetScene(scene);
            }
        }
        
        /// <summary>
        /// Ignores null or empty names and duplicates, and creates the list if it is null.
        /// </summary>
        public void AddStackResetScene(string inScene)
        {
            if (String.IsNullOrEmpty(inScene))
            {
                Debug.LogError("Cannot add a scene with an empty name or null to stack reset scenes.");
                return;
            }

            if (m_stackResetScenes == null)
            {
                m_stackResetScenes = new List<string>();
            }


            if (!m_stackResetScenes.Contains(inScene))
            {
                m_stackResetScenes.Add(inScene);
            }
        }

        public bool CanGoBack()
        {
            return m_canGoBack;
        }

        /// <summary>
        /// Needs navigateParameters to exist, which is only true after the first
        /// FinishChangingScene; a key that is already present is overwritten.
        /// </summary>
        public void UpdateNavigateParameters(string key, string value)
        {
            navigateParameters[key] = value;
        }
        /// <summary>
        /// ActionStack has to sit on the same GameObject, because ClearActionStack and
        /// AddActionIntoStack call the component fetched here.
        /// </summary>
        void Awake()
        {

            if (instance != null)
            {
                Debug.LogWarning("More than one SceneLoader found. No good can come of this");
            }
            instance = this;
            
            m_actionStack = gameObject.GetComponent<ActionStack>();
            Transmitter.instance.AddListener<NavigationEventRequestedSC>(HandleSC);
        }
        /// <summary>
        /// Removes the listener added in Awake, so a destroyed loader stops receiving navigation
        /// requests.
        /// </summary>
        private void OnDestroy()
        {
            Transmitter.instance.RemoveListener<NavigationEventRequestedSC>(HandleSC);
        }
        /// <summary>
        /// Static, so callers can open a popup without an instance; all it does is send
        /// OpenPopupSC.
        /// </summary>
        public static void OpenPopup(string popup)
        {
            Transmitter.instance.Send<OpenPopupSC>(new OpenPopupSC(popup));
        }
    }
}
