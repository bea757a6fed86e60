// The scene list: each scene the code loads by name, with the root objects and components the engine would create for it
// from the scene file. Components are named by class, so a scene holds whatever of them is in the build.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json.Linq;
using Server;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Host
{
    public static class Scenes
    {
        public const string First = "ApplicationEntryPoint";

        static readonly Assembly App = Assembly.Load("CYDAVIK");

        /// <summary>
        /// Scene name → root objects, each "ObjectName: Component, Component…" in the order the engine adds them (a component
        /// that looks up another in its Awake comes after it). "RectTransform" first makes the root a UI object.
        /// </summary>
        public static readonly (string scene, string[] roots)[] List =
        {
            (First, new[]
            {
                // RequiredComponents keeps its object across scenes (DontDestroyOnLoad), so the services the chain reaches by
                // their static instance live on it. ActionStack before ELASceneLoader (its Awake takes it from the same object);
                // ELAAppCallParser before ELAUnityWebviewController (RequireComponent of the abstract AppCallParser).
                "RequiredComponents: RequiredComponents, CYDAVIKCoreContext, FacebookManager, ActionStack, ELASceneLoader, SceneMapper, ELASceneChecker, " +
                "ELAWindowsManager, UserDataManager, OrientationManager, LoadingIndicatorHandler, ELAAppCallParser, ELAUnityWebviewController, " +
                "UnityWebviewSessionHandler, ELADeepLinkReceiver, ELAMWSDataCache, ELAWebServicesWrapper, MarketingServicesWrapper, " +
                "WebServicesController, ELAAppSessionManager, MobilePluginControl, ComponentUpdater, KillSwitch, BundleStorage, " +
                "ConnectivityManager, RotationHandler, AnalyticsReceiver, ELAAnalyticsTranslator, AnalyticsReporter, MemoryManager, " +
                "PopupManager, PopupUIContainer, UserTimeLimitController, HardwareNavigationHandler, LoginPopupSystem, LastSessionControl",
                // These loaders keep their own object (DontDestroyOnLoad) and destroy an older loader's whole object.
                "ShellLoader: ShellLoader",
                "TimeLimitWarningLoader: TimeLimitWarningLoader",
                "UnityAudioPlayerController: UnityAudioPlayerController",
            }),
            // The splash sizes its video player from the CanvasScaler of the player's parent (this object).
            ("InitBeforeLoginSplashPage", new[] { "SplashPage: RectTransform, CanvasScaler, SplashPageController" }),
            ("LoginPage", new[] { "LoginPage: LoginPageLoader" }),
            ("InitAfterLogin", new[] { "InitAfterLogin: InitAfterLoginController" }),
            ("EmptySceneForLoading", new string[0]),
            // The scene under every webview page (UnityWebviewController loads it before a page).
            ("GenericEmptyWebview", new string[0]),
            ("StudentHomepageMain", new[] { "StudentHomepage: StudentHomeLandingPageLoader" }),
            // Services (issue 6)
            // Shell and landing pages (issue 7)
            ("ParentHomepage", new[] { "ParentHomepage: ParentHomepageLoader" }),
            // Stores (issue 8)
            // No store scene name is in the code (the plaza's buttons are prefab data); MyTicketsLandingPage names "AquariumShop".
            ("AquariumShop", new[] { "AquariumStore: AquariumStoreContext" }),
            // Assessments and parent dashboard (issue 9)
            // The assessment scene: its context, its loader, and the UILayer the zone views go under.
            ("AssessmentsMain", new[] { "UILayer: RectTransform, UILayer", "AssessmentsMain: AssessmentContext, AssessmentSceneLoader" }),
            // Student homepage, learning path, lessons (issue 10)
            ("MyLessons", new[] { "MyLessons: RectTransform, MyLessonsContext" }),
            // Art and puzzles (issue 11)
            // GameController.instance finds its object by name (GameController.CONTAINER_NAME).
            ("JigsawMain", new[] { "GameControl: JigsawGameControl" }),
            // Pet park, offline, classroom (issue 12)
            // Books, library, movies, video (issue 13)
            ("TheaterVideo", new[] { "TheaterVideo: TheaterVideoLoader" }),
            ("readtome", new[] { "ReadToMe: ReadToMeLoader" }),
        };

        /// <summary>The login page prefabs (art): blank UI holding the children LoginPage finds by name.</summary>
        public static readonly string[] LoginPrefabs = { "Pages/LoginUI_Phone", "Pages/LoginUI_Tablet" };

        /// <summary>The server stand-in the program talks to, once started.</summary>
        public static ServerStandIn Server { get; private set; }

        static Type Find(string name) =>
            App.GetTypes().Where(t => t.Name == name && typeof(Component).IsAssignableFrom(t)).OrderBy(t => t.IsAbstract).FirstOrDefault();

        /// <summary>Registers every scene with the engine stand-in.</summary>
        public static void Register()
        {
            foreach (var (scene, roots) in List)
                SceneManager.RegisterScene(scene, () =>
                {
                    // Every scene has its camera (Camera.main), as a new Unity scene does.
                    new GameObject("Main Camera", typeof(Camera)) { tag = "MainCamera" };
                    foreach (string root in roots)
                    {
                        string[] parts = root.Split(':');
                        List<string> names = parts[1].Split(',').Select(n => n.Trim()).ToList();
                        var go = names.Remove("RectTransform") ? new GameObject(parts[0].Trim(), typeof(RectTransform)) : new GameObject(parts[0].Trim());
                        foreach (string name in names)
                        {
                            Type type = Find(name);
                            if (type == null)
                                Debug.LogWarning("[host] " + scene + ": " + name + " is not in the build");
                            else if (go.GetComponent(type) == null)
                                go.AddComponent(type);
                        }
                        Wire(go);
                    }
                });
            foreach (string prefab in LoginPrefabs)
                Resources.RegisterPrefab(VariantPath(prefab), LoginUI);
            foreach (var (path, root, children) in Prefabs)
                Resources.RegisterPrefab(path, () => Tree(root, children));
        }

        /// <summary>
        /// The references the scene file would hold to a component on the same object, where the field's type is abstract
        /// (the engine stand-in leaves those empty), e.g. UnityWebviewController.m_appCallParser.
        /// </summary>
        static void Wire(GameObject go)
        {
            foreach (Component c in go.GetComponents<Component>())
                for (Type t = c.GetType(); t != null && t.Assembly == App && t != typeof(MonoBehaviour); t = t.BaseType)
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && f.FieldType.IsAbstract && typeof(Component).IsAssignableFrom(f.FieldType)
                            && f.GetValue(c) as Component == null && go.GetComponent(f.FieldType) != null)
                            f.SetValue(c, go.GetComponent(f.FieldType));
        }

        /// <summary>
        /// Where the asset storage looks for a bundle prefab in the build (Resources/!PrefabsForBundlesOnly/&lt;variant&gt;/&lt;bundle&gt;/&lt;asset&gt;),
        /// for this machine's variant: any platform, language en, country US, sdpi, no event, no rotation.
        /// </summary>
        public static string VariantPath(string bundle) =>
            "!PrefabsForBundlesOnly/AnyPlatform/en/US/sdpi/NoEvent/NoRotation/" + bundle + "/" + bundle.Substring(bundle.LastIndexOf('/') + 1);

        /// <summary>
        /// Prefabs (art) as blank UI holding the children their controllers find by path: "Parent/Child:Component,Component".
        /// </summary>
        public static readonly (string path, string root, string[] children)[] Prefabs =
        {
            // Shell: the nav bar's buttons (each in a ShellButtonHandler group that the shell's content names; avatar and home
            // two levels under their container, the navigation panel's buttons one level), the options panel and the content parent.
            (VariantPath("ShellUI"), "ShellUI:Canvas,CanvasGroup", new[]
            {
                // The options panel stays closed (inactive) until the options button opens it.
                "options:Inactive",
                "NavBar/NavBarButtonSet/AvatarContainer/ShellButtonHandler/AvatarButton:Image,Button", "NavBar/NavBarButtonSet/AvatarContainer/ShellButtonHandler/AvatarButton/AvatarNameText:Text",
                "NavBar/NavBarButtonSet/AvatarContainer/ShellButtonHandler/AvatarButton/TicketsText:TextMeshProUGUI", "NavBar/NavBarButtonSet/AvatarContainer/ShellButtonHandler/AvatarButton/DefaultAvatar:Image",
                "NavBar/NavBarButtonSet/AvatarContainer/ShellButtonHandler/AvatarButton/UserAvatarMask/UserAvatar:Image",
                "NavBar/NavBarButtonSet/HomeContainer/ShellButtonHandler/HomeButton:Image,Button", "NavBar/NavBarButtonSet/Search/ShellButtonHandler/SearchButton:Image,Button",
                "NavBar/NavBarButtonSet/Back/ShellButtonHandler/BackButton:Image,Button", "NavBar/NavBarButtonSet/Options/ShellButtonHandler/OptionsButton:Image,Button",
                "NavBar/NavBarButtonSet/NavigationButtons/NavigationPanel/ChangeUser/ChangeUserButton:Image,Button",
                "NavBar/NavBarButtonSet/NavigationButtons/NavigationPanel/Language/LanguageButton:Image,Button",
                "NavBar/NavBarButtonSet/NavigationButtons/NavigationPanel/Language/LanguageButton/Icon:Image",
                "NavBar/NavBarButtonSet/NavigationButtons/NavigationPanel/NewSession/NewSessionButton:Image,Button",
                "Content",
            }.Concat(new[] { "Teacher", "ParentDashboard", "ParentHomepage", "Assessments", "Language", "Language_US", "ChangeUser_Phone",
                "Settings", "ImageSettings_INTL", "Privacy", "NewSession_Option", "TimeLimit", "Printables" }
                .Select(b => "options/NavbarOptionsVertical/ShellButtonHandler/" + b.Replace("_", "Button_") + (b.Contains('_') ? "" : "Button") + ":Image,Button")).ToArray()),
            (VariantPath("TimeLimitWarningUI"), "TimeLimitWarningUI:Canvas", new[] { "Buttons/ShellButtonHandler/TimeLeftButton:Image,Button" }),
            // The password popup (Resources): the input, its texts and the window's buttons, named as OnWindowButtonPressed reads them.
            ("Popup_Password", "Popup_Password", new[]
            {
                "Content/SectionText:TextMeshProUGUI", "Content/ErrorText:TextMeshProUGUI", "Content/PasswordInput:InputField",
                "Content/SendButton:Image,Button", "Content/CloseButton:Image,Button", "Content/ForgotPasswordButton:Image,Button",
            }),
            // Services (issue 6)
            // Shell and landing pages (issue 7)
            // Stores (issue 8)
            // Assessments and parent dashboard (issue 9)
            // Student homepage, learning path, lessons (issue 10)
            // Art and puzzles (issue 11)
            // Pet park, offline, classroom (issue 12)
            // Books, library, movies, video (issue 13)
        };

        /// <summary>A UI object "Name:Component,…" with its children, each made once along its path.</summary>
        static GameObject Tree(string root, string[] children)
        {
            GameObject page = Node(null, root);
            foreach (string path in children)
            {
                GameObject at = page;
                string[] steps = path.Split('/');
                for (int i = 0; i < steps.Length; i++)
                {
                    Transform found = at.transform.Find(steps[i].Split(':')[0]);
                    at = found != null ? found.gameObject : Node(at, i == steps.Length - 1 ? steps[i] : steps[i].Split(':')[0]);
                }
            }
            return page;
        }

        static GameObject Node(GameObject parent, string spec)
        {
            string[] parts = spec.Split(':');
            GameObject go = parent == null ? new GameObject(parts[0], typeof(RectTransform)) : Child(parent, parts[0]);
            if (parts.Length > 1)
                foreach (string name in parts[1].Split(','))
                    if (name == "Inactive") go.SetActive(false);
                    else go.AddComponent(typeof(Canvas).Assembly.GetType("UnityEngine." + name) ?? typeof(Button).Assembly.GetType("UnityEngine.UI." + name)
                        ?? typeof(TextMeshProUGUI).Assembly.GetType("TMPro." + name));
            return go;
        }

        static GameObject LoginUI()
        {
            var page = new GameObject("LoginUI", typeof(RectTransform));
            Child(page, "InputFieldEmail").AddComponent<InputField>();
            Child(page, "InputFieldPassword").AddComponent<InputField>();
            Child(page, "LoginButton").AddComponent<Button>();
            Child(page, "ErrorText").AddComponent<TextMeshProUGUI>();
            return page;
        }

        static GameObject Child(GameObject parent, string name)
        {
            var go = new GameObject(name, typeof(RectTransform));
            go.transform.SetParent(parent.transform, false);
            return go;
        }

        /// <summary>The folders holding the parts: beside the program, else the source tree.</summary>
        static List<string> PartRoots()
        {
            var dirs = new List<string> { AppContext.BaseDirectory };
            for (var d = new DirectoryInfo(AppContext.BaseDirectory); d != null; d = d.Parent)
                if (File.Exists(Path.Combine(d.FullName, "CYDAVIK.csproj"))) { dirs.Add(d.FullName); break; }
            return dirs;
        }

        /// <summary>The parts' StreamingAssets copied where the app reads them.</summary>
        static void CopyStreamingAssets()
        {
            foreach (string dir in PartRoots())
                foreach (string part in Directory.GetDirectories(dir, "0*_*"))
                {
                    string src = Path.Combine(part, "StreamingAssets");
                    if (!Directory.Exists(src)) continue;
                    foreach (string file in Directory.GetFiles(src, "*", SearchOption.AllDirectories))
                    {
                        string dst = Path.Combine(Application.streamingAssetsPath, Path.GetRelativePath(src, file));
                        Directory.CreateDirectory(Path.GetDirectoryName(dst));
                        if (!File.Exists(dst)) File.Copy(file, dst);
                    }
                }
        }

        /// <summary>
        /// Starts the server stand-in, points the app's config at it (this machine's setting, written under the data root),
        /// registers the scenes and loads the first one, as the engine does at launch.
        /// </summary>
        public static ServerStandIn Start()
        {
            Server?.Dispose();
            Server = new ServerStandIn(Path.Combine(AppContext.BaseDirectory, "ServerData"));
            string settings = Path.Combine(Path.GetDirectoryName(Application.persistentDataPath), "Resources");
            string file = PartRoots().Select(d => Path.Combine(d, "008_CYDAVIK", "Resources", "AppDataConfig.json")).First(File.Exists);
            var config = JObject.Parse(File.ReadAllText(file));
            config["uri"] = Server.Url;
            config["mobileConfigPath"] = Server.Url + new Uri((string)config["mobileConfigPath"]).PathAndQuery;
            Directory.CreateDirectory(settings);
            File.WriteAllText(Path.Combine(settings, "AppDataConfig.json"), config.ToString());
            CopyStreamingAssets();
            Register();
            SceneManager.LoadScene(First);
            return Server;
        }
    }
}
