/*
 * An on-screen IMGUI test panel for asset bundles. A row of buttons picks the default bundle
 * source, puts that source's bundle-info text into a scrollable window and rebuilds the shell and
 * shopping-plaza loaders. A column of preset buttons rewrites the user language, country,
 * resolution and testing variant, then does the same rebuild. OnGUI draws the buttons every frame
 * and then the two windows while their flags are on. Other buttons report a plain test error,
 * report one with a caught exception, or clear Unity's download cache.
 */
using UnityEngine;
using CYDAVIK.Assets.V2;

using CYDAVIK.DalneTia.Shell;

namespace CYDAVIK.Assets.V2
{
    public class AssetBundleTestGui : MonoBehaviour
    {
        /// <summary>
        /// Text shown in the bundle list window; the Load*Info methods set it and that window's
        /// Clear button empties it.
        /// </summary>
        private string content = string.Empty;
        // The hotkey to show or hide the bundle list window.
        public KeyCode toggleKey = KeyCode.BackQuote;
        /// <summary>
        /// Both windows read and write this one value, so scrolling either one moves the stored
        /// offset for both.
        /// </summary>
        private Vector2 scrollPosition;
        // Whether to show the window or not.
        private bool show = true;

        private bool collapse;

        // GUI Area defined by screen width and height.
        private Rect windowRect = new Rect(30, 30, Screen.width - (30 * 2), Screen.height - (30 * 2));

        // Title for window.
        private Rect titleBarRect = new Rect(0, 0, 10000, 20);
        private GUIContent clearLabel = new GUIContent("Clear", "Clear the contents of the console.");
        private GUIContent collapseLabel = new GUIContent("Collapse", "Hide repeated messages.");

        /// <summary>
        /// Row pitch for ShowVariant: row n is drawn at y = 30 * n.
        /// </summary>
        const int margin = 30;


        private string contentConf = string.Empty;
        private bool showConf = true;
        private Rect windowRectConf = new Rect(30, 30, Screen.width - (30 * 2), Screen.height - (30 * 2));

        /// <summary>
        /// The last loader objects that ReloadTestShell created, kept so the next reload can
        /// destroy them.
        /// </summary>
        public GameObject m_shellLoader;
        public GameObject m_shopingPlazalLoader;

        /// <summary>
        /// The toggle key (backquote by default) and the "list" button flip the same flag.
        /// </summary>
        void Update()
        {
            if (Input.GetKeyDown(toggleKey))
            {
                show = !show;
            }
        }


        /// <summary>
        /// The placeholder is replaced within the same call, before the windows draw, unless a step
        /// in between throws. The shell is rebuilt while the previous default source is still set,
        /// and the new source becomes the default only after its info storage is fetched.
        /// </summary>
        private void LoadSandBoxInfo()
        {
            content = "try load from sanbox...";
            ReloadTestShell();
            content = AssetBundleVariantSelector.instance.GetOrLoadBundleInfoStorage(AssetSourceType.BUNDLE_FROM_MY_SANDBOX).content;
            AssetPathConfig.instance.SetCurrentDefaultSource(AssetSourceType.BUNDLE_FROM_MY_SANDBOX);
        }

        /// <summary>
        /// Same sequence as LoadSandBoxInfo, with the CDN source.
        /// </summary>
        private void LoadCDNInfo()
        {
            content = "try load from server...";
            ReloadTestShell();
            content = AssetBundleVariantSelector.instance.GetOrLoadBundleInfoStorage(AssetSourceType.BUNDLE_FROM_CDN).content;
            AssetPathConfig.instance.SetCurrentDefaultSource(AssetSourceType.BUNDLE_FROM_CDN);
        }

        /// <summary>
        /// Same sequence as LoadSandBoxInfo, with the local repository source.
        /// </summary>
        private void LoadLocalInfo()
        {
            content = "try load from local storage...";
            ReloadTestShell();
            content = AssetBundleVariantSelector.instance.GetOrLoadBundleInfoStorage(AssetSourceType.BUNDLE_FROM_LOCAL_REPOSITORY).content;
            AssetPathConfig.instance.SetCurrentDefaultSource(AssetSourceType.BUNDLE_FROM_LOCAL_REPOSITORY);
        }

        /// <summary>
        /// Fetches no info storage; only the message and the default source change, the source
        /// after the rebuild.
        /// </summary>
        private void SelectPrefabAssetBundleSource()
        {
            content = "Prefabs have no manifest for bundles only. So co content not avalable for option PREFAB_FOR_BUNDLE_ONLY ...";
            ReloadTestShell();
            AssetPathConfig.instance.SetCurrentDefaultSource(AssetSourceType.PREFAB_FOR_BUNDLE_ONLY);
        }

        /// <summary>
        /// Draws the top rows: source buttons at y 0, with the current default tinted yellow and
        /// the others white, then the error and cache buttons at y 60 and 90 in red. GUI.color is
        /// still red on return, and OnGUI sets it back to white.
        /// </summary>
        private void ShowSelectSource()
        {
            GUI.color = Color.green;
            if (GUI.Button(new Rect(0, 0, 90, 30), "reload"))
            {
                ReloadTestShell();
            }
            if (GUI.Button(new Rect(0, 30, 60, 30), "list"))
            {
                show = !show;
            }
            if (GUI.Button(new Rect(30, 30, 90, 30), "conf"))
            {
                showConf = !showConf;
            }

            GUI.color = AssetPathConfig.instance.GetCurrentDefaultSource() == AssetSourceType.BUNDLE_FROM_MY_SANDBOX ? Color.yellow : Color.white;
            if (GUI.Button(new Rect(90, 0, 90, 30), "sandbox"))
            {
                LoadSandBoxInfo();
            }

            GUI.color = AssetPathConfig.instance.GetCurrentDefaultSource() == AssetSourceType.BUNDLE_FROM_CDN ? Color.yellow : Color.white;
            if (GUI.Button(new Rect(180, 0, 90, 30), "server"))
            {
                LoadCDNInfo();
            }

            GUI.color = AssetPathConfig.instance.GetCurrentDefaultSource() == AssetSourceType.BUNDLE_FROM_LOCAL_REPOSITORY ? Color.yellow : Color.white;
            if (GUI.Button(new Rect(270, 0, 90, 30), "local"))
            {
                LoadLocalInfo();
            }

            GUI.color = AssetPathConfig.instance.GetCurrentDefaultSource() == AssetSourceType.PREFAB_FOR_BUNDLE_ONLY ? Color.yellow : Color.white;
            if (GUI.Button(new Rect(360, 0, 90, 30), "prefab"))
            {
                SelectPrefabAssetBundleSource();
            }

            GUI.color = Color.red;
            if (GUI.Button(new Rect(0, 60, 90, 30), "error 1"))
            {
                SendError1();
            }
            if (GUI.Button(new Rect(90, 60, 90, 30), "error 2"))
            {
                SendError2();
            }

            if (GUI.Button(new Rect(0, 90, 90, 30), "clear cache"))
            {
                // The bool that Caching.ClearCache returns is ignored, so the panel shows no sign
                // of whether the clear happened.
                Caching.ClearCache();
            }
        }

        void FunctionWithNullReferenceException_1()
        {
            FunctionWithNullReferenceException_2();
        }

        void FunctionWithNullReferenceException_2()
        {
            FunctionWithNullReferenceException_3();
        }

        /// <summary>
        /// Calls IsFileExist through a null reference; any exception it raises passes back through
        /// the two helpers above to SendError2.
        /// </summary>
        void FunctionWithNullReferenceException_3()
        {
            AssetInfoStorage nullInstance = null;
            nullInstance.IsFileExist("test send report on NullReferenceExption");
        }

        void SendError1()
        {
            // The cast gives null the type string for overload resolution, where the same call in
            // SendError2 passes an Exception.
            CYDAVIK.Error.V1.ErrorHandler.TrackError(CYDAVIK.Error.V1.ErrorCategory.TEST, "test simple error", "test test", "no_message", (string)null);
        }

        void SendError2()
        {
            try
            {
                // An exception from this chain is caught and reported with its call stack instead
                // of propagating into OnGUI.
                FunctionWithNullReferenceException_1();
            }
            catch (System.Exception e)
            {
                CYDAVIK.Error.V1.ErrorHandler.TrackError(CYDAVIK.Error.V1.ErrorCategory.TEST, "test error with exception callstack", "test error", "no_message", e);
            }
        }

        /// <summary>
        /// DestroyImmediate removes the old objects now rather than at the end of the frame, so the
        /// new loaders never coexist with the old ones. GameObject.Find sees only active objects,
        /// so an inactive clone is left in place. Both selections write existedBundle, so the label
        /// ends up showing the shopping-plaza result.
        /// </summary>
        private void ReloadTestShell()
        {
            if (m_shellLoader != null)
            {
                GameObject.DestroyImmediate(m_shellLoader);
            }

            var t_oldShell = GameObject.Find("ShellUI(Clone)");
            if (t_oldShell != null)
            {
                GameObject.DestroyImmediate(t_oldShell);
            }

            m_shellLoader = new GameObject();
            m_shellLoader.name = "ShellLoader";
            // The bundle is selected before the loader component is added; AddComponent runs the
            // new component's Awake immediately.
            existedBundle = AssetBundleVariantSelector.instance.SelectBundleName("ShellUI", null, AssetSourceType.REGULAR);
            m_shellLoader.AddComponent<ShellLoader>();


            //  added so ShoppingPlazaLandingUI can test along with the shell
            if (m_shopingPlazalLoader != null)
            {
                GameObject.DestroyImmediate(m_shopingPlazalLoader);
            }

            var t_oldShopPlazal = GameObject.Find("ShoppingPlazaLandingUI(Clone)");
            if (t_oldShopPlazal != null)
            {
                GameObject.DestroyImmediate(t_oldShopPlazal);
            }

            m_shopingPlazalLoader = new GameObject();
            m_shopingPlazalLoader.name = "ShopingPlazalLoader";
            existedBundle = AssetBundleVariantSelector.instance.SelectBundleName("Pages/ShoppingPlazaLandingUI", null, AssetSourceType.REGULAR);
            m_shopingPlazalLoader.AddComponent<ShoppingPlazaLandingPageLoader>();
        }

        /// <summary>
        /// Each preset writes the same four UserDataManager fields and then rebuilds.
        /// SetParamForEnUs4JShell, SetParamForEnUsCinkoShell, SetParamForEnUsAutumn and
        /// SetParamForEnUsWinter assign the same en/US/sdpi/NoRotation values as this one.
        /// </summary>
        private void SetParamForDefShell()
        {
            CYDAVIK.DalneTia.UserData.UserDataManager.instance.nativeUserLanguage = "en";
            CYDAVIK.DalneTia.UserData.UserDataManager.instance.country = "US";
            CYDAVIK.DalneTia.UserData.UserDataManager.instance.imageResolution = "sdpi";
            CYDAVIK.DalneTia.UserData.UserDataManager.instance.abTestingVariant = "NoRotation";

            ReloadTestShell();
        }

        private void SetParamForDefShellA()
        {
            CYDAVIK.DalneTia.UserData.UserDataManager.instance.nativeUserLanguage = "en";
            CYDAVIK.DalneTia.UserData.UserDataManager.instance.country = "US";
            CYDAVIK.DalneTia.UserData.UserDataManager.instance.imageResolution = "sdpi";
            CYDAVIK.DalneTia.UserData.UserDataManager.instance.abTestingVariant = "A";

            ReloadTestShell();
        }
        private void SetParamForDefShellB()
        {
            CYDAVIK.DalneTia.UserData.UserDataManager.instance.nativeUserLanguage = "en";
            CYDAVIK.DalneTia.UserData.UserDataManager.instance.country = "US";
            CYDAVIK.DalneTia.UserData.UserDataManager.instance.imageResolution = "sdpi";
            CYDAVIK.DalneTia.UserData.UserDataManager.instance.abTestingVariant = "B";

            ReloadTestShell();
        }

        /// <summary>
        /// Assigns exactly the values that SetParamForDefShellA assigns.
        /// </summary>
        private void SetParamForIntShellNewYear()
        {
            CYDAVIK.DalneTia.UserData.UserDataManager.instance.nativeUserLanguage = "en";
            CYDAVIK.DalneTia.UserData.UserDataManager.instance.country = "US";
            CYDAVIK.DalneTia.UserData.UserDataManager.instance.imageResolution = "sdpi";
            CYDAVIK.DalneTia.UserData.UserDataManager.instance.abTestingVariant = "A";

            ReloadTestShell();
        }

        /// <summary>
        /// Assigns the same values as SetParamForCnNYShell.
        /// </summary>
        private void SetParamForCnNYChinaShell()
        {
            CYDAVIK.DalneTia.UserData.UserDataManager.instance.nativeUserLanguage = "cn";
            CYDAVIK.DalneTia.UserData.UserDataManager.instance.country = "CN";
            CYDAVIK.DalneTia.UserData.UserDataManager.instance.imageResolution = "sdpi";
            CYDAVIK.DalneTia.UserData.UserDataManager.instance.abTestingVariant = "NoRotation";

            ReloadTestShell();
        }

        private void SetParamForCnNYShell()
        {
            CYDAVIK.DalneTia.UserData.UserDataManager.instance.nativeUserLanguage = "cn";
            CYDAVIK.DalneTia.UserData.UserDataManager.instance.country = "CN";
            CYDAVIK.DalneTia.UserData.UserDataManager.instance.imageResolution = "sdpi";
            CYDAVIK.DalneTia.UserData.UserDataManager.instance.abTestingVariant = "NoRotation";

            ReloadTestShell();
        }

        private void SetParamForEnUs4JShell()
        {
            CYDAVIK.DalneTia.UserData.UserDataManager.instance.nativeUserLanguage = "en";
            CYDAVIK.DalneTia.UserData.UserDataManager.instance.country = "US";
            CYDAVIK.DalneTia.UserData.UserDataManager.instance.imageResolution = "sdpi";
            CYDAVIK.DalneTia.UserData.UserDataManager.instance.abTestingVariant = "NoRotation";

            ReloadTestShell();
        }

        /// <summary>
        /// Assigns the same values as SetParamForEnGbCinkoShell.
        /// </summary>
        private void SetParamForEnGb4JShell()
        {
            CYDAVIK.DalneTia.UserData.UserDataManager.instance.nativeUserLanguage = "en";
            CYDAVIK.DalneTia.UserData.UserDataManager.instance.country = "GB";
            CYDAVIK.DalneTia.UserData.UserDataManager.instance.imageResolution = "sdpi";
            CYDAVIK.DalneTia.UserData.UserDataManager.instance.abTestingVariant = "NoRotation";

            ReloadTestShell();
        }

        private void SetParamForEnUsCinkoShell()
        {
            CYDAVIK.DalneTia.UserData.UserDataManager.instance.nativeUserLanguage = "en";
            CYDAVIK.DalneTia.UserData.UserDataManager.instance.country = "US";
            CYDAVIK.DalneTia.UserData.UserDataManager.instance.imageResolution = "sdpi";
            CYDAVIK.DalneTia.UserData.UserDataManager.instance.abTestingVariant = "NoRotation";

            ReloadTestShell();
        }

        private void SetParamForEnGbCinkoShell()
        {
            CYDAVIK.DalneTia.UserData.UserDataManager.instance.nativeUserLanguage = "en";
            CYDAVIK.DalneTia.UserData.UserDataManager.instance.country = "GB";
            CYDAVIK.DalneTia.UserData.UserDataManager.instance.imageResolution = "sdpi";
            CYDAVIK.DalneTia.UserData.UserDataManager.instance.abTestingVariant = "NoRotation";

            ReloadTestShell();
        }

        private void SetParamForEnUsAutumn()
        {
            CYDAVIK.DalneTia.UserData.UserDataManager.instance.nativeUserLanguage = "en";
            CYDAVIK.DalneTia.UserData.UserDataManager.instance.country = "US";
            CYDAVIK.DalneTia.UserData.UserDataManager.instance.imageResolution = "sdpi";
            CYDAVIK.DalneTia.UserData.UserDataManager.instance.abTestingVariant = "NoRotation";

            ReloadTestShell();
        }

        private void SetParamForEnUsWinter()
        {
            CYDAVIK.DalneTia.UserData.UserDataManager.instance.nativeUserLanguage = "en";
            CYDAVIK.DalneTia.UserData.UserDataManager.instance.country = "US";
            CYDAVIK.DalneTia.UserData.UserDataManager.instance.imageResolution = "sdpi";
            CYDAVIK.DalneTia.UserData.UserDataManager.instance.abTestingVariant = "NoRotation";

            ReloadTestShell();
        }

        /// <summary>
        /// Joins the four fields with underscores: "en", "US", "sdpi" and "NoRotation" give
        /// "en_US_sdpi_NoRotation".
        /// </summary>
        private string GetUserSettingsAsString()
        {
            return CYDAVIK.DalneTia.UserData.UserDataManager.instance.nativeUserLanguage + "_" +
                CYDAVIK.DalneTia.UserData.UserDataManager.instance.country + "_" +
                CYDAVIK.DalneTia.UserData.UserDataManager.instance.imageResolution + "_" +
                CYDAVIK.DalneTia.UserData.UserDataManager.instance.abTestingVariant;
        }

        /// <summary>
        /// Holds the latest SelectBundleName result from ReloadTestShell, which ShowVariant prints.
        /// </summary>
        string existedBundle = "bundle is not selected yet ";

        /// <summary>
        /// ii counts rows. The labels sit at y 30 and 60, row 3 is skipped, and the twelve preset
        /// buttons follow at y 120 through 450 in steps of 30, each 120 wide at x 0.
        /// </summary>
        private void ShowVariant()
        {
            int ii;
            ii = 1;

            GUI.Label(new Rect(120, margin * (ii++), Screen.width - 120, 30), "User Settings: " + GetUserSettingsAsString());
            GUI.Label(new Rect(120, margin * (ii++), Screen.width - 120, 60), "Existed Bundle: " + existedBundle);
            ++ii;

            if (GUI.Button(new Rect(0, margin * (ii++), 120, 30), "def_shell"))
            {
                SetParamForDefShell();
            }

            if (GUI.Button(new Rect(0, margin * (ii++), 120, 30), "cn_new_year(no)"))
            {
                SetParamForCnNYShell();
            }

            if (GUI.Button(new Rect(0, margin * (ii++), 120, 30), "cn_new_year_china"))
            {
                SetParamForCnNYChinaShell();
            }

            if (GUI.Button(new Rect(0, margin * (ii++), 120, 30), "en_US_4thJuly"))
            {
                SetParamForEnUs4JShell();
            }

            if (GUI.Button(new Rect(0, margin * (ii++), 120, 30), "en_GB_4thJuly(no)"))
            {
                SetParamForEnGb4JShell();
            }

            if (GUI.Button(new Rect(0, margin * (ii++), 120, 30), "en_US_Cinco"))
            {
                SetParamForEnUsCinkoShell();
            }

            if (GUI.Button(new Rect(0, margin * (ii++), 120, 30), "en_GB_Cinco(no)"))
            {
                SetParamForEnGbCinkoShell();
            }

            if (GUI.Button(new Rect(0, margin * (ii++), 120, 30), "en_Us_autumn"))
            {
                SetParamForEnUsAutumn();
            }

            if (GUI.Button(new Rect(0, margin * (ii++), 120, 30), "en_Us_winter"))
            {
                SetParamForEnUsWinter();
            }

            if (GUI.Button(new Rect(0, margin * (ii++), 120, 30), "en_new_year"))
            {
                SetParamForIntShellNewYear();
            }

            if (GUI.Button(new Rect(0, margin * (ii++), 120, 30), "en_def_A"))
            {
                SetParamForDefShellA();
            }

            if (GUI.Button(new Rect(0, margin * (ii++), 120, 30), "en_def_B(no)"))
            {
                SetParamForDefShellB();
            }

        }

        /// <summary>
        /// The source row is drawn first so that a click updates content before the windows draw
        /// it.
        /// </summary>
        void OnGUI()
        {
            GUI.color = Color.yellow;
            ShowSelectSource();

            GUI.color = Color.white;
            ShowVariant();

            if (show)
            {
                // Recomputed every frame from the screen size. On a 1280x720 screen the list
                // window sits at x 180, y 120, with width (1280-180)/2 = 550 and height 600. The
                // integer division drops the half pixel on odd widths.
                windowRect.y = 120;
                windowRect.x = 180;

                windowRect.width = (Screen.width - 180) / 2;
                windowRect.height = (Screen.height - 120);

                // The two windows use different IDs, 13439 and 13440, so IMGUI keeps their state
                // apart; the returned rect is stored for the next frame.
                windowRect = GUILayout.Window(13439, windowRect, DrawWIndowBundleList, "Bundles list");
            }

            if (showConf)
            {
                windowRectConf.y = 120;
                // Placed just right of the list window; on a screen 1280 wide it starts at x 180 +
                // 550 = 730.
                windowRectConf.x = 180 + (Screen.width - 180) / 2;

                windowRectConf.width = (Screen.width - 180) / 2;
                windowRectConf.height = (Screen.height - 120);

                windowRectConf = GUILayout.Window(13440, windowRectConf, DrawWIndowConfig, "Config");
            }
        }

        void DrawWIndowBundleList(int windowID)
        {
            scrollPosition = GUILayout.BeginScrollView(scrollPosition);

            // Makes sure TextArea always receives a string.
            if (content == null)
            {
                content = string.Empty;
            }

            // The returned text is not assigned back, so typing into the area does not change
            // content.
            GUILayout.TextArea(content);

            GUILayout.EndScrollView();

            GUI.contentColor = Color.white;
            GUILayout.BeginHorizontal();


            if (GUILayout.Button(clearLabel))
            {
                content = string.Empty;
            }
            // Both windows read and write this single flag.
            collapse = GUILayout.Toggle(collapse, collapseLabel, GUILayout.ExpandWidth(false));
            GUILayout.EndHorizontal();

            // Only the top 20 pixels of the window act as a drag handle.
            GUI.DragWindow(titleBarRect);
        }

        /// <summary>
        /// Same layout as DrawWIndowBundleList, but showing contentConf; it shares scrollPosition
        /// and collapse with that window.
        /// </summary>
        void DrawWIndowConfig(int windowID)
        {
            scrollPosition = GUILayout.BeginScrollView(scrollPosition);

            if (contentConf == null)
            {
                contentConf = string.Empty;
            }

            GUILayout.TextArea(contentConf);

            GUILayout.EndScrollView();

            GUI.contentColor = Color.white;
            GUILayout.BeginHorizontal();


            if (GUILayout.Button(clearLabel))
            {
                contentConf = string.Empty;
            }
            collapse = GUILayout.Toggle(collapse, collapseLabel, GUILayout.ExpandWidth(false));
            GUILayout.EndHorizontal();

            GUI.DragWindow(titleBarRect);
        }
    }

}
