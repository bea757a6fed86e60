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
                "RequiredComponents: RequiredComponents, CYDAVIKCoreContext, FacebookManager, AdjustController, ActionStack, ELASceneLoader, SceneMapper, ELASceneChecker, " +
                "ELAWindowsManager, UserDataManager, OrientationManager, LoadingIndicatorHandler, ELAAppCallParser, ELAUnityWebviewController, " +
                "UnityWebviewSessionHandler, ELADeepLinkReceiver, ELAMWSDataCache, ELAWebServicesWrapper, MarketingServicesWrapper, " +
                "WebServicesController, ELAAppSessionManager, MobilePluginControl, ComponentUpdater, KillSwitch, BundleStorage, " +
                "ConnectivityManager, RotationHandler, AnalyticsReceiver, ELAAnalyticsTranslator, AnalyticsReporter, MemoryManager, " +
                "PopupManager, PopupUIContainer, UserTimeLimitController, HardwareNavigationHandler, LoginPopupSystem, LastSessionControl, JPEMSModule, MyLessonsRotationModule, IAPManager, RuntimeFontRestorer",
                // The sound recorder the page's recording calls use (RecorderController.Instance), kept with the persistent services.
                "RequiredComponents/SoundRecorderController: AudioSource, RecorderController",
                // The debugger's wrapper (a debug build loads the debugger's init prefab and adds the shake opener), kept with the services.
                "RequiredComponents/SRDebugger: SRDebuggerWrapper",
                // The research SDK the deep link receiver hands invitation links to (it keeps its own object).
                "UserzoomSDK: UserzoomSDK",
                // These loaders keep their own object (DontDestroyOnLoad) and destroy an older loader's whole object.
                "ShellLoader: ShellLoader",
                "TimeLimitWarningLoader: TimeLimitWarningLoader",
                "UnityAudioPlayerController: Sound2dChannelController, UnityAudioPlayerController, UnityAudioPlayerLocalized",
                // The offline content download follows each login for the rest of the run (DontDestroyOnLoad).
                "OfflineContentDownloader: OfflineContentDownloader",
            }),
            // The splash sizes its video player from the CanvasScaler of the player's parent (this object).
            ("InitBeforeLoginSplashPage", new[] { "SplashPage: RectTransform, CanvasScaler, SplashPageController" }),
            ("LoginPage", new[] { "LoginPage: LoginPageLoader" }),
            ("InitAfterLogin", new[] { "InitAfterLogin: InitAfterLoginController", "LoadingScreen: LoadingScreenInit" }),
            ("EmptySceneForLoading", new string[0]),
            // The scene under every webview page (UnityWebviewController loads it before a page).
            // The ticket machine a webview video activity's end shows (TicketMachinePersistentDataSC), on the canvas and scaler it uses.
            ("GenericEmptyWebview", new[] { "TicketMachineManagerPersistent: RectTransform, Canvas, CanvasScaler, TicketMachineManagerPersistent" }),
            ("StudentHomepageMain", new[] { "StudentHomepage: StudentHomeLandingPageLoader" }),
            // Services
            // Shell and landing pages
            // Scene names as the code and the pages' button data name them (SiteMap, ShoppingPlaza, FurnitureShopLanding, ZooMap
            // are literals; Zoo, Farm and AnimalPage are the names the site map's and the zoo's button data use).
            ("SiteMap", new[] { "SiteMap: SiteMapLandingPageLoader" }),
            ("Zoo", new[] { "Zoo: ZooLandingPageLoader" }),
            ("Farm", new[] { "Farm: FarmLandingPageLoader" }),
            ("ShoppingPlaza", new[] { "ShoppingPlaza: ShoppingPlazaLandingPageLoader" }),
            ("FurnitureShopLanding", new[] { "FurnitureShopLanding: FurnitureShopLandingPageLoader" }),
            ("PetsShopLanding", new[] { "PetsShopLanding: PetsShopLandingPageLoader" }),
            ("ToyStoreLanding", new[] { "ToyStoreLanding: ToyStoreLandingPageLoader" }),
            // The animal page hides the scene's background while it shows, and its activity's end brings the ticket machine (its
            // favorite's confirmation goes under the UILayer).
            ("AnimalPage", new[] { "Background: BackgroundHandler", "AnimalPage: AnimalPageLoader", "TicketMachineManager: RectTransform, Canvas, TicketMachineManager", UILayer }),
            ("ZooMap", new[] { "ZooMap: ZooMapPageLoader" }),
            ("FarmMap", new[] { "FarmMap: FarmMapPageLoader" }),
            // A teacher's go-to (LOCATION_CLASS_LOGIN): pick a student.
            ("TeacherLanding", new[] { "TeacherLanding: TeacherLandingPageLoader" }),
            // The teacher's home (LOCATION_TEACHER_HOME, the options' teacher switch): no other page serves it; the landing
            // changes back to the teacher and shows the roster.
            ("TeacherHomepage", new[] { "TeacherHomepage: TeacherLandingPageLoader" }),
            // A classroom-linked parent's go-to (LOCATION_LIMITED_PARENT).
            ("ClassroomLinkedHomepage", new[] { "ClassroomLinkedHomepage: ClassroomLinkedHomepageLoader" }),
            ("ToddlerTime", new[] { "ToddlerTime: ToddlerTimeLandingPageLoader" }),
            // My room's items are dragged through its main camera, which frames the 1024 x 768 screen one to one, orthographic.
            ("MyRoom", new[] { "Main Camera: Camera.orthographic=True, Camera.orthographicSize=384, Transform.position=512 384 -100", "MyRoom: MyRoomLandingPageLoader" }),
            // The nav bar's avatar opens AboutMe; its buttons (data) open MyTickets and MyStats.
            ("AboutMe", new[] { "AboutMe: AboutMeLandingPageLoader" }),
            ("MyTickets", new[] { "MyTickets: MyTicketsPageLoader" }),
            // My stats speaks its counts through the scene's number reader (Counting).
            ("MyStats", new[] { "Counting: Counting", "MyStats: MyStatsLandingPageLoader" }),
            ("ParentHomepage", new[] { "ParentHomepage: ParentHomepageLoader" }),
            // The upsell's subscription page ("SubscriptionPage" + market): the placeholder page (IMGUI buttons only).
            ("SubscriptionPageUS", new[] { "SubscriptionPage: SubscriptionPageController" }),
            // Stores
            // No store scene name is in the code (the plaza's buttons are prefab data); MyTicketsLandingPage names "AquariumShop".
            // Each store scene holds its context with the store UI under its shopping-centre object (Prefabs "Scenes/Stores/…").
            ("AquariumShop", new[] { "@Scenes/Stores/AquariumStore" }),
            // MyTicketsLandingPage names "HamsterShop"; the other stores' names are their buttons' data, named alike.
            ("HamsterShop", new[] { "@Scenes/Stores/HamsterStore" }),
            ("FurnitureShop", new[] { "@Scenes/Stores/FurnitureStore" }),
            ("PetShop", new[] { "@Scenes/Stores/PetStore" }),
            ("ToyShop", new[] { "@Scenes/Stores/ToyStore" }),
            ("BoysClothingShop", new[] { "@Scenes/Stores/BoysClothingStore" }),
            // The clothing landing pages (the plaza's and MyTickets' buttons name them) with the avatar and the store entry.
            ("BoysClothing", new[] { "BoysClothing: BoysClothingLandingPageLoader" }),
            ("GirlsClothing", new[] { "GirlsClothing: GirlsClothingLandingPageLoader" }),
            // Assessments and parent dashboard
            // The assessment scene: its context, its loader, and the UILayer the zone views go under.
            ("AssessmentsMain", new[] { "UILayer: RectTransform, UILayer", "AssessmentsMain: AssessmentContext, AssessmentSceneLoader" }),
            // The parent dashboard home: its loader (instantiating the ParentsHome_<device> bundle prefab), the web-popup service and the WeChat page's loader.
            // Each parent scene holds the password re-prompt: its loader (the Password_<device> prefab) and the idle timer.
            Parent("ParentDashHome", "ParentDashboardHomeLoader, ParentWebviewPopupLoader, WeChatPageLoader"),
            Parent("ParentLearningPathLanding", "ParentLearningPathLandingLoader"),
            Parent("ParentSelectChildPage", "ParentSelectChildPageLoader", WebviewPopup),
            Parent("ParentTimeLimitPage", "ParentTimeLimitPageLoader"),
            Parent("ParentTeacherSelecting", "ParentTeacherSelectingLoader"),
            // The grouped parent pages: the loader reads its page list (GroupedPages/<Loader>) from the scene.
            Parent("ParentCustomerSupport", "ParentCustomerSupportLoader", WebviewPopup),
            Parent("ParentMyAccount", "ParentMyAccountLoader", WebviewPopup),
            Parent("ParentSettings", "ParentSettingsLoader", WebviewPopup),
            Parent("ParentDashMyAccountBilling", "ParentMyAccountBillingLoader", WebviewPopup),
            Parent("ParentFAQs", "ParentFAQsLoader", WebviewPopup),
            // The levels' details (the learning path landing's and the curriculum landing's level buttons name them) and the curriculum
            // landing (the dashboard's tile names it in the page's data).
            Parent("ParentLearningPathLevels", "ParentLearningPathLevelsLoader"),
            Parent("ParentCurriculumLanding", "ParentCurriculumLandingLoader"),
            Parent("ParentCurriculumLevels", "ParentCurriculumLevelsLoader"),
            // Student homepage, learning path, lessons
            ("MyLessons", new[] { "@Scenes/MyLessons/MyLessons" }),
            // Just For Me: the scene the homepage tile's server link names.
            ("JustForMe", new[] { "JustForMe: RectTransform, JustForMePageLoader" }),
            // Basics landing: the page and its subpages go under the object named SceneController; the subpages' item buttons
            // read the EventSystem's selected object.
            ("BasicsLandingMain", new[] { "EventSystem: EventSystem", "SceneController: RectTransform, MainController" }),
            // Subject pages: the page's controller finds the session manager in its scene; the keyboard's keys read the EventSystem's selected object.
            ("SubjectPageMain", new[] { "EventSystem: EventSystem", "SubjectPageMain: SessionManager, SubjectPageController" }),
            // The enterprise (GS home) accounts' native homepage, the IoC one: JPEMSModule's remapping names it for StudentHomepageMain.
            ("StudentHomepageEnterprise", new[] { "@Scenes/StudentHomepageEnterprise/StudentHomepageEnterprise" }),
            // The learning path: the name the homepage tile and my room's door send.
            ("LearningPath", new[] { "LearningPath: LearningPathPageContext" }),
            // The MonoMVC framework's table forms sample (no code names its scene): the card and row prototypes, the scene's view with its
            // controller and the table view builder.
            ("TableScene", new[] { "@Scenes/TableScene/ProtoViewFactory", "@Scenes/TableScene/TableScene" }),
            // Art and puzzles
            // GameController.instance finds its object by name (GameController.CONTAINER_NAME). Each activity's camera (and the
            // puzzles' main camera, which their pieces are dragged through) frames the 1024 x 768 screen one to one, orthographic.
            // An art activity's or a puzzle's end sends TicketMachineDataSC: the scene's ticket machine manager shows the tickets.
            ("JigsawMain", new[] { "Main Camera: Camera.orthographic=True, Camera.orthographicSize=384, Transform.position=512 384 -100",
                "GameControl: JigsawGameControl", "ActivityCamera: ActivityCameraController, ActivityCameraController.cameraMain.orthographic=True, ActivityCameraController.cameraMain.orthographicSize=384, ActivityCameraController.cameraMain.transform.position=512 384 -100", TicketMachine }),
            ("CutoutMain", new[] { "Main Camera: Camera.orthographic=True, Camera.orthographicSize=384, Transform.position=512 384 -100",
                "GameControl: CutoutGameControl", "ActivityCamera: ActivityCameraController, ActivityCameraController.cameraMain.orthographic=True, ActivityCameraController.cameraMain.orthographicSize=384, ActivityCameraController.cameraMain.transform.position=512 384 -100", TicketMachine }),
            ("PaintByMain", new[] { "PaintBy: PaintByActivityController, ActivityCameraController, ActivityCameraController.cameraMain.orthographic=True, ActivityCameraController.cameraMain.orthographicSize=384, ActivityCameraController.cameraMain.transform.position=512 384 -100", TicketMachine }),
            // The colouring page, dot-to-dot and free draw: no literal names them; Resources ScenesMap names these for their activity types.
            ("ColoringPagesMain", new[] { "ColoringPages: PaintingPagesActivityController, ActivityCameraController, ActivityCameraController.cameraMain.orthographic=True, ActivityCameraController.cameraMain.orthographicSize=384, ActivityCameraController.cameraMain.transform.position=512 384 -100", TicketMachine }),
            ("DotToDotMain", new[] { "DotToDot: DotToDotActivityController, ActivityCameraController, ActivityCameraController.cameraMain.orthographic=True, ActivityCameraController.cameraMain.orthographicSize=384, ActivityCameraController.cameraMain.transform.position=512 384 -100", TicketMachine }),
            ("FreeDrawMain", new[] { "FreeDraw: FreeDrawActivityController, ActivityCameraController, ActivityCameraController.cameraMain.orthographic=True, ActivityCameraController.cameraMain.orthographicSize=384, ActivityCameraController.cameraMain.transform.position=512 384 -100" }),
            // LoginPopupSystem's holiday popup opens it.
            ("HolidayCard", new[] { "HolidayCard: HolidayCardLoader" }),
            // Pet park, offline, classroom
            // The park (its context and art), its camera, which shows the park pixel for pixel, and the EventSystem (a card chosen in the first-pet modal is its selected object).
            ("MyPetPark", new[] { "Main Camera: Camera.orthographic=True, Camera.orthographicSize=384", "EventSystem: EventSystem", "@Scenes/MyPetPark/PetPark" }),
            // The pet park's "buy more pets" names the pet store so.
            ("MyPetParkShopSpecialPet", new[] { "@Scenes/Stores/PetStore" }),
            // The offline home: the offline warning's "offline" button goes there in the US market (ELAAppSessionManager).
            // Its app links (a button for each app the offline content manager lists), its logout button and the offline analytics they record to.
            // Its camera frames the 1024 x 768 screen one to one (a held tile is moved to the finger's point through it).
            ("OfflineExperience_2", new[] { "OfflineHome: OfflineExperienceWebServices, OfflineEventsManager",
                "AppLinks: RectTransform, DeeplinkManager, DeeplinkManager.m_ButtonPrefab=OfflineExperience/DeeplinkButton", "Logout: ParentGateHandler",
                "OfflineAnalytics: ActivityAnalyticsTranslator, ActivityAnalyticsReporter", "EventSystem: EventSystem",
                "Main Camera: Camera.orthographic=True, Camera.orthographicSize=384, Transform.position=512 384 -100", "@Scenes/OfflineExperience_2/Home" }),
            // The offline screen (the Just For Me button's offline link), its video player and the activity log it writes.
            ("OfflineContentInit", new[] { "OfflineContent: DisplayOfflineData", "@Scenes/OfflineContentInit/VideoPlayer",
                "OfflineAnalytics: ActivityAnalyticsTranslator, ActivityAnalyticsReporter" }),
            // No code names the classroom's scene: named after the context of its audio and texts.
            ("ClassroomMain", new[] { "ClassroomControl: RectTransform, ClassroomControl" }),
            // Books, library, movies, video
            // A video's, a read-to-me's and a book's end send TicketMachineDataSC: the scene's ticket machine manager shows the tickets.
            ("TheaterVideo", new[] { "TheaterVideo: TheaterVideoLoader", TicketMachine, UILayer }),
            ("readtome", new[] { "ReadToMe: ReadToMeLoader", TicketMachine, UILayer }),
            // No code names the theater's scene (the scene map reaches it); named after its loader.
            ("MovieTheater", new[] { "MovieTheater: MovieTheaterPageLoader" }),
            // The library: a book opened from it comes back with continueTo = "LibraryExperience" (BookItemViewController).
            ("LibraryExperience", new[] { "@Scenes/LibraryExperience/MyLibrary" }),
            // The book player puts its book under the scene's "Canvas" (GameObject.Find); a tap on a page finds the animations under the
            // finger through the scene's EventSystem and the Canvas' raycaster.
            ("BookPlayerMain", new[] { "Canvas: RectTransform, Canvas, GraphicRaycaster", "EventSystem: EventSystem", "BookPlayerMain: BookPlayerMainController", TicketMachine, UILayer }),
        };

        /// <summary>The login page prefabs (art): blank UI holding the children LoginPage finds by name.</summary>
        public static readonly string[] LoginPrefabs = { "Pages/LoginUI_Phone", "Pages/LoginUI_Tablet", "Pages/LoginUI_Phone_Amazon", "Pages/LoginUI_Tablet_Amazon",
            "Pages/LoginUI_Phone_INTL", "Pages/LoginUI_Tablet_INTL" };

        /// <summary>The server stand-in the program talks to, once started.</summary>
        public static ServerStandIn Server { get; private set; }

        static readonly FieldInfo PageList = typeof(GroupedPagesLoader).GetField("m_jsonPrefabData", BindingFlags.Instance | BindingFlags.NonPublic);

        /// <summary>A parent scene: its root with these components, the other roots given, and the password re-prompt every parent scene holds.</summary>
        static (string, string[]) Parent(string scene, string components, params string[] roots) =>
            (scene, new[] { scene + ": " + components }.Concat(roots).Append("ParentDashboardPasswordContainer: ParentDashboardPasswordLoader, ParentDashboardPasswordTimer").ToArray());

        /// <summary>
        /// The web-popup service on an object of its own: closing a popup destroys every child of its object, so it never shares the
        /// object that holds a page loader's pages.
        /// </summary>
        const string WebviewPopup = "ParentWebviewPopup: ParentWebviewPopupLoader";

        static Type Find(string name) =>
            App.GetTypes().Where(t => (t.Name == name || t.FullName == name) && typeof(Component).IsAssignableFrom(t)).OrderBy(t => t.IsAbstract).FirstOrDefault();

        /// <summary>Registers every scene with the engine stand-in.</summary>
        public static void Register()
        {
            foreach (var (scene, roots) in List)
                SceneManager.RegisterScene(scene, () =>
                {
                    // Every scene has its camera (Camera.main), as a new Unity scene does.
                    var camera = new GameObject("Main Camera", typeof(Camera)) { tag = "MainCamera" };
                    foreach (string root in roots)
                    {
                        // "@Path": an instance of the prefab registered under that path (Prefabs), as the scene holds it.
                        if (root.StartsWith("@")) { UnityEngine.Object.Instantiate(Resources.Load<GameObject>(root.Substring(1))).name = Path.GetFileName(root); continue; }
                        string[] parts = root.Split(':');
                        // "Parent/Name": a child of an earlier root (it lives as long as its parent).
                        string[] under = parts[0].Trim().Split('/');
                        parts[0] = under.Last();
                        List<string> names = parts[1].Split(',').Select(n => n.Trim()).ToList();
                        // A root named as the camera is the camera's settings.
                        var go = parts[0].Trim() == camera.name ? camera : names.Remove("RectTransform") ? new GameObject(parts[0].Trim(), typeof(RectTransform)) : new GameObject(parts[0].Trim());
                        // The object holding the windows manager or a grouped pages loader is built inactive and woken once its scene
                        // data is set (it is there before Awake): the Prefabs entries under "WindowsManager/" are the manager's
                        // m_windowsPrefabInBuild; Resources GroupedPages/<Loader> is the loader's page list.
                        bool windows = names.Any(n => Find(n) is Type t && (typeof(WindowsManager).IsAssignableFrom(t) || typeof(GroupedPagesLoader).IsAssignableFrom(t)));
                        go.SetActive(!windows);
                        if (under.Length > 1) go.transform.SetParent(GameObject.Find(under[0]).transform, false);
                        foreach (string name in names)
                        {
                            Type type = Find(name);
                            if (name.Contains('='))
                                Set(go, name.Split('='));
                            else if (type == null)
                                Debug.LogWarning("[host] " + scene + ": " + name + " is not in the build");
                            else if (go.GetComponent(type) == null)
                                go.AddComponent(type);
                        }
                        foreach (GroupedPagesLoader loader in go.GetComponents<GroupedPagesLoader>())
                            PageList.SetValue(loader, Resources.Load<TextAsset>("GroupedPages/" + loader.GetType().Name));
                        foreach (WindowsManager manager in go.GetComponents<WindowsManager>())
                            manager.m_windowsPrefabInBuild = Prefabs.Where(p => p.path.StartsWith("WindowsManager/")).Select(p => Resources.Load<GameObject>(p.path)).ToList();
                        go.SetActive(true);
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
        /// Prefabs (art) as blank UI holding the children their controllers find by path: "Parent/Child:Component,Component"
        /// (engine components, else the app's own by class name), or a value of a component's serialized field "Component.field=Value";
        /// ":Component,…" adds to the root after the children listed before it; "Inactive"/"Active" set the object's state (a component
        /// added to an inactive object wakes when it is activated, after the values set before).
        /// </summary>
        public static readonly (string path, string root, string[] children)[] Prefabs =
        {
            // Shell: the nav bar's buttons (each in a ShellButtonHandler group that the shell's content names; avatar and home
            // two levels under their container, the navigation panel's buttons one level: change user, language and new session each in a group of its own,
            // each group so named, as the shell hides a button by its group), the options panel and the content parent.
            (VariantPath("ShellUI"), "ShellUI:Canvas,CanvasGroup", new[]
            {
                // The options panel stays closed (inactive) until the options button opens it.
                "options:Inactive",
                "NavBar/NavBarButtonSet/AvatarContainer/ShellButtonHandler/AvatarButton:Image,Button", "NavBar/NavBarButtonSet/AvatarContainer/ShellButtonHandler/AvatarButton/AvatarNameText:Text",
                "NavBar/NavBarButtonSet/AvatarContainer/ShellButtonHandler/AvatarButton/TicketsText:TextMeshProUGUI", "NavBar/NavBarButtonSet/AvatarContainer/ShellButtonHandler/AvatarButton/DefaultAvatar:Image",
                "NavBar/NavBarButtonSet/AvatarContainer/ShellButtonHandler/AvatarButton/UserAvatarMask/UserAvatar:Image",
                "NavBar/NavBarButtonSet/HomeContainer/ShellButtonHandler/HomeButton:Image,Button", "NavBar/NavBarButtonSet/Search/ShellButtonHandler/SearchButton:Image,Button",
                "NavBar/NavBarButtonSet/Back/ShellButtonHandler/BackButton:Image,Button", "NavBar/NavBarButtonSet/Options/ShellButtonHandler/OptionsButton:Image,Button",
                "NavBar/NavBarButtonSet/NavigationButtons/NavigationPanel/ShellButtonHandler/ChangeUserButton:Image,Button",
                "NavBar/NavBarButtonSet/NavigationButtons/NavigationPanel/Language/LanguageButton:Image,Button",
                "NavBar/NavBarButtonSet/NavigationButtons/NavigationPanel/Language/LanguageButton/Icon:Image",
                "NavBar/NavBarButtonSet/NavigationButtons/NavigationPanel/NewSession/NewSessionButton:Image,Button",
                "NavBar/NavBarButtonSet/NavigationButtons/NavigationPanel/Language:RectTransform.name=ShellButtonHandler",
                "NavBar/NavBarButtonSet/NavigationButtons/NavigationPanel/NewSession:RectTransform.name=ShellButtonHandler",
                "Content",
            }.Concat(new[] { "Teacher", "ParentDashboard", "ParentHomepage", "Assessments", "Language", "Language_US", "ChangeUser_Phone",
                "Settings", "ImageSettings_INTL", "Privacy", "NewSession_Option", "TimeLimit", "Printables" }
                .Select(b => "options/NavbarOptionsVertical/ShellButtonHandler/" + b.Replace("_", "Button_") + (b.Contains('_') ? "" : "Button") + ":Image,Button"))
                // The US language button's icons, named after the languages; the other markets' language button's icon.
                .Concat(new[] { "en_US", "es_US", "zh_CN" }.Select(l => "options/NavbarOptionsVertical/ShellButtonHandler/LanguageButton_US/" + l))
                .Append("options/NavbarOptionsVertical/ShellButtonHandler/LanguageButton/Icon:Image").ToArray()),
            (VariantPath("TimeLimitWarningUI"), "TimeLimitWarningUI:Canvas", new[] { "Buttons/ShellButtonHandler/TimeLeftButton:Image,Button" }),
            // The password popup (Resources): the input, its texts and the window's buttons, named as OnWindowButtonPressed reads them.
            ("Popup_Password", "Popup_Password", new[]
            {
                "Content/SectionText:TextMeshProUGUI", "Content/ErrorText:TextMeshProUGUI,TextMeshProUGUI.text=The password was incorrect. Please try again.", "Content/PasswordInput:InputField",
                "Content/SendButton:Image,Button", "Content/CloseButton:Image,Button", "Content/ForgotPasswordButton:Image,Button",
            }),
            // Services
            // The debugger's init prefab (Resources SRDebugger.Init, which the wrapper loads in a debug build): the debugger's own init.
            ("SRDebugger.Init", "SRDebugger.Init:SRDebuggerInit", new string[0]),
            // The windows manager's popups ("WindowsManager/<style>": its m_windowsPrefabInBuild, keyed by the style ShowMessageSC
            // names). Change user: the window shows through its canvas group and holds the art (Resources) for the device; the
            // parent's button with its name, avatar and mark, the children's grid, and the child's button (Resources).
            ("WindowsManager/Popup_ChangeUser_Generic", "Popup_ChangeUser_Generic:CanvasGroup", new string[0]),
            ("Popup_ChangeUser_NonFullscreen", "Popup_ChangeUser_NonFullscreen", new[] { "AvatarButton_ChangeuserParent:Image,Button",
                "AvatarButton_ChangeuserParent/Username:TextMeshProUGUI", "AvatarButton_ChangeuserParent/Avatar/Mask/Image:Image",
                "AvatarButton_ChangeuserParent/Selected", "Children:GridLayoutGroup", "CloseButton:Image,Button", "LogoutButton:Image,Button" }
                .Select(c => "Content/UIPanel/" + c).ToArray()),
            ("AvatarButton_Changeuser", "AvatarButton_Changeuser:Image,Button", new[] { "Avatar/Mask/Image:Image", "Username:TextMeshProUGUI", "Selected" }),
            // Time limit: the expiry's password gate (input, its outline, error text, the footer's blocker and buttons), the extension
            // (its panel's translator and animator, the time shown, the error text, the steps and submit), the two confirmations.
            ("WindowsManager/Popup_UserTimeLimit_TimeOut", "Popup_UserTimeLimit_TimeOut", new[] { "PasswordInputField:InputField", "Outline:Image",
                "ErrorText:TextMeshProUGUI,TextMeshProUGUI.text=The password was incorrect. Please try again.", "Footer/Blocker", "Footer/AdjustTimeLimitButton:Image,Button", "Footer/DisableTimeLimitButton:Image,Button",
                "ForgotPasswordButton:Image,Button" }.Select(c => "Content/UIPanel/" + c).ToArray()),
            ("WindowsManager/Popup_UserTimeLimit_AdjustTime", "Popup_UserTimeLimit_AdjustTime", new[] { "Content/UIPanel:LFHandlerComponent,Animator" }
                .Concat(new[] { "TimeIndicatorText:TextMeshProUGUI,TextToTranslate_Popups", "ErrorText:TextMeshProUGUI,TextToTranslate_Popups", "Add15Minutes:Image,Button",
                "Subtract15Minutes:Image,Button", "SubmitButton:Image,Button", "CloseButton:Image,Button" }.Select(c => "Content/UIPanel/" + c)).ToArray()),
            ("WindowsManager/Popup_UserTimeLimit_TimeAdjustedConfirmation", "Popup_UserTimeLimit_TimeAdjustedConfirmation", new[] { "Content/UIPanel/OkButton:Image,Button" }),
            ("WindowsManager/Popup_UserTimeLimit_DisableConfirmation", "Popup_UserTimeLimit_DisableConfirmation", new[] { "Content/UIPanel/YesButton:Image,Button",
                "Content/UIPanel/NoButton:Image,Button" }),
            // Rate the app: rate, no thanks, remind me later, close.
            ("WindowsManager/Popup_RateThisApp", "Popup_RateThisApp", new[] { "RateButton", "NoThanksButton", "RemindButton", "CloseButton" }
                .Select(b => "Content/UIPanel/" + b + ":Image,Button").ToArray()),
            // The connection's return: back online, stay offline, close.
            ("WindowsManager/Popup_OnlineWarning", "Popup_OnlineWarning", new[] { "Content/UIPanel/ReturnToOnlineButton:Image,Button",
                "Content/UIPanel/StayOfflineButton:Image,Button", "Content/UIPanel/CloseButton:Image,Button" }),
            // The age gate (landscape and portrait): its camera (orthographic, a pixel of the 1024x768 screen to a unit), the swipe's hit box with the fill's mask, the fill and the handle.
            ("WindowsManager/Popup_AgeGate", "Popup_AgeGate", new[] { "Camera:Camera,Camera.orthographic=True,Camera.orthographicSize=384", "Content/UIPanel/SwipeBackgroundHitBox:Image",
                "Content/UIPanel/SwipeBackgroundHitBox/SwipeFillMask:Image", "Content/UIPanel/SwipeBackgroundHitBox/SwipeFillMask/SwipeFill:Image",
                "Content/UIPanel/SwipeBackgroundHitBox/SwipeHandle:Image", "Content/UIPanel/CloseButton:Image,Button" }),
            ("WindowsManager/Popup_AgeGate_Portrait", "Popup_AgeGate_Portrait", new[] { "Camera:Camera,Camera.orthographic=True,Camera.orthographicSize=512", "Content/UIPanel/SwipeBackgroundHitBox:Image",
                "Content/UIPanel/SwipeBackgroundHitBox/SwipeFillMask:Image", "Content/UIPanel/SwipeBackgroundHitBox/SwipeFillMask/SwipeFill:Image",
                "Content/UIPanel/SwipeBackgroundHitBox/SwipeHandle:Image", "Content/UIPanel/CloseButton:Image,Button" }),
            // New session (a library's master account) and ending the session: confirm, cancel, close; the message (the prefab's own text,
            // the code's LOG_OUT_TEXT; a teacher's end of session writes its own).
            ("WindowsManager/Popup_StartNewSessionConfirmation", "Popup_StartNewSessionConfirmation", new[] { "ConfirmButton", "CancelButton", "CloseButton" }
                .Select(b => "Content/UIPanel/" + b + ":Image,Button").ToArray()),
            ("WindowsManager/Popup_EndSessionConfirmation", "Popup_EndSessionConfirmation", new[] { "Message:TextMeshProUGUI,TextMeshProUGUI.text=" +
                CYDAVIK.DalneTia.Popups.TeacherLogoutConfirmationWindow.LOG_OUT_TEXT, "ConfirmButton:Image,Button",
                "CancelButton:Image,Button", "CloseButton:Image,Button" }.Select(c => "Content/UIPanel/" + c).ToArray()),
            // The parent gate asking for a code (PopupManager's app popup): its type is the prefab's value; the code and the input
            // are its controller's texts (their placeholders).
            (VariantPath("ParentGateCode"), "ParentGateCode:ParentGateCodeController,ParentGatePopUp,ParentGatePopUp.m_parentGateType=PARENTGATECODE", new string[0]),
            // The parent gate asking for a swipe to the right (the default type): its controller adds the swipe detection.
            // (It is its own animator: the end of its close clip tells it it closed, and the offline home's app links and logout go on from there.)
            (VariantPath("ParentGateSwipe"), "ParentGateSwipe:ParentGateSwipeController,ParentGatePopUp,ParentGatePopUp.animator=@,Animator.runtimeAnimatorController=ParentGatePopUp,"
                + "Animator.runtimeAnimatorController.m_Clips=PopUpOpen;PopUpClose+OnAnimationComplete(PopUpClose)@1", new string[0]),
            // The membership check (an offline subscription that ended): the popup, its own animator (the end of its close clip removes it),
            // its title and message (the code's parent copy) and its OK button, which closes it.
            (VariantPath("MembershipVerificationPopUp"), "MembershipVerificationPopUp:MembershipVerificationPopUp,MembershipVerificationPopUp.animator=@,"
                + "Animator.runtimeAnimatorController=MembershipVerificationPopUp,Animator.runtimeAnimatorController.m_Clips=PopUpOpen;PopUpClose+OnAnimationComplete(PopUpClose)@1",
                new[] { "title:TextMeshProUGUI,TextMeshProUGUI.text=Membership Verification",
                "message:TextMeshProUGUI,TextMeshProUGUI.text=Please go online so we can briefly verify your member status.",
                "OkButton:Image,Button,Button.onClick=+@MembershipVerificationPopUp.ClosePopup", "OkButton/label_0:TextMeshProUGUI,TextMeshProUGUI.text=OK" }
                .Select(c => "Content/UIPanel/" + c).Append(":MembershipVerificationPopUp.m_UIObject=@Content").ToArray()),
            // Forgot password (the login page's button) and its confirmation: the windows, and the art each loads for the device
            // (Resources) outside the paywall: the email's label and input, the error text in its container, send, support, close.
            ("WindowsManager/LoginPopup_ForgotPassword", "LoginPopup_ForgotPassword", new string[0]),
            ("!PrefabsForBuildOnly/Login/LoginPopup_ForgotPassword_Tablet", "LoginPopup_ForgotPassword_Tablet", new[] { "EmailText:Text", "EmailInput:InputField",
                "Error/ErrorText:TextMeshProUGUI", "SendButton:Image,Button", "SupportButton:Image,Button", "CloseButton:Image,Button" }.Select(c => "Content/UIPanel/" + c).ToArray()),
            ("WindowsManager/LoginPopup_Confirmation", "LoginPopup_Confirmation", new string[0]),
            ("!PrefabsForBuildOnly/Login/LoginPopup_Confirmation_Tablet", "LoginPopup_Confirmation_Tablet", new[] { "title:TextMeshProUGUI", "message:TextMeshProUGUI",
                "OkButton:Image,Button" }.Select(c => "Content/UIPanel/" + c).ToArray()),
            // The time left (the time-limit dial): its panel's translator, the time shown, the password's input, outline and error,
            // the footer's blocker and buttons.
            ("WindowsManager/Popup_UserTimeLimit_TimeLeft", "Popup_UserTimeLimit_TimeLeft", new[] { "Content/UIPanel:LFHandlerComponent" }.Concat(new[] {
                "SectionText:TextMeshProUGUI,TextToTranslate_Popups", "ErrorText:TextMeshProUGUI,TextMeshProUGUI.text=The password was incorrect. Please try again.", "PasswordInputField:InputField", "Outline:Image", "Footer/Blocker",
                "Footer/AdjustTimeLimitButton:Image,Button", "Footer/DisableTimeLimitButton:Image,Button", "ForgotPasswordButton:Image,Button", "CloseButton:Image,Button" }
                .Select(c => "Content/UIPanel/" + c)).ToArray()),
            // A library's login (the page's openPopup): email, password, the failure message and the buttons.
            ("WindowsManager/LibraryLoginPopup", "LibraryLoginPopup", new[] { "EmailInputField:TMP_InputField", "PasswordInputField:TMP_InputField", "MessageText:TextMeshProUGUI",
                "LoginButton:Image,Button", "ForgotPasswordButton:Image,Button", "ClickHereButton:Image,Button", "CloseButton:Image,Button" }.Select(c => "Content/UIPanel/" + c).ToArray()),
            // Feedback (the page's openPopup): the message's input, send and close.
            ("WindowsManager/Popup_Feedback", "Popup_Feedback", new[] { "Message:InputField", "ConfirmButton:Image,Button", "CloseButton:Image,Button" }
                .Select(c => "Content/UIPanel/" + c).ToArray()),
            // The one-button message (an expired account's): title, message, the button with its label, close.
            ("WindowsManager/Popup_Generic1button", "Popup_Generic1button", new[] { "title:TextMeshProUGUI", "message:TextMeshProUGUI", "CTAButton:Image,Button",
                "CTAButton/label_0:TextMeshProUGUI", "CloseButton:Image,Button" }.Select(c => "Content/UIPanel/" + c).ToArray()),
            // An announcement (the server's post-login popup): its content's builder finds the message and the footer's buttons.
            ("WindowsManager/Popup_Announcement", "Popup_Announcement", new[] { "Content:AnnouncementContentBuilder", "Content/UIPanel/PopupContent/Message",
                "Content/UIPanel/Footer:HorizontalLayoutGroup", "Content/UIPanel/Footer/CTAButtonLeft:Image,Button", "Content/UIPanel/Footer/GotoButton:Image,Button",
                "Content/UIPanel/CloseButton:Image,Button" }),
            // A feature or account unavailable: the art the window loads (Resources) outside web pages, its message and close.
            ("Popup_FeatureUnavailable_Unity", "Popup_FeatureUnavailable_Unity", new[] { "message:TextMeshProUGUI", "CloseButton:Image,Button" }
                .Select(c => "Content/UIPanel/" + c).ToArray()),
            // The language switch the parent disallows (the options' language button): to the parent's settings, close.
            ("WindowsManager/Popup_LanguageToggle", "Popup_LanguageToggle", new[] { "ParentSettingsButton", "CloseButton" }
                .Select(b => "Content/UIPanel/" + b + ":Image,Button").ToArray()),
            // The level choice (the server's CN path upgrade): rows "Row<n>", each with its highlight, its toggle and its confirm button.
            ("WindowsManager/CNLevelSelector_PopUp", "CNLevelSelector_PopUp", Enumerable.Range(1, 3).SelectMany(n => new[] { "Row" + n + "/Highlight:Image",
                "Row" + n + "/Level" + n + "Toggle:Toggle", "Row" + n + "/Level" + n + "Button:Button" }).Select(c => "Content/UIPanel/PopUp/Scroll View/Viewport/Content/" + c)
                .Concat(new[] { "Content/UIPanel/CloseButton:Image,Button" }).ToArray()),
            // The kill switch's prompts: title, message and the buttons named as the prompt's callback reads them, with their labels.
            ("WindowsManager/Popup_KillSwitchRestrictive", "Popup_KillSwitchRestrictive", new[] { "title", "message", "Update/label_0" }
                .Select(c => "Content/UIPanel/" + c + ":TextMeshProUGUI,TextToTranslate_Popups").Prepend("Content/UIPanel/Update:Image,Button").ToArray()),
            ("WindowsManager/Popup_KillSwitchInformative", "Popup_KillSwitchInformative", new[] { "title", "message", "Download/label_1", "Remind Me Later/label_0" }
                .Select(c => "Content/UIPanel/" + c + ":TextMeshProUGUI,TextToTranslate_Popups")
                .Prepend("Content/UIPanel/Remind Me Later:Image,Button").Prepend("Content/UIPanel/Download:Image,Button").ToArray()),
            // The music video app's popup: the stores' icons and launch buttons (the store's own shown), confirm, close.
            ("WindowsManager/Popup_MusicVideosApp", "Popup_MusicVideosApp", new[] { "Body/StoreIconContainer/Icon_Android:Image,Inactive",
                "Body/StoreIconContainer/Icon_IOS:Image,Inactive", "Footer/LaunchButtonContainer/Google:Image,Inactive", "Footer/LaunchButtonContainer/Amazon:Image,Inactive",
                "Footer/LaunchButtonContainer/Samsung:Image,Inactive", "Footer/LaunchButtonContainer/iOS:Image,Inactive", "Footer/ConfirmButton:Image,Button",
                "CloseButton:Image,Button" }.Select(c => "Content/UIPanel/" + c).ToArray()),
            // An error occurred (the server's popup key): back home, close. The Just For Me message (a post-login popup): close.
            ("WindowsManager/Popup_ErrorOccured", "Popup_ErrorOccured", new[] { "BackButton", "CloseButton" }.Select(b => "Content/UIPanel/" + b + ":Image,Button").ToArray()),
            ("WindowsManager/AnnouncementPopup", "AnnouncementPopup", new[] { "Content/UIPanel/CloseButton:Image,Button" }),
            // The CN level announcement (a post-login popup): the header's image, to the learning path, close.
            ("WindowsManager/CN_Level_Announcements", "CN_Level_Announcements", new[] { "PopupContent/Header/Image:Image", "CTAButtonRight:Image,Button",
                "CloseButton:Image,Button" }.Select(c => "Content/UIPanel/" + c).ToArray()),
            // Logging out (the change-user popup's logout button): confirm, cancel, close.
            ("WindowsManager/Popup_LogoutConfirmation", "Popup_LogoutConfirmation", new[] { "title:TextMeshProUGUI", "message:TextMeshProUGUI", "ConfirmButton:Image,Button",
                "CancelButton:Image,Button", "CloseButton:Image,Button" }.Select(c => "Content/UIPanel/" + c).ToArray()),
            // The parent password and a feature unavailable: the windows; each loads its art (Resources Popup_Password, Popup_FeatureUnavailable_Unity).
            ("WindowsManager/Password_PopUp_Loader", "Password_PopUp_Loader", new string[0]),
            ("WindowsManager/Popup_FeatureUnavailable", "Popup_FeatureUnavailable", new string[0]),
            // An app popup the server may name (OpenPopupSC): the popup and its UI.
            (VariantPath(Constellation.Popups.V1.AppPopups.OOPSPOPUP), Constellation.Popups.V1.AppPopups.OOPSPOPUP + ":GenericSingleButtonPopUp", new[] { "UI" }),
            // Shell and landing pages
            // Landing pages: each button under its handler group ("Buttons/<group>/<button>"), as the pages' content data names them.
            (VariantPath("Pages/SiteMapLandingUI"), "SiteMapLandingUI", SiteMapButtons),
            // Outside the US the site map loads its "_CN" art, with the same buttons (the same content data names them).
            (VariantPath("Pages/SiteMapLandingUI_CN"), "SiteMapLandingUI_CN", SiteMapButtons),
            (VariantPath("Pages/ZooUI"), "ZooUI", new[] { "Buttons/AnimationButtonWithParameters/ZooKeeper/ZooKeeper/ZooKeeper:Image,SkeletonGraphic",
                "Buttons/ButtonWithParameters/Lion:Image" }),
            (VariantPath("Pages/FarmUI"), "FarmUI", new[] { "Buttons/AnimationButtonWithParameters/Farmer/Farmer:Image,SkeletonGraphic", "Buttons/ButtonWithParameters/Cow:Image" }),
            // The plaza's art is chosen by season (AssetEventSelector), so it is registered under each season's variant.
            (VariantPath("Pages/ShoppingPlazaLandingUI"), "ShoppingPlazaLandingUI", new[] { "BoysClothing", "GirlsClothing", "Furniture", "PetsShop", "ToyStore" }
                .Select(b => "Content/ShoppingPlaza/FromPSD/background/Buttons/GlowButtonWithParameters/" + b + ":Image,Button").ToArray()),
            (VariantPath("Pages/ShoppingPlazaLandingUI").Replace("NoEvent", "Winter"), "ShoppingPlazaLandingUI", new[] { "BoysClothing", "GirlsClothing", "Furniture", "PetsShop", "ToyStore" }
                .Select(b => "Content/ShoppingPlaza/FromPSD/background/Buttons/GlowButtonWithParameters/" + b + ":Image,Button").ToArray()),
            (VariantPath("Pages/ShoppingPlazaLandingUI").Replace("NoEvent", "Spring"), "ShoppingPlazaLandingUI", new[] { "BoysClothing", "GirlsClothing", "Furniture", "PetsShop", "ToyStore" }
                .Select(b => "Content/ShoppingPlaza/FromPSD/background/Buttons/GlowButtonWithParameters/" + b + ":Image,Button").ToArray()),
            (VariantPath("Pages/ShoppingPlazaLandingUI").Replace("NoEvent", "Autumn"), "ShoppingPlazaLandingUI", new[] { "BoysClothing", "GirlsClothing", "Furniture", "PetsShop", "ToyStore" }
                .Select(b => "Content/ShoppingPlaza/FromPSD/background/Buttons/GlowButtonWithParameters/" + b + ":Image,Button").ToArray()),
            (VariantPath("Pages/FurnitureShopLandingUI"), "FurnitureShopLandingUI", new[] { "Buttons/GlowButtonWithParameters/Bedroom:Image,Button",
                "Buttons/GlowButtonWithParameters/Furniture:Image,Button" }),
            (VariantPath("Pages/PetsShopUI"), "PetsShopUI", new[] { "Buttons/GlowButtonWithParameters/Hamsters:Image,Button", "Buttons/GlowButtonWithParameters/Fish:Image,Button",
                "Buttons/GlowButtonWithParameters/Pets:Image,Button" }),
            (VariantPath("Pages/ToyStoreUI"), "ToyStoreUI", new[] { "Buttons/GlowButtonWithParameters/Toys:Image,Button" }),
            // The zoo and farm maps: their animals' buttons (loaded content, with their handler and parameters in the data) go under Map.
            (VariantPath("Pages/ZooMapUI"), "ZooMapUI", new[] { "Map" }),
            (VariantPath("Pages/FarmMapUI"), "FarmMapUI", new[] { "Map" }),
            // Teacher landing: the containers the roster's avatar buttons go into, the teacher's panel and divider (hidden for a
            // single teacher), the student panel's heading and the dropdown's list, held by the page's own references.
            (VariantPath("Pages/TeacherLandingUI"), "TeacherLandingUI:TeacherLandingPage", new[] { "Content/UIPanel/Body/StudentContainer/BottomPanel/ScrollView_Student/Viewport/Content",
                "Content/UIPanel/Body/TeacherContainer/BottomPanel/ScrollView_Teacher/Viewport/Content", "Content/UIPanel/Body/Divider",
                "Content/UIPanel/Body/StudentContainer/TopPanel/Text:TextMeshProUGUI", "Content/UIPanel/Body/StudentContainer/TopPanel/Dropdown/Content",
                ":TeacherLandingPage.m_teacherContainer=@Content.UIPanel.Body.TeacherContainer.BottomPanel.ScrollView_Teacher.Viewport.Content," +
                "TeacherLandingPage.m_studentContainer=@Content.UIPanel.Body.StudentContainer.BottomPanel.ScrollView_Student.Viewport.Content," +
                "TeacherLandingPage.m_teacherPanel=@Content.UIPanel.Body.TeacherContainer,TeacherLandingPage.m_divider=@Content.UIPanel.Body.Divider," +
                "TeacherLandingPage.m_dropdownContainer=@Content.UIPanel.Body.StudentContainer.TopPanel.Dropdown.Content," +
                "TeacherLandingPage.m_studentTopPanelText=@Content.UIPanel.Body.StudentContainer.TopPanel.Text" }),
            // Classroom-linked homepage: its buttons, and the two upsell popups with their confirm and close buttons.
            (VariantPath("Pages/ClassroomLinkedAccountUI"), "ClassroomLinkedAccountUI", new[] { "Content/UIPanel/BottomRow/ButtonHandler/ButtonLearningPath:Image",
                "Content/UIPanel/BottomRow/ButtonHandler/ButtonClassroom:Image", "Content/UIPanel/TopRow/ButtonHandler/ButtonMyLessons:Image" }),
            (VariantPath("Pages/ClassroomLinkedAccountUI/ClassroomLinkedAccount_LearningPathPopup"), "ClassroomLinkedAccount_LearningPathPopup",
                new[] { "Content/UIPanel/ButtonHandler/ConfirmButton:Image", "Content/UIPanel/ButtonHandler/CloseButton:Image", "Content/UIPanel/Body/ImagePanel/Spacer" }),
            (VariantPath("Pages/ClassroomLinkedAccountUI/ClassroomLinkedAccount_ClassroomPopup"), "ClassroomLinkedAccount_ClassroomPopup",
                new[] { "Content/UIPanel/ButtonHandler/ConfirmButton:Image", "Content/UIPanel/ButtonHandler/CloseButton:Image" }),
            // The animal page: the movie player with its thumbnail, the popups' and facts player's places, the HUD's facts
            // button, the art activities button and the back button in their handler groups, and the map button's group (the
            // animal's data places its zoo or farm map button there, a blank button of always-in-build art).
            (VariantPath("Pages/AnimalPageUI"), "AnimalPageUI", new[] { "Content/BG_Placeholder/MovieTexture:RawImage,MediaPlayerCtrl",
                "Content/BG_Placeholder/Thumbnail:Image", "Content/PopUpsPlaceholder", "Content/FactsPlayerPlaceholder",
                "Content/UIPanel/NavigationPanel/HUD/LeftPanel/ButtonHandler", "Content/UIPanel/BackButtonPlaceHolder/ButtonHandler/BackButton:Image",
                "Content/UIPanel/NavigationPanel/HUD/RightPanel/ButtonHandler/FactsButton/Glow:Image", "Content/UIPanel/NavigationPanel/HUD/RightPanel/Activities/art_activities:Image",
                "Content/UIPanel/NavigationPanel/HUD/CenterPanel/CarouselLeftPlaceholder", "Content/UIPanel/NavigationPanel/HUD/CenterPanel/CarouselRightPlaceholder" }),
            ("!PrefabsForBuildOnly/AnimalPages/MapButton", "MapButton:Image", new string[0]),
            // The animal page's activities chooser (always-in-build popup) and an activity's button in it.
            ("!PrefabsForBuildOnly/PopUps/CommonAnimalPagePopupActivities", "CommonAnimalPagePopupActivities:ActivitiesPopup", new string[0]),
            (VariantPath("PopUps/ActivityTemplate"), "ActivityTemplate:Image,ActivityPopupButtonHandler,ActivityPopupButtonHandler.m_starIcons=Stars0;Stars1;Stars2;Stars3", new string[0]),
            // The lion's and the cow's facts players (always-in-build popups): the player, its play button's image.
            ("!PrefabsForBuildOnly/PopUps/CommonAnimalPagePopupFactsLion", "CommonAnimalPagePopupFactsLion:FactsPlayer", new[] { "m_play:Image" }),
            ("!PrefabsForBuildOnly/PopUps/CommonAnimalPagePopupFactsCow", "CommonAnimalPagePopupFactsCow:FactsPlayer", new[] { "m_play:Image" }),
            // The ticket machine (Resources): its buttons' labels and controllers; its animation's intro and falling-tickets sequences (one per count).
            ("TicketMachine", "TicketMachine:Canvas,TicketMachine", new[] { "m_tab", "m_playAgain", "m_favorite", "m_shopping", "m_learningPath", "m_morePuzzles", "m_continue" }
                .Select(b => b + "/Label:TextMeshProUGUI").Concat(new[] { "m_playAgain:PlayAgainButtonController", "m_favorite:FavoritesButtonController",
                "m_continue:ContinueButtonController", "m_morePuzzles:MoreButtonController", "m_shopping:ShoppingButtonController", "m_learningPath:LearningPathButtonController",
                // Translated labels (Ticket Machine segment): Play Again's text, and the More button's, set from the activity's end.
                "m_playAgain/Label/text:TextMeshProUGUI,TextMeshProUGUI.text=Play Again", "m_playAgain/Label:TextToTranslate_TicketMachine",
                "m_morePuzzles/Label:TextToTranslate_TicketMachine,TextToTranslate_TicketMachine.text=@", ":TicketMachine.m_moreText=@m_morePuzzles.Label",
                "m_gafMovieClip:GAFMovieClip.m_Sequences=" + string.Join(";", Enumerable.Range(0, 7).Select(i => "Tickets" + i + " 1 10")) }).ToArray()),
            // The favorite's confirmation (Resources): the modal with its canvas group; its texts and buttons are its own references.
            ("FavoritesPopUp", "FavoritesPopUp:CanvasGroup,FavoritesPopupModal", new string[0]),
            // The music keyboard (bundle sp_keyboard): the scene controller with its view and audio player; the notes loader (the
            // controller's and the view's reference) with the songs loader and the song button; the keys (each a button, which
            // selects the pressed key), the labels' on and off buttons and their toggle; the highlight player and the toggle pointing at the keys.
            ("!PrefabsForBundlesOnly/AnyPlatform/international/AnyCountry/sdpi/NoEvent/NoRotation/sp_keyboard/Keyboard", "Keyboard:Keyboard", new[] {
                "KeyboardScene:CYDAVIK.Core.V1.Frameworks.MonoMVC.View,KeyboardSceneController,KeyboardView,AudioPlayer", "KeyboardScene/m_NotesLoader:SongsLoader",
                "KeyboardScene/m_NotesLoader/m_musicButtonManager:SongButtonsView", "KeyboardScene/m_NotesLoader/m_musicButtonManager/m_contentParent/SongButton:Button,MusicPlayButton",
                "KeyboardScene/Keys/Key_C:Image,Button,UIKeyButton,UIKeyButton.m_note=C", "KeyboardScene/Keys/Key_D:Image,Button,UIKeyButton,UIKeyButton.m_note=D", "KeyboardScene/Keys:KeyboardManager",
                "KeyboardScene/m_highlightPlayer:HighlightPlayer.m_keyboardManager=@KeyboardScene.Keys", "KeyboardScene/Labels/On/Button:Button,ShowLabelsButton,ShowLabelsButton.m_on=True",
                "KeyboardScene/Labels/Off/Button:Button,ShowLabelsButton", "KeyboardScene/Labels:UIToogleNotes,UIToogleNotes.m_keyboardManager=@KeyboardScene.Keys,KeyLabelsView" }),
            // A roster's avatar button (teacher landing).
            (VariantPath("Pages/TeacherLandingUI/TeacherLandingAvatarButton"), "TeacherLandingAvatarButton:Image,TeacherLandingAvatarButton", new string[0]),
            // Toddler time: the crank and the animated toys (each an AnimationTrigger button holding its animation, named after the
            // page's sound it plays), the ladybug slider.
            (VariantPath("Pages/ToddlerTimeCompoundUI"), "ToddlerTimeCompoundUI", new[] { "Buttons/AnimationTrigger/Crank:Image", "LadybugSlider:Slider" }
                .Concat(new[] { "monkey", "train", "balloon" }.Select(t => "Buttons/AnimationTrigger/toddler_time_" + t + "/Animation:Animator")).ToArray()),
            // Parent homepage (always-in-build art): the bottom section's button group that the what's-new carousel (loaded content,
            // its component named in the page's data) goes into; the carousel's panels and arrows, its thumbnails and page dots.
            ("!PrefabsForBuildOnly/UIComponents/ParentHomepageUI", "ParentHomepageUI", new[] { "Content/UIPanel/BottomSection/ParentHomepageButtonHandler" }),
            ("!PrefabsForBuildOnly/UIComponents/WhatsNew", "WhatsNew:Image,Button", new[] { "ImagePanel/Mask/ScrollablePanel:ScrollRect,EventSystems.EventTrigger",
                "LabelBG/ArrowButtonL:Image,Button", "LabelBG/ArrowButtonR:Image,Button", "LabelBG/Carousel" }),
            ("!PrefabsForBuildOnly/UIComponents/WhatsNew_Thumbnail", "WhatsNew_Thumbnail", new[] { "Image:Image" }),
            ("!PrefabsForBuildOnly/UIComponents/WhatsNew_Dot", "WhatsNew_Dot:Image", new string[0]),
            // The loading screen after login (Resources): the progress bar showing the facts.
            ("load_screen_US", "load_screen_US", new[] { "ProgressBar:UpdaterProgressBar" }),
            // My room: the drawer (handle, user name, inventory with its scrollbar, category buttons, shopping), the item manager,
            // the location selector (arrows, swipe stop, five slots each holding a room's layers and buy button, and their names).
            (VariantPath("Pages/MyRoomUI_4x3"), "MyRoomUI:Canvas", MyRoomUI),
            (VariantPath("Pages/MyRoomUI_16x9"), "MyRoomUI:Canvas", MyRoomUI),
            // The drawer's cells (Resources): a subcategory's title, an item on its shelf, an empty shelf.
            ("!PrefabsForBuildOnly/MyRoom/MyRoomSubcategory", "MyRoomSubcategory:CanvasGroup,ItemSubcategory,ItemSubcategory.cellIdentifier=Subcategory", new[] { "Title:Image,Button", "Title/Text:TextMeshProUGUI",
                "Title/holder/Chevron", "MyRoomEmptyDrawer/ShelfImage:Image" }),
            ("!PrefabsForBuildOnly/MyRoom/MyRoomDrawerItem", "MyRoomDrawerItem:CanvasGroup,DrawerItem,DrawerItem.cellIdentifier=Item", new[] { "IconShadow", "Shadow/ItemImage:Image", "ShelfImage/Text:TextMeshProUGUI" }),
            // Buying a room (Resources): the modal's ticket sums; its buttons and overlay are its own references.
            ("!PrefabsForBuildOnly/Modal/SpendTicketsModal", "SpendTicketsModal:SpendTicketsModal", new[] { "MyTicketsGroup/MyTicketsDisplay:TextMeshProUGUI",
                "ItemGroup/ItemImage/TicketFrame/TicketPrice:TextMeshProUGUI", "ConfirmMath/MyTicketsCount:TextMeshProUGUI", "ConfirmMath/ItemForPurchase:TextMeshProUGUI",
                "ConfirmMath/ItemForPurchaseCount:TextMeshProUGUI", "ConfirmMath/TicketsLeftCount:TextMeshProUGUI" }.Select(c => "confirmPanel/panel/Content/" + c).ToArray()),
            ("!PrefabsForBuildOnly/MyRoom/MyRoomEmptyDrawer", "MyRoomEmptyDrawer:CanvasGroup,DrawerItemEmpty,DrawerItemEmpty.cellIdentifier=Empty", new[] { "ShelfImage:Image", "Text:TextMeshProUGUI" }),
            // About me: the user's name and avatar (found by name) and the links to the ticket and stats pages.
            (VariantPath("Pages/AboutMeUI_Tablet"), "AboutMeUI", new[] { "Content/Username:TextMeshProUGUI", "Content/Avatar:Image",
                "Buttons/ButtonWithParameters/MyTickets:Image", "Buttons/ButtonWithParameters/MyStats:Image" }),
            (VariantPath("Pages/AboutMeUI_Phone"), "AboutMeUI", new[] { "Content/Username:TextMeshProUGUI", "Content/Avatar:Image",
                "Buttons/ButtonWithParameters/MyTickets:Image", "Buttons/ButtonWithParameters/MyStats:Image" }),
            // My tickets: the totals, the count-by areas and buttons, the shop links.
            (VariantPath("Pages/MyTicketsUI"), "MyTicketsUI", new[] { "TopBarUI/ButtonWithParameters/TotalTickets/Tickets:TextMeshProUGUI",
                "MainPageUI/CountByUI/TicketsToday/TicketsLabel:TextMeshProUGUI", "MainPageUI/CountByUI/MainContainer/TicketCount/TicketArea",
                "MainPageUI/CountByUI/MainContainer/TicketCount/TicksArea", "MainPageUI/CountByUI/PagesCount",
                "MainPageUI/CountByUI/CountBy/ButtonWithParameters/Count By (1):Image,Button", "MainPageUI/CountByUI/CountBy/ButtonWithParameters/Count By (5):Image,Button",
                "MainPageUI/CountByUI/CountBy/ButtonWithParameters/LeftArrow:Image", "MainPageUI/CountByUI/CountBy/ButtonWithParameters/RightArrow:Image",
                "MainPageUI/RightSideRailUI/Links/ButtonWithParameters/BoysClothing:Image", "MainPageUI/RightSideRailUI/Links/ButtonWithParameters/FurnitureShopLanding:Image",
                "MainPageUI/RightSideRailUI/Links/ButtonWithParameters/AquariumShop:Image" }.Select(c => "Content/MainContainer/" + c).ToArray()),
            // My tickets' parts: a ticket with its number, a row of five tally ticks, a page's dot.
            (VariantPath("Pages/MyTicketsUI").Replace("/MyTicketsUI/MyTicketsUI", "/MyTicketsUI/Ticket"), "Ticket:Image", new[] { "Number:TextMeshProUGUI" }),
            (VariantPath("Pages/MyTicketsUI").Replace("/MyTicketsUI/MyTicketsUI", "/MyTicketsUI/Tally"), "Tally", new[] { "Tick1:Image", "Tick2:Image", "Tick3:Image", "Tick4:Image", "Tick5:Image" }),
            (VariantPath("Pages/MyTicketsUI").Replace("/MyTicketsUI/MyTicketsUI", "/MyTicketsUI/CarouselDot"), "CarouselDot:Image,Button", new string[0]),
            // My stats: each stat a button (its handler group, which the page's data names) whose count's text is "<Stat>Amount".
            (VariantPath("Pages/MyStatsUI"), "MyStatsUI", new[] { "BooksRead", "ArtCompletions", "PuzzlesCompleted", "SongsPlayed", "TotalActivities", "GamesPlayed",
                "WhiteStars", "TicketsEarnedToday", "GoldStars" }.Select(c => "Content/Stats/ButtonHandler/" + c + "/" + c + "Amount:TextMeshProUGUI").ToArray()),
            // Stores
            // The clothing landing pages: the toggle to the other store, the store entry and the platform the avatar stands on.
            // (The Shop button's label names its font, which the font restorer puts back when the page comes from a downloaded bundle.)
            // The boys' landing is also in the Spanish art (the language variant a Spanish-speaking user gets).
            (VariantPath("Pages/BoysClothingUI"), "BoysClothingUI", BoysClothingUI),
            (VariantPath("Pages/BoysClothingUI").Replace("/en/", "/es/"), "BoysClothingUI", BoysClothingUI),
            (VariantPath("Pages/GirlsClothingUI"), "GirlsClothingUI", new[] { "Content/ClothingStore/FromPSD/Buttons/ToggleButton:Image,Button",
                "Content/ClothingStore/FromPSD/Buttons/GlowButtonWithParameters/toggleglow:Image", "Content/ClothingStore/FromPSD/Buttons/GlowButtonWithParameters/Shop:Image,Button",
                "Content/ClothingStore/Avatar_Platform:Image" }),
            // The store scenes' content: the context, and the store UI under its shopping-centre object.
            ("Scenes/Stores/AquariumStore", "AquariumStore:AquariumStoreContext", StoreUI(false)),
            ("Scenes/Stores/HamsterStore", "HamsterStore:HamsterStoreContext", StoreUI(false)),
            ("Scenes/Stores/FurnitureStore", "FurnitureStore:FurnitureStoreContext", StoreUI(false)),
            ("Scenes/Stores/PetStore", "PetStore:PetStoreContext", StoreUI(false)),
            ("Scenes/Stores/ToyStore", "ToyStore:ToyStoreContext", StoreUI(false)),
            ("Scenes/Stores/BoysClothingStore", "BoysClothingStore:BoysClothingStoreContext", StoreUI(true)),
            // The item rows (three cards each, the row's itemCells), a swatch, the purchase modals and their item lines.
            ("!PrefabsForBuildOnly/Aquarium Shopping Item Row", "Row", Row("GenericItemCellView")),
            ("!PrefabsForBuildOnly/Furniture Shopping Item Row", "Row", Row("GenericItemCellView")),
            ("!PrefabsForBuildOnly/Pet Shopping Item Row", "Row", Row("GenericItemCellView")),
            ("!PrefabsForBuildOnly/Toys Shopping Item Row", "Row", Row("GenericItemCellView")),
            ("!PrefabsForBuildOnly/Hamster Shopping Item Row", "Row", Row("GenericItemCellView")),
            ("!PrefabsForBuildOnly/Shopping/Boys Shopping Item Row", "Row", Row("ClothingItemCellView")),
            ("!PrefabsForBuildOnly/Shopping/SwatchCell", "SwatchCell", new[] { "Swatch:Image", "Selected:Image,Inactive", "Unselected:Image" }),
            // The single-item confirmation with its swatches, and the item display it holds.
            ("!PrefabsForBuildOnly/PurchaseItemwSwatchesModal", "PurchaseItemwSwatchesModal", new[] { "BG_Overlay:Image", "ScaleAnchor/Modal UI:CanvasGroup" }
                .Concat(new[] { "TopSection/CloseTab:Image,Button", "GroupPriceTotal/Right Button:Image,TextMeshProButton", "GroupPriceTotal/Left Button:Image,TextMeshProButton",
                "GroupPriceTotal/Right Button/Text:TextMeshProUGUI", "GroupPriceTotal/Left Button/Text:TextMeshProUGUI", "TopSection/ModalMessage:TextMeshProUGUI",
                "TopSection/AlreadyOwnMessage:TextMeshProUGUI", "TopSection/ModalTitle:TextMeshProUGUI", "ItemGroup", "GroupPriceTotal/ConfirmMath/MyTicketsCount:TextMeshProUGUI",
                "GroupPriceTotal/ConfirmMath/ItemForPurchase:TextMeshProUGUI", "GroupPriceTotal/ConfirmMath/ItemForPurchaseCount:TextMeshProUGUI",
                "GroupPriceTotal/ConfirmMath/TicketsLeftCount:TextMeshProUGUI" }.Select(c => "ScaleAnchor/Modal UI/" + c)).ToArray()),
            ("!PrefabsForBuildOnly/ItemDisplayWSwatches", "ItemDisplayWSwatches", new[] { "ItemInfo/ItemImage:Image", "ItemInfo/ItemName:TextMeshProUGUI",
                "ItemInfo/ItemName/ItemTicket/ItemPrice:TextMeshProUGUI", "SwatchBox/Viewport", "SwatchBox/content",
                "SwatchBox:ScrollRect,ScrollRect.viewport=@SwatchBox.Viewport,ScrollRect.content=@SwatchBox.content" }),
            // The one-item info modal (insufficient tickets, purchase complete), the outfit (several items) modals (confirm, complete, insufficient tickets), and their item rows.
            ("!PrefabsForBuildOnly/PurchaseInfoModal", "PurchaseInfoModal", PurchaseModal()),
            ("!PrefabsForBuildOnly/PurchaseOutfitModal", "PurchaseOutfitModal", PurchaseModal("ConfirmMath/MyTicketsCount", "ConfirmMath/ItemForPurchase",
                "ConfirmMath/ItemForPurchaseCount", "ConfirmMath/TicketsLeftCount", "GroupPriceTotal/ItemTicket/ItemPrice")),
            ("!PrefabsForBuildOnly/PurchaseOutfitCompleteModal", "PurchaseOutfitCompleteModal", PurchaseModal("GroupPriceTotal/TotalPrice", "GroupPriceTotal/ItemTicket/ItemPrice")),
            ("!PrefabsForBuildOnly/PurchaseOutfitInfoModal", "PurchaseOutfitInfoModal", PurchaseModal("GroupPriceTotal/TotalPrice", "GroupPriceTotal/ItemTicket/ItemPrice")),
            ("!PrefabsForBuildOnly/ItemLine", "ItemLine:Image", ItemLine),
            ("!PrefabsForBuildOnly/ItemLineComplete", "ItemLineComplete:Image", ItemLine),
            ("!PrefabsForBuildOnly/ItemForSale", "ItemForSale", new[] { "ItemImage:Image", "ItemName:TextMeshProUGUI", "ItemName/PurchaseComplete:Image",
                "ItemName/ItemTicket:Image", "ItemName/ItemTicket/ItemPrice:TextMeshProUGUI" }),
            ("!PrefabsForBuildOnly/AlreadyOwnedModal", "AlreadyOwnedModal", new[] { "BG_Overlay:Image", "ScaleAnchor/Modal UI:CanvasGroup" }
                .Concat(new[] { "Buttons/Right Button:Image,TextMeshProButton", "Buttons/Left Button:Image,TextMeshProButton", "Buttons/Right Button/Text:TextMeshProUGUI",
                "Buttons/Left Button/Text:TextMeshProUGUI", "Header/CloseTab:Image,Button", "Header/ModalTitle:TextMeshProUGUI", "Top/ItemGroup/ItemImage:Image",
                "Top/ItemGroup/ItemName:TextMeshProUGUI", "Top/ModalMessage:TextMeshProUGUI", "ModalQuestion:TextMeshProUGUI" }.Select(c => "ScaleAnchor/Modal UI/" + c)).ToArray()),
            // The font sets the font restorer loads after the server's init (English; the foreign set for other languages or one set for all).
            (VariantPath("EnglishFonts"), "EnglishFonts:FontContainer,FontContainer.m_fonts=Rounded", new string[0]),
            (VariantPath("Fonts").Replace("Fonts/Fonts", "Fonts/ForeignFonts"), "ForeignFonts:FontContainer,FontContainer.m_fonts=Rounded", new string[0]),
            // The classroom's sprite manager (its bundle of shared sprites): the calendar's months and the level badges.
            (VariantPath("Classroom_Assets").Replace("Classroom_Assets/Classroom_Assets", "Classroom_Assets/SpriteManager_ClassroomResSprites"),
                "SpriteManager_ClassroomResSprites:SpritesManager,SpritesManager.spritesList=" + string.Join(";", Enumerable.Range(1, 12)
                .Select(m => new DateTime(2000, m, 1).ToString("MMMM", System.Globalization.CultureInfo.InvariantCulture).ToLower())
                .Concat(Enumerable.Range(1, 12).Select(l => "level" + l.ToString("00")))), new string[0]),
            // Assessments and parent dashboard
            // The parent dashboard home (tablet and phone) with its page.
            (VariantPath("ParentsHome_tablet"), "ParentsHome_tablet:ParentDashboardHome", ParentsHomeUI),
            (VariantPath("ParentsHome_phone"), "ParentsHome_phone:ParentDashboardHome", ParentsHomeUI),
            // The WeChat page (the dashboard's WeChat tile shows it): its canvas and page; its camera is the placeholder of its field.
            (VariantPath("WeChat_PopUp_tablet"), "WeChat_PopUp_tablet:Canvas,CanvasScaler,GraphicRaycaster,WeChatPage", new string[0]),
            (VariantPath("WeChat_PopUp_phone"), "WeChat_PopUp_phone:Canvas,CanvasScaler,GraphicRaycaster,WeChatPage", new string[0]),
            // The phone's notice that assessments are for tablets (the dashboard's assessments tile on a phone).
            (VariantPath("AssessmentCenter_Phone"), "AssessmentCenter_Phone:ParentDashboardAssessmentAvailabilityPopup", new string[0]),
            // The parent password re-prompt (tablet, phone): shown through its canvas and content camera.
            (VariantPath("Password_tablet"), "Password_tablet:Canvas,CanvasScaler,GraphicRaycaster", PasswordUI),
            (VariantPath("Password_phone_portrait"), "Password_phone_portrait:Canvas,CanvasScaler,GraphicRaycaster", PasswordUI),
            (VariantPath("Password_phone_landscape"), "Password_phone_landscape:Canvas,CanvasScaler,GraphicRaycaster", PasswordUI),
            // The teacher choice (kindergarten levels, tablet): the five teacher cards with their animators, and the back button.
            (VariantPath("SettingsSelectTeacher_Kindergarten_Tablet"), "SettingsSelectTeacher_Kindergarten_Tablet", new[] { "Teacher1", "Teacher2", "Teacher3",
                "Teacher4", "Random" }.Select(t => "Content/UIPanel/CenterPanel/GridPanelScrollView/Viewport/ButtonWithParameters/TeacherSelect_" + t + ":Animator")
                .Concat(new[] { "Content/UIPanel/ButtonWithParameters/BackButton" }).ToArray()),
            // The learning path levels (tablet): five level buttons, each with its current-level mark, the subheader and the back button.
            (VariantPath("SettingsLearningPathLevelLanding_Tablet"), "SettingsLearningPathLevelLanding_Tablet", Enumerable.Range(1, 5)
                .SelectMany(n => new[] { "Level" + n + ":Image,Button", "Level" + n + "/Text/CurrentLevel" })
                .Select(b => "Content/UIPanel/CenterPanel/GridPanelScrollView/Viewport/ButtonWithParameters/" + b)
                .Concat(new[] { "Content/UIPanel/SubHeader/Levels:TextMeshProUGUI", "Content/UIPanel/ButtonWithParameters/BackButton" }).ToArray()),
            // The learning path levels' details (tablet): the pages' strip, the chevrons, the back button; a level's page.
            (VariantPath("SettingsLearningPathLevels_Root_Tablet"), "SettingsLearningPathLevels_Root_Tablet:CanvasGroup", new[] { "Content/UIPanel/CenterPanel/Content",
                "Content/UIPanel/SubHeader/GroupedPageButton/LeftChevron", "Content/UIPanel/SubHeader/GroupedPageButton/RightChevron", "Content/UIPanel/ButtonWithParameters/BackButton" }),
            (VariantPath("SettingsLearningPathLevels_Level1_Tablet"), "SettingsLearningPathLevels_Level1_Tablet:CanvasGroup", new string[0]),
            (VariantPath("SettingsLearningPathLevels_Level2_Tablet"), "SettingsLearningPathLevels_Level2_Tablet:CanvasGroup", new string[0]),
            (VariantPath("SettingsLearningPathLevels_Level3_Tablet"), "SettingsLearningPathLevels_Level3_Tablet:CanvasGroup", new string[0]),
            (VariantPath("SettingsLearningPathLevels_Level4_Tablet"), "SettingsLearningPathLevels_Level4_Tablet:CanvasGroup", new string[0]),
            (VariantPath("SettingsLearningPathLevels_Level5_Tablet"), "SettingsLearningPathLevels_Level5_Tablet:CanvasGroup", new string[0]),
            // The curriculum overview (tablet): the landing's five levels; the levels' frame (camera, pages' strip, a subheader per level,
            // chevrons, back button) and a level's page.
            (VariantPath("CurriculumOverviewLanding_Tablet"), "CurriculumOverviewLanding_Tablet", Enumerable.Range(1, 5)
                .Select(n => "Content/UIPanel/CenterPanel/GridPanelScrollView/Viewport/ButtonWithParameters/Level" + n + ":Image")
                .Concat(new[] { "Content/UIPanel/ButtonWithParameters/BackButton" }).ToArray()),
            (VariantPath("CurriculumOverviewLevels_Root_Tablet"), "CurriculumOverviewLevels_Root_Tablet:CanvasGroup", Enumerable.Range(1, 5)
                .Select(n => "Content/UIPanel/SubHeader/GroupedPageButton/ContentMask/Content/Level" + n).Concat(new[] { "ContentCamera:Camera", "Content/UIPanel/CenterPanel/Content",
                "Content/UIPanel/SubHeader/GroupedPageButton/LeftChevron", "Content/UIPanel/SubHeader/GroupedPageButton/RightChevron", "Content/UIPanel/ButtonWithParameters/BackButton" }).ToArray()),
            (VariantPath("CurriculumOverviewLevels_Level1_Tablet"), "CurriculumOverviewLevels_Level1_Tablet:CanvasGroup", new string[0]),
            (VariantPath("CurriculumOverviewLevels_Level2_Tablet"), "CurriculumOverviewLevels_Level2_Tablet:CanvasGroup", new string[0]),
            (VariantPath("CurriculumOverviewLevels_Level3_Tablet"), "CurriculumOverviewLevels_Level3_Tablet:CanvasGroup", new string[0]),
            (VariantPath("CurriculumOverviewLevels_Level4_Tablet"), "CurriculumOverviewLevels_Level4_Tablet:CanvasGroup", new string[0]),
            (VariantPath("CurriculumOverviewLevels_Level5_Tablet"), "CurriculumOverviewLevels_Level5_Tablet:CanvasGroup", new string[0]),
            // Customer support (tablet): contact us and the FAQs in the content's button group, the how-to videos in theirs, the back button.
            (VariantPath("CustomerSupport_Tablet"), "CustomerSupport_Tablet:CanvasGroup", new[] { "Content/UIPanel/ButtonWithParameters/BackButton",
                "Content/UIPanel/CenterPanel/GridPanelScrollView/Viewport/Content/ButtonWithParameters/ContactUsButton:Image,Button",
                "Content/UIPanel/CenterPanel/GridPanelScrollView/Viewport/Content/ButtonWithParameters/FAQ:Image,Button",
                "Content/UIPanel/CenterPanel/GridPanelScrollView/Viewport/Content/GroupedPageButton/HowToVideos:Image,Button" }),
            // How-to videos (tablet): a video's tile (its data names the video) with its thumbnail; the player page with its controls (its
            // page's media player is the placeholder of its field).
            (VariantPath("CustomerSupport_HowToVideos_Tablet"), "CustomerSupport_HowToVideos_Tablet:CanvasGroup", new[] { "Content/UIPanel/ButtonWithParameters/BackButton",
                "Content/UIPanel/CenterPanel/GridPanelScrollView/Viewport/Content/HowToVideosButton/AddingAChild:Image",
                "Content/UIPanel/CenterPanel/GridPanelScrollView/Viewport/Content/HowToVideosButton/AddingAChild/ImageBG:Image" }),
            (VariantPath("CustomerSupport_HowToVideoPlayer_Tablet"), "CustomerSupport_HowToVideoPlayer_Tablet:CanvasGroup,ParentHowToVideoPlayerPage", new[] { "Content/UIPanel:CanvasGroup",
                "Content/UIPanel/ButtonWithParameters/BackButton", "Content/UIPanel/Controls/Scrubber:Slider", "Content/UIPanel/Controls/Scrubber/HowToVideosHandle:Image,PointerEventHandler",
                "Content/UIPanel/Controls/CurrentPosition:TextMeshProUGUI", "Content/UIPanel/Controls/TotalLength:TextMeshProUGUI", "Content/UIPanel/Controls/PlayPauseButton:Image,Button",
                "Content/UIPanel/Controls/PlayPauseButton/IconPlay:Image", "Content/UIPanel/Controls/PlayPauseButton/IconPause:Image" }),
            // The assessment pages' header (My Activity): the breadcrumbs' row with the back button, and the home button.
            ("Header/AssessmentHeader", "AssessmentHeader", new[] { "BottomBar/Left/BackButton:Image,Button", "TopBar/HomeButton:Image,Button" }),
            // My Activity's skill page: its container and its content list.
            ("MyActivitySkillIndex", "MyActivitySkillIndex", new string[0]),
            ("MyActivitySkillIndexContent", "MyActivitySkillIndexContent", new[] { "Content" }),
            // My Activity's home (Resources): its container, its scrolling content, an assessment's shell.
            ("MyActivityHome", "MyActivityHome", new string[0]),
            ("MyActivityHomeContent", "MyActivityHomeContent:ScrollRect", new[] { "Content" }),
            ("MyActivityAssessmentListElementShell", "MyActivityAssessmentListElementShell:MyActivityAssessmentListElementShell", new string[0]),
            // A grade's group: its name, and its sorting line's text, on which the links are clicked (their camera orthographic).
            ("MyActivityGradeLevel", "MyActivityGradeLevel:MyActivityGroupElement", new[] { "_groupNameLabel:TextMeshProUGUI", ":MyActivityGroupElement._groupNameLabel=@_groupNameLabel",
                "_sortingAndFiltering/_linkProcessor:TextMeshProUGUI", "_sortingAndFiltering/_linkProcessor/m_Camera:Camera.orthographic=True",
                "_sortingAndFiltering:MyActivitySortingAndFiltering._text=@_sortingAndFiltering._linkProcessor" }),
            // An assessment's score (a medallion for each proficiency level, its percent and count) and an activity row's label.
            ("ScoreContainer", "ScoreContainer:MyActivityActivityScoreElement,MyActivityActivityScoreElement._medallionImages=Medallion1;Medallion2;Medallion3;Medallion4", new[] {
                "Percent:TextMeshProUGUI", "Correct:TextMeshProUGUI", ":MyActivityActivityScoreElement._percenText=@Percent", ":MyActivityActivityScoreElement._correctText=@Correct" }),
            ("MyActivityActivityListElement", "MyActivityActivityListElement:MyActivityActivityListElement", new[] { "Label:TextMeshProUGUI", ":MyActivityActivityListElement._label=@Label" }),
            // The full report's table row: a colour for each result state.
            ("TABLET/TableGraphItem", "TableGraphItem:ResultTableItem,ResultTableItem.m_colors=#FFFFFF;#FFFFFF;#FFFFFF;#FFFFFF;#FFFFFF", new string[0]),
            // My account (tablet), with its page: membership, billing with its badge, the cancellation policy, customer support, the terms and the
            // privacy policy in their button group; the back button and the language toggle.
            (VariantPath("MyAccount_Tablet"), "MyAccount_Tablet:CanvasGroup,ParentMyAccountPage", new[] { "Membership", "Billing", "Billing/NotificationIcon/Image/number:TextMeshProUGUI",
                "CancellationPolicy", "CustomerSupport", "TermsAndConditions", "PrivacyPolicy" }.Select(b => "Content/UIPanel/CenterPanel/GridPanelScrollView/Viewport/GroupedPageButton/" + b)
                .Concat(new[] { "Content/UIPanel/ButtonWithParameters/BackButton", "Content/UIPanel/ButtonWithParameters/LanguageToggle" }).ToArray()),
            // Choosing a child (tablet): the cards' grid and the back button; a card: its button, name, avatar and icons.
            (VariantPath("SettingsSelectChild_Tablet"), "SettingsSelectChild_Tablet", new[] { "Content/UIPanel/CenterPanel/GridPanelScrollView/Viewport/Content",
                "Content/UIPanel/ButtonWithParameters/BackButton" }),
            ("ChildTile_Tablet", "ChildTile_Tablet:Image,Button", new[] { "TextContainer/Text:Text", "IconContainer/UserAvatarOutline/UserAvatarMask/UserAvatarIcon:Image",
                "IconContainer/AllUsers", "IconContainer/AddChild", "ParentIcon:Inactive" }),
            // The settings' frame (tablet): its camera, the pages' strip, the subheaders' strip and the back button.
            (VariantPath("SettingsRoot_Tablet"), "SettingsRoot_Tablet:CanvasGroup", new[] { "ContentCamera:Camera", "Content/UIPanel/CenterPanel/Content",
                "Content/UIPanel/SubHeader/GroupedPageButton/ContentMask/Content/Audio",
                "Content/UIPanel/SubHeader/GroupedPageButton/ContentMask/Content/Permissions", "Content/UIPanel/ButtonWithParameters/BackButton" }),
            // Billing (tablet): its frame (camera, pages' strip, subheaders' strip, back button) and the PayPal page's three panels.
            (VariantPath("MyAccountBilling_Root_Tablet"), "MyAccountBilling_Root_Tablet:CanvasGroup", new[] { "ContentCamera:Camera", "Content/UIPanel/CenterPanel/Content",
                "Content/UIPanel/SubHeader/GroupedPageButton/ContentMask/Content/PayPal", "Content/UIPanel/ButtonWithParameters/BackButton" }),
            (VariantPath("MyAccountBilling_PayPal_Tablet"), "MyAccountBilling_PayPal_Tablet:CanvasGroup", new[] {
                "MyAccountBilling_PayPal_Landing/Viewport/GroupedPageButton/PayPalButton:Image,Button",
                "MyAccountBilling_PayPal_Landing/Viewport/GroupedPageButton/PayPalText/Container/TextPanel/Text:TextMeshProUGUI", "MyAccountBilling_PayPal_Confirmation",
                "MyAccountBilling_PayPal_Error/UIPanel/ButtonWithParameters/Error_Text_Body:TextMeshProUGUI" }),
            // The credit card page (tablet): the card's details (message, number, holder), the edit form (inputs, expiry dropdowns), the error,
            // confirmation and PayPal panels, each panel's buttons in its group; the billing history popup and its row (Resources).
            (VariantPath("MyAccountBilling_CreditCard_Tablet"), "MyAccountBilling_CreditCard_Tablet:CanvasGroup", new[] { "Content/MessagePanel/Container/TextPanel/Text:TextMeshProUGUI",
                "Content/CardNumberButton/UserInput/Text:TextMeshProUGUI", "Content/CardholderNameButton/UserInput/Text:TextMeshProUGUI" }
                .Select(c => "MyAccountBilling_CreditCard_Details/ScrollRect/Viewport/" + c)
                .Concat(new[] { "CardNumberButton", "CardholderNameButton", "CVVButton", "BillingZipCodeButton" }
                .Select(c => "MyAccountBilling_CreditCard_Edit/ScrollRect/Viewport/Content/" + c + "/UserInput/TextboxEditPanel/TextBoxEdit:InputField"))
                .Concat(new[] { ("Month_Dropdown", Enumerable.Range(1, 12).Select(m => m.ToString("00"))), ("Year_Dropdown", Enumerable.Range(2026, 11).Select(y => y.ToString())) }
                .SelectMany(d => new[] { d.Item1 + ":TMP_Dropdown", d.Item1 + "/Label:TextMeshProUGUI", d.Item1 + ":TMP_Dropdown.captionText=@" + Expiry.Replace('/', '.') + d.Item1 + ".Label",
                d.Item1 + ":TMP_Dropdown.options=" + string.Join(";", d.Item2) }).Select(c => Expiry + c))
                .Concat(new[] { "Details/ButtonWithParameters/Details_Edit_button", "Details/ButtonWithParameters/CreditCard_TransactionHistoryButton",
                "Details/ButtonWithParameters/CreditCard_CustomerSupportButton", "Edit/ButtonWithParameters/Edit_Cancel_button", "Edit/ButtonWithParameters/Edit_Done_button",
                "BillingError/UIPanel/ButtonWithParameters/Billing_Error_Ok_button", "ServerError/UIPanel/ButtonWithParameters/Server_Error_Ok_button",
                "Confirmation/ButtonWithParameters/Confirmation_Ok_button", "PaypalAccount" }.Select(c => "MyAccountBilling_CreditCard_" + c)).ToArray()),
            (VariantPath("MyAccount_TransactionHistory_Tablet"), "MyAccount_TransactionHistory_Tablet:Canvas,CanvasGroup", new[] { "Content/UIPanel/CenterPanel/VerticalPanelScrollView/Viewport/Content",
                "Content/UIPanel/Header/GroupedPageButton/BackButton:Image,Button", "Content/UIPanel/Footer/GroupedPageButton/CustomerSupport:Image,Button" }),
            ("TransactionItem_Tablet", "TransactionItem_Tablet:TransactionItem", new string[0]),
            // The membership pages (tablet): billing and customer support in their group, the back button.
            (VariantPath("MyAccount_Membership_Tablet"), "MyAccount_Membership_Tablet:CanvasGroup", new[] { "Content/UIPanel/ButtonWithParameters/BackButton",
                "Content/UIPanel/CenterPanel/GridPanelScrollView/Viewport/GroupedPageButton/Billing", "Content/UIPanel/CenterPanel/GridPanelScrollView/Viewport/GroupedPageButton/CustomerSupport" }),
            (VariantPath("MyAccount_Membership_Itunes_Tablet"), "MyAccount_Membership_Itunes_Tablet:CanvasGroup", new[] { "Content/UIPanel/ButtonWithParameters/BackButton",
                "Content/UIPanel/CenterPanel/GridPanelScrollView/Viewport/GroupedPageButton/CustomerSupport" }),
            // The FAQs (tablet): the questions' list, a question row, the answer page with its question and text rows.
            (VariantPath("CustomerSupport_FAQ_Main_Tablet"), "CustomerSupport_FAQ_Main_Tablet:CanvasGroup", new[] {
                "Content/UIPanel/CenterPanel/VerticalPanelScrollView/Viewport/Content", "Content/UIPanel/ButtonWithParameters/BackButton" }),
            (VariantPath("CustomerSupport_FAQ_Question_Tablet"), "CustomerSupport_FAQ_Question_Tablet", new[] {
                "GroupedPageButton/QuestionButton:Image,Button", "GroupedPageButton/QuestionButton/TextPanel/Text:TextMeshProUGUI" }),
            (VariantPath("CustomerSupport_FAQ_Content_Tablet"), "CustomerSupport_FAQ_Content_Tablet:CanvasGroup", new[] { "Content/UIPanel/SubHeader/TextPanel/Text:TextMeshProUGUI",
                "Content/UIPanel/CenterPanel/VerticalPanelScrollView/Viewport/Content", "Content/UIPanel/ButtonWithParameters/BackButton" }),
            (VariantPath("CustomerSupport_FAQ_Element_Text_Tablet"), "CustomerSupport_FAQ_Element_Text_Tablet", new[] { "Text:TextMeshProUGUI" }),
            // The parent assessment center: its context, and under the context's center object the views' children (the list's scroll view,
            // the banner, tabs, avatar and child selector, the header's buttons).
            ("ParentAssessmentCenter", "ParentAssessmentCenter:PAContext", new[] { "NavigationContainer:ScrollRect", "NavigationContainer/Content",
                "NavigationBar:BannerNotification", "NavigationBar/RightSide/TabMenu:TabMenu", "NavigationBar/Centered/Profile/Avatar/Image/AvatarPicture:Image",
                "NavigationBar/Centered/Profile/ChildSelector:AssessmentChildSelector", "NavigationBar/Centered/Profile/ChildSelector/m_itemPrefab:LayoutElement,LayoutElement.minWidth=200,LayoutElement.minHeight=60",
                "Header/BottomBar/Right/ParentNotificationsHeaderBadge:Image,Button",
                "Header/BottomBar/Right/TakeTourButton:Image,Button", "Header/BottomBar/Left/BackButton:Image,Button", "Header/TopBar/HomeButton:Image,Button" }
                .Select(c => "_assessmentCenterGameObject/" + c).ToArray()),
            // The center's list rows, its confirm popup and its warning popup: each its component (the engine fills their serialized children).
            // A grade's skill groups sit in their own section (a grade with none drops the section, not the grade).
            ("AssessmentCenter/AssessmentsList/ALEGradeLevel", "ALEGradeLevel:AssessmentListElementGradeLevel", new[] { "SkillGroupsSection/SkillGroups",
                ":AssessmentListElementGradeLevel._skillGroupsParent=@SkillGroupsSection.SkillGroups" }),
            ("AssessmentCenter/AssessmentsList/ALESkillGroup", "ALESkillGroup:AssessmentListElementSkillGroup", new string[0]),
            ("AssessmentCenter/AssessmentsList/ALEUnStarted", "ALEUnStarted:AssessmentListElementUnStarted", new string[0]),
            ("AssessmentCenter/AssessmentsList/ALEUnStartedFull", "ALEUnStartedFull:AssessmentListElementUnStarted", new string[0]),
            ("AssessmentCenter/AssessmentsList/ALEInProgress", "ALEInProgress:AssessmentListElementInProgress", new string[0]),
            ("AssessmentCenter/AssessmentsList/ALECompleted", "ALECompleted:AssessmentListElementCompleted", new string[0]),
            ("ConfirmPopup", "ConfirmPopup:ConfirmPopup", new string[0]),
            ("AssessmentCenterWarningModal", "AssessmentCenterWarningModal:AssessmentCenterWarningModal", new string[0]),
            // The center's tour (first visit, TakeTourButton): its slides (a title and a text each; the pictures blank), a bullet for each made from the template;
            // its buttons call the tour's Next, Prev and OnGotIt.
            ("TourPopup", "TourPopup:CanvasGroup,TourPopup,TourPopup.m_content=Assessments|Take an assessment with your child.;Results|See how your child did in each skill.;" +
                "Lessons|Open the lessons for the skills to work on.", new[] { "m_nextButton:Button.onClick=+@TourPopup.Next", "m_prevButton:Button.onClick=+@TourPopup.Prev",
                "m_gotItButton:Button.onClick=+@TourPopup.OnGotIt" }),
            // The bell's notifications: the list's item template, whose dismiss button is its clickable listener.
            ("ParentAssessmentNotificationPopup", "ParentAssessmentNotificationPopup:ParentAssessmentNotificationPopupView", new[] { "m_itemPrefab/DismissButton:Image,Button",
                "m_itemPrefab:ParentAssessmentNotificationItemView.m_clickableListeners=@m_itemPrefab.DismissButton" }),
            // The full report's window (tablet): its tabs (table, bars, progress), each a toggle with its image and its label.
            ("TABLET/ResultWindow", "ResultWindow:CanvasGroup,ResultScreen", new[] { "Table", "Bars", "Progress" }.SelectMany(t => new[] { "Tabs/" + t + ":TabElement",
                "Tabs/" + t + "/m_button:Image", "Tabs/" + t + "/m_button:Toggle.image=@Tabs." + t + ".m_button", "Tabs/" + t + "/m_button/Label:TextMeshProUGUI,TextMeshProUGUI.text=" + t })
                .Concat(new[] { ":ResultScreen.m_tabElements=@Tabs.Table;@Tabs.Bars;@Tabs.Progress" }).ToArray()),
            // Taking an assessment: its context, and under the context's view object the back button, the card decks and the question panel
            // (skill labels on the progress panel; under the card parent skip, no response in the panel's toggle group (which lets it be off until the panel
            // sets it), submit with its arrow, the audio player, the question's place).
            ("AssessmentExperience", "AssessmentExperience:AEContext", new[] { "_experienceGameObject:CanvasGroup" }.Concat(new[] { "BackButton:Image,Button",
                "QuestionDeck", "DiscardedDeck", "ActiveCard", "QuestionCardController:CanvasGroup,ToggleGroup,ToggleGroup.allowSwitchOff=True" }.Concat(new[] {
                "QuestionCardProgressPanel/AssessmentSkillInfo/GroupNameLabel:TextMeshProUGUI", "QuestionCardProgressPanel/AssessmentSkillInfo/SkillNameLabel:TextMeshProUGUI",
                "CardParent:CanvasGroup", "CardParent/SkipButton:Image,Button",
                "CardParent/isNoResponse:Toggle,Toggle.m_Group=@_experienceGameObject.QuestionCardController", "CardParent/Submit:Image,Button", "CardParent/Submit/CenterAnchor/Arrow",
                "CardParent/AudioPlayer:CanvasGroup", "CardParent/AudioPlayer/Fill:Image", "CardParent/AudioPlayer/Config:AudioPlayerViewConfig",
                "CardParent/AudioPlayer/PlayButton:Image,Button", "CardParent/QuestionParent" }.Select(c => "QuestionCardController/" + c))
                .Select(c => "_experienceGameObject/" + c)).ToArray()),
            // A question card (its front holds the question); the progress bar (its parts are the config's placeholders; the stars' and the avatar's tweens);
            // the skip and leave popups (the leave popup's words are the art's).
            ("AssessmentExperience/NewCard", "NewCard:CanvasGroup", new[] { "CardFront:CanvasGroup", "ImageBack", "ImageComplete" }),
            ("AssessmentExperience/ProgressBarNew", "ProgressBarNew:ProgressBarConfig", new[] { "GoldStar:DoTweenScale,DoTweenRotate,DoTweenColor", "AvatarAnimation:DoTweenMove" }),
            ("AssessmentExperience/SkipSkillPopup", "SkipSkillPopup:CanvasGroup,SkipSkillPopup", new string[0]),
            ("AssessmentExperience/CancelSkillPopup", "CancelSkillPopup:CanvasGroup,CancelSkillPopup", new[] { "m_title:Text.text=Are you sure you want to leave the assessment?",
                "m_message:Text.text=You can come back to it later." }),
            // The question templates (AEContext.SetupTemplates) and their answers (AssessmentCenterConstants.AE_PREFAB_MAP): each its card or answer view.
            // An answer's text input shows only for its answer type. Rods and cubes,
            // the child's name and the coins hold what their logic finds. Template 16's words are picked on its label (its selector's camera orthographic) and boxed.
            ("Questions/Question_02_single-image-multi-answer-horizontal", "Question_02:QuestionCardView", new string[0]),
            ("Answers/Answer_02", "Answer_02:AnswerView", new[] { "inputFieldContainer:Inactive" }),
            ("Questions/Question_01_Text-question-no-answer", "Question_01:QuestionCardView", new string[0]),
            ("Questions/Question_03_single-image-multi-answer-vertical", "Question_03:QuestionCardView", new string[0]),
            ("Questions/Question_04_multi-image-multi-answer-horizontal", "Question_04:QuestionCardView", new[] { "Questions:HorizontalLayoutGroup" }),
            ("Questions/Question_0201_single-image-multi-answer-vertical", "Question_0201:QuestionCardView", new string[0]),
            ("Questions/Question_05_no-question-multi-image-answer-horizontal", "Question_05:QuestionCardView", new string[0]),
            ("Questions/Question_06_single-image-multi-image-answer-horizontal", "Question_06:QuestionCardView", new string[0]),
            ("Questions/Question_07_multi-image-multi-image-answer-draggable-horizontal", "Question_07:MultiImageMultiAnswerDraggable", new[] { "Questions:HorizontalLayoutGroup" }),
            ("Questions/Question_0202_droppable_container", "Question_0202:QuestionCardView", new string[0]),
            ("Questions/Question_08_single-image-text-question-text-answer-horizontal", "Question_08:QuestionCardView", new string[0]),
            ("Questions/Question_09_text-question-text-answer-vertical", "Question_09:QuestionCardView", new string[0]),
            ("Questions/Question_10_single-image-text-question-no-answer-horizontal", "Question_10:QuestionCardView", new string[0]),
            ("Questions/Question_11_text-question-multi-answer-vertical", "Question_11:QuestionCardView", new string[0]),
            ("Questions/Question_12_single-image-no-answer", "Question_12:QuestionCardView", new string[0]),
            ("Questions/Question_13_no-question-multi-image-answer-vertical", "Question_13:QuestionCardView", new string[0]),
            ("Questions/Question_14_rods_and_cubes", "Question_14:QuestionCardView", new[] { "playSpace/cubesContainer:Image,Button,GridLayoutGroup", "playSpace/rodsContainer:Image,Button",
                "buttonSpace/goalNumber:TextMeshProUGUI,Inactive", "buttonSpace/cubeButtonBox:Image,Button", "buttonSpace/rodButtonBox:Image,Button", "cubeItem", "rodItem" }),
            ("Questions/Question_15_single-image-no-answer-name", "Question_15:QuestionCardView", new[] { "ImageContainer/mask_image/image/ChildNameText:TextMeshProUGUI,Inactive" }),
            ("Questions/Question_17_single-question-single-answer-vertical", "Question_17:SingleQuestionSelectASentenceQuestionCardView", new string[0]),
            ("Questions/Question_16_text-question-multi-answer", "Question_16:TextQuestionMultiAnswerQuestionCardView", new[] { "_textLabel:WordSelector",
                "_textLabel/_camera:Camera.orthographic=True", ":TextQuestionMultiAnswerQuestionCardView._wordSelector=@_textLabel" }),
            ("AssessmentExperience/Highlightfill", "Highlightfill:Image", new string[0]),
            // Templates 18 and 19: a word goes into the sentence's blank; each answer's word sits in its own drop zone.
            ("Questions/Question_18_text-question-select-a-word", "Question_18:SingleQuestionSelectAWordQuestionCardView", new string[0]),
            ("Questions/Question_19_text-question-compare", "Question_19:TextQuestionCompareQuestionCardView", new string[0]),
            ("Answers/Answer_18", "Answer_18:TextQuestionSelectAWordAnswerView", new[] { "inputFieldContainer:Inactive", "_dropZone:LayoutElement,ContentSizeFitter",
                "_dropZone/_dropItem:AnswerDropItem,LayoutElement,CanvasGroup,Image", ":TextQuestionSelectAWordAnswerView._dropItem=@_dropZone._dropItem" }),
            ("Answers/Answer_19", "Answer_19:TextQuestionSelectAWordAnswerView", new[] { "inputFieldContainer:Inactive", "_dropZone:LayoutElement,ContentSizeFitter",
                "_dropZone/_dropItem:AnswerDropItem,LayoutElement,CanvasGroup,Image", ":TextQuestionSelectAWordAnswerView._dropItem=@_dropZone._dropItem" }),
            ("Questions/Question_20-singular-plural-container", "Question_20:SingularPluralContainer", new[] { "_tableLeftHeader:Inactive", "_tableRightHeader:Inactive" }),
            ("Questions/Question_21_multi-text-multi-answer-horizontal", "Question_21:QuestionCardView", new[] { "Questions:HorizontalLayoutGroup" }),
            ("Questions/Question_0203_single-image-multi-answer-vertical", "Question_0203:QuestionCardView", new string[0]),
            ("Questions/Question_22_single-text-multi-answer-vertical", "Question_22:QuestionCardView", new string[0]),
            ("Questions/Question_23_single-text-question-no-answer-vertical", "Question_23:QuestionCardView", new string[0]),
            ("Questions/Question_24_single-text-text-answer-vertical", "Question_24:QuestionCardView", new string[0]),
            ("Questions/Question_25_create-a-pictograph-balloons", "Question_25:CreatePictographQuestionCardView", new string[0]),
            ("Questions/Question_26_single-image-multi-answer-vertical", "Question_26:QuestionCardView", new string[0]),
            ("Questions/Question_27_single-image-text-question-text-answer", "Question_27:QuestionCardView", new string[0]),
            ("Questions/Question_28_rods_and_cubes", "Question_28:QuestionCardView", new[] { "playSpace/mainContainer/cubesContainer:Image,Button,GridLayoutGroup",
                "playSpace/mainContainer/rodsContainer:Image,Button", "buttonSpace/goalNumber:TextMeshProUGUI,Inactive", "buttonSpace/cubeButtonBox:Image,Button",
                "buttonSpace/rodButtonBox:Image,Button", "cubeItem", "rodItem" }),
            ("Questions/Question_29_create-a-pictograph-fruit", "Question_29:CreatePictographQuestionCardView", new string[0]),
            ("Questions/Question_30_money", "Question_30:CustomQuestionCardView,MoneyTemplate", new[] { "prefabs/rowOfCoins:HorizontalLayoutGroup", "prefabs/singleCoin:Image,LayoutElement",
                "prefabs/coinButtonPrefab:LayoutElement", "prefabs/coinButtonPrefab/coinButton:Image,Button", "prefabs/coinButtonPrefab/coinButton/coinImage:Image",
                "mainColumns/mainContainer/centered/buttonsRow", "mainColumns/mainContainer/centered/rowsContainer:VerticalLayoutGroup", "mainColumns/leftCol/scoreBox/scoreBox2/score/text:Text" }),
            ("Questions/Question_31_multi-image-circular-draggable-horizontal", "Question_31:MultiImageMultiAnswerDraggable", new[] { "Questions:HorizontalLayoutGroup" }),
            ("Questions/Question_0204_droppable_container", "Question_0204:QuestionCardView", new string[0]),
            ("Answers/Answer_03", "Answer_03:AnswerView", new[] { "inputFieldContainer:Inactive" }),
            ("Answers/Answer_05", "Answer_05:AnswerView", new[] { "inputFieldContainer:Inactive" }),
            ("Answers/Answer_06", "Answer_06:AnswerView", new[] { "inputFieldContainer:Inactive" }),
            ("Answers/Answer_07", "Answer_07:AnswerView", new[] { "inputFieldContainer:Inactive" }),
            ("Answers/Answer_08", "Answer_08:AnswerView", new[] { "inputFieldContainer:Inactive" }),
            ("Answers/Answer_09", "Answer_09:AnswerView", new[] { "inputFieldContainer:Inactive" }),
            ("Answers/Answer_11", "Answer_11:AnswerView", new[] { "inputFieldContainer:Inactive" }),
            ("Answers/Answer_13", "Answer_13:AnswerView", new[] { "inputFieldContainer:Inactive" }),
            ("Answers/Answer_14", "Answer_14:AnswerView", new[] { "inputFieldContainer:Inactive" }),
            ("Answers/Answer_15", "Answer_15:AnswerView", new[] { "inputFieldContainer:Inactive" }),
            ("Answers/Answer_17", "Answer_17:AnswerView", new[] { "text:ContentSizeFitter,LayoutElement", "inputFieldContainer:Inactive" }),
            ("Answers/Answer_20", "Answer_20:AnswerView", new[] { "inputFieldContainer:Inactive" }),
            ("Answers/Answer_22", "Answer_22:AnswerView", new[] { "inputFieldContainer:Inactive" }),
            ("Answers/Answer_23", "Answer_23:AnswerView", new[] { "inputFieldContainer:Inactive" }),
            ("Answers/Answer_24", "Answer_24:AnswerView", new[] { "inputFieldContainer:Inactive" }),
            ("Answers/Answer_25", "Answer_25:CreatePictographAnswerView", new[] { "inputFieldContainer:Inactive" }),
            ("Answers/Answer_26", "Answer_26:AnswerView", new[] { "inputFieldContainer:Inactive" }),
            ("Answers/Answer_27", "Answer_27:AnswerView", new[] { "inputFieldContainer:Inactive" }),
            ("Answers/Answer_29", "Answer_29:CreatePictographAnswerView", new[] { "inputFieldContainer:Inactive" }),
            ("Answers/Answer_31", "Answer_31:AnswerView", new[] { "inputFieldContainer:Inactive" }),
            ("Answers/Answer_0201", "Answer_0201:AnswerView", new[] { "inputFieldContainer:Inactive" }),
            ("Answers/Answer_0202", "Answer_0202:AnswerView", new[] { "inputFieldContainer:Inactive" }),
            ("Answers/Answer_0203", "Answer_0203:AnswerView", new[] { "inputFieldContainer:Inactive" }),
            ("Answers/Answer_0204", "Answer_0204:AnswerView", new[] { "inputFieldContainer:Inactive" }),
            ("Answers/Answer_Other", "Answer_Other:AnswerView", new[] { "inputFieldContainer:Inactive" }),
            // The completion screen of the assessment center (its theme on the view's Viewport, with its mouse's picture; its buttons tell the theme when pressed).
            ("UI/CompleteTheme0Balloons", "CompleteTheme0Balloons", new[] { "Viewport:CompletionScreenTheme0", "Viewport/_mouse1:Image.sprite=CompleteTheme0Mouse" }.Concat(new[] { "_buttonBack", "_buttonNext", "_buttonAssign",
                "_buttonCenter" }.Select(b => "Viewport/" + b + ":CommandDispatchButton")).ToArray()),
            // The full report's list of takes and its table (the tablet's; its rows' container is the graph's placeholder).
            ("RotateList", "RotateList:RotateList", new string[0]),
            ("TABLET/ResultTableGraph", "ResultTableGraph:TableGraph", new string[0]),
            // The full report's bars (a bar and its skill's label per result, a colour for each result state) and its progress lines (the dates under
            // the lines in the scrolling panel, a toggle for each skill's line in the grid and one for all, a colour for each line).
            ("TABLET/BarGraph", "BarGraph:BarGraph", new string[0]),
            ("TABLET/BarGraphItem", "BarGraphItem:ResultBarItem,ResultBarItem.m_colors=#FFFFFF;#FFFFFF;#FFFFFF;#FFFFFF;#FFFFFF,ResultBarItem.m_textColors=#000000;#000000;#000000;#000000;#000000", new string[0]),
            ("TABLET/LineGraph", "LineGraph:RectTransform.sizeDelta=600 300", new[] { "m_graphScrollPanel", "m_graphScrollPanel/Lines", "m_graphScrollPanel/Dates", "m_toggleAll:Toggle",
                "m_toggleScrollPanel/Grid:GridLayoutGroup", "m_scrollBarGraph:Scrollbar", ":LineGraph,LineGraph.m_itemsContainer=@m_graphScrollPanel.Lines,LineGraph.m_graphStepParent=@m_graphScrollPanel.Dates," +
                "LineGraph.m_toggleGrid=@m_toggleScrollPanel.Grid,LineGraph.m_colors=#FF0000;#00FF00;#0000FF;#FFFF00" }),
            ("TABLET/LinesContainer", "LinesContainer:LineContainer", new string[0]),
            ("TABLET/ToggleLineContainer", "ToggleLineContainer:Toggle,ToggleLineContainer", new string[0]),
            ("TABLET/GraphStepPanel", "GraphStepPanel:GraphStepPanel", new string[0]),
            // The assessment player's completion screen: its words and its banner's stars (hidden until the score shows them).
            ("UI/ASMTPlayerCompleteTheme", "ASMTPlayerCompleteTheme", new[] { "Text:TextMeshProUGUI,Inactive", "Banner/Banner:Inactive", "Banner/Banner/Left:Inactive",
                "Banner/Banner/Middle:Inactive", "Banner/Banner/Right:Inactive" }.Select(c => "Offset/SortingLayer30/MainPanel/Middle/Container/" + c).ToArray()),
            // The settings' audio and permissions pages (tablet): their toggles in their button groups.
            (VariantPath("SettingsAudio_Tablet"), "SettingsAudio_Tablet:CanvasGroup", new[] { "BackgroundMusic/ButtonWithParameters/BackgroundMusicButton:ToggleButtonAnimatorController",
                "TicketMachineSoundEffects/ButtonWithParameters/TicketMachineSoundEffectsButton:ToggleButtonAnimatorController",
                // Each toggle's line of text, which the page shows and words for the account.
                "BackgroundMusic/LearnMore_CN:Inactive", "BackgroundMusic/LearnMore_CN/ShortText_withoutLearnMore/Text:TextMeshProUGUI,TextToTranslate_ParentDashboard",
                "TicketMachineSoundEffects/LearnMore_CN:Inactive", "TicketMachineSoundEffects/LearnMore_CN/ShortText_withoutLearnMore/Text:TextMeshProUGUI,TextToTranslate_ParentDashboard" }
                .Select(c => "Viewport/Content/" + c).ToArray()),
            (VariantPath("SettingsPermissions_Tablet"), "SettingsPermissions_Tablet:CanvasGroup", new[] { "LanguageToggle/GroupedPageButton/LanguageToggleButton:ToggleButtonAnimatorController",
                "SpendingTickets/GroupedPageButton/SpendingTicketsButton:ToggleButtonAnimatorController", "TimeLimit/GroupedPageButton/TimeLimitButton" }
                .Select(c => "Viewport/Content/" + c).ToArray()),
            // The child's time limit (tablet): the switch with the child's name, the dividers, the picker (its minutes and hours wheels are the
            // placeholders of its fields, holding their items) and the back button.
            (VariantPath("SettingsTimeLimit_Tablet"), "SettingsTimeLimit_Tablet:CanvasGroup", new[] { "GroupedPageButton/TimeLimitButton:ToggleButtonAnimatorController",
                "GroupedPageButton/TimeLimitButton/TextPanel/ChildName:Text", "HorizontalLine_divider_top:Image", "HorizontalLine_divider_bottom:Image",
                "TimeLimitPicker:SmallRowCellPicker", "TimeLimitPicker/Blocker" }
                .Concat(new[] { "0", "15", "30", "45" }.Select(m => "TimeLimitPicker/m_pickerColumnOneScrollRect/" + m + ":Text"))
                .Concat(Enumerable.Range(0, 24).Select(h => "TimeLimitPicker/m_pickerColumnTwoScrollRect/" + h + ":Text"))
                .Select(c => "Content/UIPanel/CenterPanel/VerticalPanelScrollView/Viewport/Content/TimeLimit/" + c)
                .Concat(new[] { "Content/UIPanel/ButtonWithParameters/BackButton" }).ToArray()),
            // The settings' general page (tablet): the profile and teacher buttons, the clothing and decoration toggles, the learning path button.
            (VariantPath("SettingsGeneral_Tablet"), "SettingsGeneral_Tablet:CanvasGroup", new[] { "UserProfile/Container/GroupedPageButton/UserProfileButton",
                "Teacher/GroupedPageButton/TeacherButton", "LearningPathLevel/GroupedPageButton/LearningPathLevelButton" }
                .Concat(new[] { "ClothingOptions/GroupedPageButton/BoysClothingButton", "ClothingOptions/GroupedPageButton/GirlsClothingButton", "Decorations/GroupedPageButton/HalloweenButton",
                "Decorations/GroupedPageButton/ThanksgivingButton", "Decorations/GroupedPageButton/WinterHolidaysButton" }.Select(t => t + ":ToggleButtonAnimatorController"))
                .Select(c => "Viewport/Content/" + c).ToArray()),
            // The child's profile (tablet): the name's drawer with its input, the delete button (shown for a family of more than two), the back button.
            (VariantPath("SettingsUserProfile_Tablet"), "SettingsUserProfile_Tablet:CanvasGroup", new[] { "Content/UIPanel/ButtonWithParameters/BackButton",
                "Content/UIPanel/CenterPanel/VerticalPanelScrollView/Viewport/Content/FirstName/GroupedPageButton/FirstNameButton:ToggleDropdownAnimatorController",
                "Content/UIPanel/CenterPanel/VerticalPanelScrollView/Viewport/Content/FirstName/GroupedPageButton/FirstNameButton/m_animator/Container/Button/TextboxEditPanel/TextBoxEdit:InputField",
                "Content/UIPanel/Footer_button/DeleteProfile:Inactive", "Content/UIPanel/Footer_button/DeleteProfile/ButtonWithParameters/DeleteProfileButton:Image,Button" }),
            // The settings' confirmation (delete a child, a setting for all users): its title and text, its confirm and cancel buttons.
            (VariantPath("Settings_ConfimationAllUsers_Tablet"), "Settings_ConfimationAllUsers_Tablet:ParentSettingAllUserConfirmationPopup", new[] { "Content/UIPanel/Header/Title:TextMeshProUGUI",
                "Content/UIPanel/CenterPanel/VerticalPanelScrollView_ParentHomePage/Viewport/Content/UITextPanel:TextMeshProUGUI",
                "Content/UIPanel/Footer_button/ConfirmButton:Image,Button,Button.onClick=+@ParentSettingAllUserConfirmationPopup.OnConfirmButtonClicked",
                "Content/UIPanel/Footer_button/CancelButton:Image,Button,Button.onClick=+@ParentSettingAllUserConfirmationPopup.OnCancelButtonClicked" }),
            // The assessment center's breadcrumbs: a button with its title.
            ("Header/Crumb", "Crumb:Image,Button", new[] { "Text:TextMeshProUGUI" }),
            ("Header/CrumbDivider", "CrumbDivider", new string[0]),
            // Student homepage, learning path, lessons
            // The homepage's layout for the market (Resources): the page, which StudentHomepage.Create takes from it.
            // Its tiles, each with its behaviour (a tap's navigation id and link type; the server's payload fills the rest), view and
            // controller; the carousels (what's new, things to do) scroll. The international layout has its own things to do and
            // neither basics nor the math cross-link (US only).
            ("Views/Layouts/StudentHomepageLayoutUI", "StudentHomepageLayoutUI:StudentHomepage", HomepageTiles("ThingsToDoUnitedStatesButtonBehaviour")
                .Concat(Tile("BASICS", "BasicsButtonBehaviour", "BasicsLandingMain")).Concat(Tile("MASTERY_CROSSLINK", "MasteryCrossLinkButtonBehaviour", "")).ToArray()),
            ("Views/Layouts/StudentHomepageLayoutUIInternational", "StudentHomepageLayoutUIInternational:StudentHomepage", HomepageTiles("ThingsToDoInternationalButtonBehaviour").ToArray()),
            // My Lessons' scene object: under the context's center object the back button, the no-lessons view (hidden), the list with its
            // filter tabs (one group) and its vertical scroll view; a lesson's row (Resources: title, dates, marks, backgrounds, its activities' horizontal
            // scroll view) and an activity's button (title, count, thumbnail, backgrounds).
            ("Scenes/MyLessons/MyLessons", "MyLessons:MyLessonsContext", new[] { "Content/Buttons/BackButton:Image,Button", "Content/MyLessonsUI/NoLessonsAvailable:Inactive",
                "Content/MyLessonsUI/LessonsList/TitleBackground", "Content/MyLessonsUI/LessonsList/FilterButtons:ToggleGroup" }.Concat(new[] { "MyLessons", "CompletedLessons" }.SelectMany(t => new[] {
                "Content/MyLessonsUI/LessonsList/FilterButtons/" + t + ":Toggle,Toggle.group=@centerGameObject.Content.MyLessonsUI.LessonsList.FilterButtons",
                "Content/MyLessonsUI/LessonsList/FilterButtons/" + t + "/TextMeshPro Text:TextMeshProUGUI,MyLessonsTextPro" }))
                .Concat(Scroll("Content/MyLessonsUI/LessonsList/Scroll View", "LessonsContent", false, "800 1000", "centerGameObject/")).Select(c => "centerGameObject/" + c).ToArray()),
            ("MyLessons/LessonGroup", "LessonGroup:RectTransform.sizeDelta=800 300", new[] { "Header/LessonTitle:TextMeshProUGUI,MyLessonsTextPro",
                "Header/CompletionDate/AssignedTime:TextMeshProUGUI,MyLessonsTextPro", "Header/NewLessonRibbon", "Header/CompleteLessonIcon", "NormalBackground", "CompletedBackground" }
                .Concat(Scroll("Activities", "ActivityContent", true, "800 200")).ToArray()),
            ("MyLessons/MyLessonsActivity", "MyLessonsActivity:RectTransform.sizeDelta=150 150,Button", new[] { "Title:TextMeshProUGUI,MyLessonsTextPro",
                "CompleteCount/CompleteCountText:TextMeshProUGUI,MyLessonsTextPro", "Thumbnail:RawImage", "Background", "CompletedBackground" }),
            // The table forms sample's prototypes: cards 19 to 21 (their first and last answer places, 300 apart) and their rows -19 to -21.
            ("Scenes/TableScene/ProtoViewFactory", "ProtoViewFactory:ProtoViewFactory", Enumerable.Range(19, 3).SelectMany(n => new[] { n + "/answer_first",
                n + "/answer_last:RectTransform.localPosition=0 -300 0", "-" + n + "/image:Image,Button" }).ToArray()),
            ("Scenes/TableScene/TableScene", "TableScene:CYDAVIK.Core.V1.Frameworks.MonoMVC.View,TableSceneController", new[] { "Builder:TableViewBuilder" }),
            // The data-driven page system's prefabs (examples/ddps-page.json names them): a page with its content, a text, an image, a button.
            (VariantPath("DDPS/Page"), "Page:Canvas", new[] { "Content" }),
            (VariantPath("DDPS/Text"), "Text:TextMeshProUGUI", new string[0]),
            (VariantPath("DDPS/Image"), "Image:Image", new string[0]),
            (VariantPath("DDPS/Button"), "Button:Image,Button", new string[0]),
            // A subject page (its bundle's prefab): the builder with its parts; it finds the scene's controller itself. The activities'
            // scroll view spans the screen (the buttons in it count as on screen) and lays them out in a grid.
            (VariantPath("subject_page-ui-prefab").Replace("prefab/subject_page-ui-prefab", "prefab/SubjectPage"), "SubjectPage:SpriteStorage,SubjectPageBuilder,"
                + "SubjectPageBuilder.m_subjectPageController=null,SubjectPageBuilder.m_gradeIconSprites=Grade1;Grade2;Grade3;Grade4;Grade5", new[] {
                "m_activitiesScrollRect:ScrollCallbacks,RectTransform.sizeDelta=1024 768", "m_activityParent:GridLayoutGroup",
                "m_gradeSelectButton:Image,Button.image=@m_gradeSelectButton", "m_gradeSelectButtonPrefab:Image,Button.image=@m_gradeSelectButtonPrefab",
                // (a category's button is on the category itself, which hears the same press)
                "m_subjectCategoryPrefab:Image,Button,SubjectPageCategory.m_categoryButton=@m_subjectCategoryPrefab",
                "m_subjectSubCategoryPrefab:Image,Button,SubjectPageSubCategory.m_categoryButton=@m_subjectSubCategoryPrefab" }),
            // An activity group's popup (Resources; a homepage tile's, a subject page's aggregate activity).
            ("CategoryPopUp", "CategoryPopUp:ScrollRect,CategoryPopUp", new string[0]),
            // The enterprise homepage's scene object: its center (the context's _centerGameObject) with the page and its buttons (My Lessons
            // with its new-lessons badge, Map, My Tickets with its three ticket images).
            ("Scenes/StudentHomepageEnterprise/StudentHomepageEnterprise", "StudentHomepageEnterprise:StudentHomepageContext", new[] { "Content/StudentHomepageUI",
                "Content/Buttons/MyLessons/MyLessonsButton:Image,Button", "Content/Buttons/MyLessons/MyLessonsButton/NewLessonsIcon/NewLessonsLabel:TextMeshProUGUI",
                "Content/Buttons/Map/MapButton:Image,Button", "Content/Buttons/MyTickets/MyTicketsButton:Image,Button" }
                .Concat(Enumerable.Range(1, 3).Select(n => "Content/Buttons/MyTickets/MyTicketsButton/MyTickets" + n + ":Image")).Select(c => "_centerGameObject/" + c).ToArray()),
            // A subject page's (and an activity group's) activity button (Resources), with a star sprite for each of its play levels.
            ("SubjectPageActivityButton", "SubjectPageActivityButton:Image,Button,ActivityButton,ActivityButton.m_button=null,ActivityButton.m_starSprites=Stars0;Stars1;Stars2;Stars3",
                new string[0]),
            // Just For Me: the page (scroll list, app tray, header buttons) and its templates for a related video, an activity, an app.
            (VariantPath("Pages/JustForMe"), "JustForMe", new[]
            {
                "Content/UIPanel/Scroll View/Viewport/Content", "Content/UIPanel/AppTray/Container/Tray/ScrollContainer/Scroll View/Viewport/Content",
                "Content/UIPanel/Header/TrayContainer/ButtonPanel/MyFavorites/Container/Button:Image,Button",
                "Content/UIPanel/Header/TrayContainer/ButtonPanel/MyLessons/Container/Button:Image,Button",
                "Content/UIPanel/Header/TrayContainer/AppTrayButtonContainer/Button:Image,Button", "Content/UIPanel/BackButtonContainer/Button:Image,Button",
            }),
            (VariantPath("Pages/JustForMe/Panel"), "Panel", new[] { "VideoContainer/VideoButton/ActivityContainer/Icon:Image",
                "VideoContainer/VideoButton/ActivityContainer/Label:TextMeshProUGUI", "VideoContainer/CurriculumButton", "ActivityGridContainer" }),
            (VariantPath("Pages/JustForMe/Activity"), "Activity", new[] { "ActivityContainer/Icon:Image", "ActivityContainer/Label:TextMeshProUGUI", "ActivityContainer/CheckToggle:Toggle" }),
            // (its button on itself: the code adds its ConstellationAppButton, whose m_button is then the object's own)
            (VariantPath("Pages/JustForMe/AppButton"), "AppButton:Image,Button", new[] { "Container/Button/Icon:Image", "Container/Button/Label:TextMeshProUGUI" }),
            // A Basics Spanish book's or puzzle's tile: its button, its icon on the tile's icon loader; its background's material tints it.
            (BasicsPrefab("BasicsSpanishActivity"), "BasicsSpanishActivity:Image,BasicsSpanishButton,BasicsSpanishActivity,NonVideoActivityIconLoader",
                new[] { "backgroundImage:Image.material=MultiTint(_TintAR;_TintBG;_TintCB)" }),
            // The Basics landing page (its bundle's): a subpage button in its first section, two in its second.
            (BasicsPrefab("landingpage_US_MVC_prefab_basicslandingpage"), "Landing:CanvasGroup,BasicLandingPageManagerMVC", new[] { "First", "Second", "Third" }
                .SelectMany(b => new[] { b + "/Activity:Image,Button", b + ":UISubpageView" }).Concat(new[] {
                ":BasicLandingPageManagerMVC.m_firstSectionActivities=@First,BasicLandingPageManagerMVC.m_secondSectionActivities=@Second;@Third" }).ToArray()),
            // The Basics subpages (their bundle's): a grid filled from an item template; the Spanish activities' section buttons and scrolling activity grid.
            (BasicsPrefab("alphabetpage_monoMVC_prefab_basicssubpages"), "AlphabetPage:DynamicSubpageView,DynamicSubpageView.m_itemPrefab=BasicsUI/ItemTemplate", new string[0]),
            (BasicsPrefab("actividades_en_espanolpage_monoMVC_prefab_basicssubpages"), "EspanolPage:DynamicSubpageView,DynamicSubpageView.m_itemPrefab=BasicsUI/ItemTemplate",
                new[] { "Libros_Button", "ActividadesArtisticas_Button", "Rompecabezas_Button" }.SelectMany(b => new[] { "Nav/" + b + "/Text:TextMeshProUGUI", "Nav/" + b + ":BasicsSpanishButton" })
                .Concat(new[] { "SA Scroll View:ScrollRect", "SA Scroll View/SA Content/ActivityGrid:GridLayoutGroup", ":BasicsSpanishActivitiesManager" }).ToArray()),
            ("BasicsUI/ItemTemplate", "ItemTemplate:Button,UIItemCell", new[] { "Image:Image", "Title:Text" }),
            // A carousel tile's page background (Resources; the US one and the other markets'): the frame and the picture inside it.
            ("Views/Button/Components/BackgroundUsBlank", "BackgroundUsBlank:Image", new[] { "Picture:Image" }),
            ("Views/Button/Components/BackgroundIntBlank", "BackgroundIntBlank:Image", new[] { "Picture:Image" }),
            // The learning path's UI bundle (its prefab files name these): the page with its biome and UI canvases (header, progress
            // bar, mascot button), the popups, the path dots' icons.
            (VariantPath("learningpathmainPage"), "learningpathmainPage", new[] { "BiomeCanvas/BiomeCamera:Camera", "BiomeCanvas/Content", "UICanvas/UICamera:Camera" }
                .Concat(new[] { "CenterContainer", "HeaderContainer:Animator", "FooterContainer/ABCmouseButton:Animator,Image,Button,Animator.runtimeAnimatorController=ABCmouseButton,"
                + "Animator.runtimeAnimatorController.m_Clips=ButtonDown;ButtonHold;ButtonUp,"
                // (pressed: down, then hold, whose clip the view gives the event that starts the voice; released: up)
                + "Animator.runtimeAnimatorController.m_Transitions=Any>ButtonDown?ButtonDown;ButtonDown>ButtonHold;Any>ButtonUp?ButtonUp", "FooterContainer/ProgressBar:ProgressBarLevelColors",
                "FooterContainer/ProgressBar/Slider:Slider", "HeaderContainer/StaticHeader/BackButton:Image,Button", "HeaderContainer/StaticHeader/PrintButton:Image,Button",
                "HeaderContainer/StaticHeader/TitleButton:Image,Button", "FooterContainer/ProgressBar/ProgressLabel/Shadow:TextMeshProUGUI", "FooterContainer/ProgressBar/ProgressLabel/Text:TextMeshProUGUI",
                "HeaderContainer/DimmableHeader/LevelInfo/Label:TextMeshProUGUI", "FooterContainer/ABCmouseButton/ButtonContent/ABCmouse/mouth:SVGFrameAnimator",
                "FooterContainer/ProgressBar/Avatar/Mask/Icon:RawImage", "HeaderContainer/StaticHeader/TitleButton/ButtonContent/Label:TextMeshProUGUI",
                "FooterContainer/ProgressBar/Slider/Handle Slide Area/Handle/PercentageLabel:TextMeshProUGUI", "FooterContainer/ProgressBar/Slider/Fill Area/Fill:Image",
                // (the progress bar's fill and its colour and badge for each level)
                "FooterContainer/ProgressBar:ProgressBarLevelColors.m_colorFillGraphic=@UICanvas.Content.UIPanel.FooterContainer.ProgressBar.Slider.Fill Area.Fill,ProgressBarLevelColors.m_colors="
                + string.Join(";", Enumerable.Repeat("#FFFFFF", 10)) + ",ProgressBarLevelColors.m_sprites=" + string.Join(";", Enumerable.Range(0, 10).Select(n => "Level" + n)) }
                .Select(c => "UICanvas/Content/UIPanel/" + c)).ToArray()),
            (VariantPath("activityPopup"), "activityPopup:Animator", new[] { "Overlay:Image,Button", "Pointer" }.Concat(new[] { "ImageBG/DropShadow", "ImageBG/OuterBG", "ImageBG/OuterGlow",
                "SingleActivity/ActivityContainer", "SingleActivity/ActivityStars", "MultiActivity/Scroll View/Viewport/ActivityContainer/Title:TextMeshProUGUI" }
                .Select(c => "DynamicContainer/PopupContainer/" + c)).ToArray()),
            (VariantPath("activityTemplate"), "activityTemplate:Image,Button", new[] { "ButtonContent/ActivityThumbnail:RawImage", "ButtonContent/ImageBG", "ButtonContent/Label:TextMeshProUGUI" }),
            (VariantPath("funFactPopup"), "funFactPopup:Animator," + PathPopupAnimator, new[] { "Overlay:Image,Button", "DynamicContainer/Pointer/MeshImage" }.Concat(new[] { "PlayButton:Toggle", "Thumbnail:MeshImage,MeshImage.m_Material=UIColor",
                "FactPanel/Text:TextMeshProUGUI", "FactPanel/FactCounter/StarContainer1:Toggle", "FactPanel/FactCounter/StarContainer2:Toggle", "FactPanel/FactCounter/StarContainer3:Toggle",
                "FactPanel/FactText/Label:TextMeshProUGUI", "FactPanel/FactText/Title:TextMeshProUGUI", "PlayButton/ButtonContent/PlayCounter:Image", "FactPanel/FactCounter/StarContainer1/Star:Image,Button",
                "FactPanel/FactCounter/StarContainer2/Star:Image,Button", "FactPanel/FactCounter/StarContainer3/Star:Image,Button" }.Select(c => "DynamicContainer/PopupContainer/" + c)).ToArray()),
            (VariantPath("printablesPopup"), "printablesPopup:Animator," + PathPopupAnimator, new[] { "Overlay:Image,Button", "Tweenpoint" }.Concat(new[] { "MultiActivity:ScrollRect", "SubTitle:TextMeshProUGUI",
                "Title:TextMeshProUGUI", "SingleActivity/ActivityContainer", "MultiActivity/Viewport/ActivityContainer", "PrintReview/ButtonPanel/CTAButton:Image,Button",
                "PrintReview/PreviewPanel/Thumbnail:RawImage,AspectRatioFitter" }.Concat(new[] { "1", "2", "3" }.SelectMany(n => new[] { "PrintReview/SubHeader/Option" + n + ":Toggle",
                "PrintReview/SubHeader/Option" + n + "/Label:TextMeshProUGUI" })).Select(c => "DynamicContainer/PopupContainer/" + c)).ToArray()),
            // (The choice's button turns to the gift box: editor-set, before the claim's own listener; it takes taps once a prize of the group is picked.)
            (VariantPath("prizePopup"), "prizePopup:Animator," + PathPopupAnimator,
                new[] { "Overlay:Image,Button" }.Concat(new[] { "PrizeConfirmation/GiftBoxContainer:Animator", "PrizeSelection/CTAButton:Image,Button,Button.interactable=False,"
                + "Button.onClick=+@DynamicContainer.PopupContainer.PrizeSelection.GameObject.SetActive(False),"
                + "Button.onClick=+@DynamicContainer.PopupContainer.PrizeConfirmation.GameObject.SetActive(True)",
                "PrizeSelection/PrizesPanel:ToggleGroup,ToggleGroup.allowSwitchOff=True", "PrizeSelection/Title:TextMeshProUGUI", "PrizeConfirmation/GiftBoxContainer/PrizeImage:RawImage", "PrizeConfirmation/GiftBoxContainer/Title:TextMeshProUGUI",
                "PrizeConfirmation/GiftBoxContainer/TitleClaimed:TextMeshProUGUI", "PrizeSelection/TicketsPanel/SubHeader/TicketCounter/Label:TextMeshProUGUI",
                "PrizeConfirmation/GiftBoxContainer/ButtonPanel/CTAButton_Continue:Image,Button", "PrizeConfirmation/GiftBoxContainer/ButtonPanel/CTAButton_GoTo:Image,Button",
                "PrizeConfirmation/GiftBoxContainer/ButtonPanel/CTAButton_GoTo/ButtonContent/TextHighlight:TextMeshProUGUI",
                "PrizeConfirmation/GiftBoxContainer/ButtonPanel/CTAButton_GoTo/ButtonContent/TextHighlight/Text:TextMeshProUGUI" }.Concat(Enumerable.Range(1, 6).SelectMany(n => new[] {
                "PrizeSelection/PrizesPanel/PrizeContainer" + n + ":Toggle,Animator,Toggle.group=@DynamicContainer.PopupContainer.PrizeSelection.PrizesPanel,"
                + "Toggle.onValueChanged=+@DynamicContainer.PopupContainer.PrizeSelection.CTAButton.Button.set_interactable",
                "PrizeSelection/PrizesPanel/PrizeContainer" + n + "/ButtonContent/Icon:RawImage" }))
                .Select(c => "DynamicContainer/PopupContainer/" + c)).ToArray()),
            (VariantPath("graduationPopup"), "graduationPopup:Animator", new[] { "DynamicContainer/PopupContainer/CTAButton:Image,Button", "DynamicContainer/PopupContainer/Text:TextMeshProUGUI" }),
            (VariantPath("noAccountPopup"), "noAccountPopup:Animator", new[] { "Overlay:Image,Button" }.Concat(new[] { "Text:TextMeshProUGUI", "Title:TextMeshProUGUI",
                "ButtonPanel/CTAButton_Continue:Image,Button", "ButtonPanel/CTAButton_GoTo:Image,Button" }.Select(c => "DynamicContainer/PopupContainer/" + c)).ToArray()),
            (VariantPath("pathDotIcon"), "pathDotIcon", new[] { "Complete:MeshImage,MeshImage.m_Material=DotColor", "Incomplete:MeshImage,MeshImage.m_Material=DotColorIncomplete" }),
            (VariantPath("pathGiftIcon"), "pathGiftIcon", new[] { "Complete", "Incomplete" }),
            (VariantPath("pathGraduateIcon"), "pathGraduateIcon", new[] { "Complete", "Incomplete" }),
            // A biome's bundle: its environment (the path's start, dots and end, the buttons to the next and previous biome, the hotspots
            // named after the biome's subjects) and its thumbnails.
            (VariantPath("environment"), "environment", new[] { "PathDotsContainer/PathStart" }.Concat(new[] { "Dot1", "Dot2", "Dot3", "Dot4" }.SelectMany(d => new[] { d + ":Image,Button" }
                .Concat(new[] { "DottedLine", "Highlight", "IconContainer", "CurrentPoint" }.Select(c => d + "/" + c))).Select(c => "PathDotsContainer/" + c))
                .Concat(new[] { "PathDotsContainer/PathEnd", "BackgroundContainer/NextButton:Image,Button", "BackgroundContainer/PreviousButton:Image,Button", "HotSpotsContainer/Turtle:Image,Button" })
                .Select(c => "Viewport/" + c).ToArray()),
            // (a blank thumbnail for the hotspot's subject: its fact popup's picture)
            (VariantPath("ThumbnailData"), "ThumbnailData:EnvironmentThumbnails,EnvironmentThumbnails._thumbnailGroups=Environment,"
                + "EnvironmentThumbnails._thumbnailGroups.0.thumbnailDataList=turtle,EnvironmentThumbnails._thumbnailGroups.0.thumbnailDataList.0.thumbnailImage=turtle,"
                + "EnvironmentThumbnails._thumbnailGroups.0.thumbnailDataList.0.thumbnailKey=turtle.png", new string[0]),
            // The boy's avatar (a biome bundle's): its GAF animation (whose textures the bundle holds) and its colour material.
            (VariantPath("AvatarBoy"), "AvatarBoy:MeshRenderer,Animator,GAFAnimator,GAFAnimator.m_GAFAsset=AvatarBoy,MeshRenderer.sharedMaterial=AvatarColorChange", new string[0]),
            // Art and puzzles
            // The art toolbox (Resources), for each device: its panels are the placeholders of its fields, the colour
            // pickers' hue sliders hold an EventTrigger (no pointer handler above the tool row's tap), and it holds the active tool view.
            ("ArtToolBoxPhone", "ArtToolBoxPhone:Inactive,ArtToolBox", ToolBoxButtons),
            ("ArtToolBoxTablet", "ArtToolBoxTablet:Inactive,ArtToolBox", ToolBoxButtons),
            // The colouring page's UI (its activity controller loads it): the board and its controllers; the view builder scales the board
            // into the drawing area (the screen less the toolbox and the back button) that it sizes.
            ("ColoringPagesUI", "ColoringPagesUI:Canvas,CanvasScaler,ActivityUILayer", new[] { "BackButton", "DrawingArea", "Board/LayerViewSet:LayerViewSet",
                "Board/Surface:PaintingPagesDrawingController", "Controller:CYDAVIK.Core.V1.Frameworks.MonoMVC.View,PaintingPagesSceneController,PaintingPagesViewBuilder,"
                + "PaintingPagesViewBuilder.m_parentToScale=@Board,PaintingPagesViewBuilder.m_availableDrawingArea=@DrawingArea" }),
            // Free draw's UI (its activity controller loads it): the board and its controllers; the toolbox controller opens the toolbox.
            ("FreeDrawUI", "FreeDrawUI:Canvas,CanvasScaler,ActivityUILayer", new[] { "BackButton", "Board/LayerViewSet:LayerViewSet", "Board/Surface:FreeDrawDrawingController",
                "Controller:CYDAVIK.Core.V1.Frameworks.MonoMVC.View,FreeDrawSceneController,FreeDrawViewBuilder,FreeDrawToolboxController" }),
            // The dot-to-dot UI (its activity controller loads it; tagged "UI", the level selector's layer): the level button for each device (level number in its second
            // text), the board (dots, labels, layers, the drawing surface that turns into the colouring one), the pencil marker, the
            // view builder with its dot, star and label prefabs, the scene controller (with the modal and ticket machine layer it puts over the
            // board), the line animator, the holder the toolbox comes in.
            ("DotToDotUI", "DotToDotUI:Canvas,CanvasScaler,ActivityUILayer,CYDAVIK.Core.V1.Frameworks.MonoMVC.View,RectTransform.tag=UI", new[] { "BackButton", "Title:Text", "ModalAndTicketMachine" }
                .Concat(new[] { "PhoneUI", "TabletUI" }.SelectMany(h => new[] { h + "/LevelButton:Image,Button", h + "/LevelButton/Label:TextMeshProUGUI", h + "/LevelButton/Level:TextMeshProUGUI" }))
                .Concat(new[] { "Board/LocalScaleParentObject/Dots", "Board/LocalScaleParentObject/Labels", "Board/LocalScaleParentObject/LayerViewSet:LayerViewSet",
                "Board/Circle", "Board/Scaler", "ToolboxHolder", "ToolMarker:ActiveToolView", "Board/LocalScaleParentObject/DrawingSurface:Image,DotToDotDrawingController," +
                "DotToPaintingDrawingController,DotToPaintingPagesConverter,DotToDotDrawingController.m_toolMarker=@ToolMarker,DotToDotDrawingController.m_dotViewContainer=@Board.LocalScaleParentObject.Dots," +
                "DotToPaintingPagesConverter.globalBoardScaleHolder=@Board,DotToPaintingPagesConverter.artToolboxHolder=@ToolboxHolder", "Board/LocalScaleParentObject/DrawingSurface/m_maskImageObject:Image,Mask",
                "Board:DotToDotViewBuilder,DotToDotViewBuilder.m_dotViewContainer=@Board.LocalScaleParentObject.Dots,DotToDotViewBuilder.m_circleContainer=@Board.Circle," +
                "DotToDotViewBuilder.m_scaleParentObject=@Board.LocalScaleParentObject,DotToDotViewBuilder.m_globalScaleParentObject=@Board,DotToDotViewBuilder.m_scalerObject=@Board.Scaler," +
                "DotToDotViewBuilder.m_labelParent=@Board.LocalScaleParentObject.Labels", "Board/m_dotPrefab:Image", "Board/m_starPrefab:Image", "Board/m_defaulLabelPrefab/Text:Text",
                "Controller:DotToDotSceneController,DotToDotSceneController.m_modalAndTicketMachine=@ModalAndTicketMachine,DotToDotDrawingAnimator" }).ToArray()),
            // The level selector the art activities and the puzzles make (Resources); its level buttons come from LevelSelectButton.
            // Its hand button's label is translated (TextToTranslate).
            ("LevelSelector", "LevelSelector:LevelSelectorView", new[] { "m_handednessButton/m_handText:TextToTranslate" }),
            // The puzzles' background behind the board, for each device.
            ("Tablet/PuzzleBackground", "PuzzleBackground:Image", new string[0]),
            ("Phone/PuzzleBackground", "PuzzleBackground:Image", new string[0]),
            // Paint-by's UI (its activity controller loads it), tagged "UI" (the level selector's layer): the board (the layers' parent), its drawing surface and controllers.
            ("PaintByUI", "PaintByUI:Canvas,CanvasScaler,ActivityUILayer,RectTransform.tag=UI", new[] { "BackButton", "Board:LayerViewParent", "Board/LayerViewSet:LayerViewSet",
                "Board/Surface:CYDAVIK.Art.V1.PaintByMVC.PaintByDrawingController", "ActiveTool:ActiveToolView", "Controller:CYDAVIK.Core.V1.Frameworks.MonoMVC.View,CYDAVIK.Art.V1.PaintByMVC.PaintBySceneController," +
                "CYDAVIK.Art.V1.PaintByMVC.PaintByViewBuilder,PaintByViewBuilder.m_LayerViewParent=@Board" }),
            // Paint-by's side tray: its colour buttons go in the toggle group (a vertical list); a colour button with its word.
            ("PaintByToolboxPanel", "PaintByToolboxPanel:SideTray", new[] { "Colors:ToggleGroup,VerticalLayoutGroup" }),
            ("ColorButtonWords", "ColorButtonWords:Button,ColorButton", new string[0]),
            // A level of the level selector: its toggle and number label (the button wakes once its label is set, as a prefab's values are there before Awake).
            ("LevelSelectButton", "LevelSelectButton:Inactive,Toggle", new[] { "Label:TextMeshProUGUI,TextMeshProUGUI.fontSharedMaterial=LevelLabel,TextMeshProUGUI.fontSharedMaterial.shader=TMP_SDF",
                ":LevelSelectButton,LevelSelectButton.m_label=@Label,Active" }),
            // The art activities' end dialog (save, print, make a puzzle): each text button is its own button.
            ("ArtAcrtivityEndModal", "ArtAcrtivityEndModal:ArtActivityEndDilaog", new[] { "m_saveButton", "m_printButton", "m_makePuzzleButton" }
                .Select(b => b + ":Button,TextButton.m_baseButton=@" + b).ToArray()),
            // The end dialog's answer to a save: its message and the button that closes it.
            ("ConfirmSavingModal", "ConfirmSavingModal:ConfirmSavingDilaog", new[] { "m_cancelButton:Button,TextButton.m_baseButton=@m_cancelButton" }),
            // The toolbox's shape frame (tablet): its scale and rotate buttons hold their controllers; a 20 x 20 frame.
            ("ShapeFrameTablet", "ShapeFrameTablet:ShapeFrame", new[] { "m_buttonScale:ScaleController", "m_buttonRotate:RotationController", "m_frame:RectTransform.sizeDelta=20 20" }),
            // The puzzles' UI for each device: the UI layer, the board's area (400 x 300), the listen button, the tray the pieces
            // wait in (a bar beside the board).
            ("Tablet/puzzleuitablet", "puzzleuitablet:Canvas,CanvasScaler,ActivityUILayer,PuzzleUiRoot", PuzzleUI),
            ("Phone/puzzleuiphone", "puzzleuiphone:Canvas,CanvasScaler,ActivityUILayer,PuzzleUiRoot", PuzzleUI),
            // The jigsaw's cutting masks, a piece's slot in the tray (its picture follows the finger), the rotation handle.
            ("JigsawCutMask", "JigsawCutMask:JigsawCutMaskRenderer", new string[0]),
            ("JigsawCurves", "JigsawCurves:JigsawCutMaskRenderer", new string[0]),
            ("JigsawPiecePreview", "JigsawPiecePreview:Image,LayoutElement", new[] { "DragIcon:Image", ":CYDAVIK.Puzzles.V1.DragItem,DragItem.m_dragIcon=@DragIcon" }),
            ("RotationGizmo", "RotationGizmo:RotationGizmo", new string[0]),
            // The holiday card (its bundle prefab): the card and its video player.
            (VariantPath("holidaycard"), "holidaycard:HolidayCardUI", new[] { "Video:MediaPlayerCtrl,BaseVideoPlayer" }),
            // Pet park, offline, classroom
            // Losing the connection: stay offline (the offline home), retry, close.
            ("WindowsManager/Popup_OfflineWarning", "Popup_OfflineWarning", new[] { "Content/UIPanel/OfflineButton:Image,Button",
                "Content/UIPanel/RetryButton:Image,Button", "Content/UIPanel/CloseButton:Image,Button" }),
            // The offline screen's tiles (bundle prefabs in the build): an app tile holding its activities, an activity tile that is its own button.
            ("!PrefabsForBundlesOnly/AnyPlatform/international/AnyCountry/sdpi/NoEvent/NoRotation/MyVideo_OfflineExperience/MyVideo_OfflineExperience",
                "MyVideo_OfflineExperience:OfflineAppActivityContainer", new string[0]),
            ("!PrefabsForBundlesOnly/AnyPlatform/international/AnyCountry/sdpi/NoEvent/NoRotation/MyVideoItem_OfflineExperience/MyVideoItem_OfflineExperience",
                "MyVideoItem_OfflineExperience:OfflineActivityDataContainer,OfflineExperienceAnimatedButton", new string[0]),
            // An app's link in the offline home: its icon and label are the button's placeholders.
            ("OfflineExperience/DeeplinkButton", "DeeplinkButton:Image,Button,DeeplinkButton", new string[0]),
            // The offline home's views (scene content), in the order they wake: the loading thumbnails' tint for each section (the background
            // finds it), the background (its image, tinted for each section), and the reorder view, hidden until the page's mode toggle shows it:
            // its app grid, inactive until shown, holding the tiles' grid layout in a vertical layout, the ghost that keeps a held tile's place.
            // The content manager switches the views; the mode toggle's two events call it.
            ("Scenes/OfflineExperience_2/Home", "Home:Canvas,GraphicRaycaster", new[] {
                "LoadingThumbnail:LoadingThumbnailController," + string.Join(",", new[] { "myDownloadsColors", "myFavoritesColors", "myLessonsColors",
                    "relatedActivitiesColors", "reorderModeColors" }.SelectMany(c => new[] { "m_rTint", "m_gTint", "m_bTint" }.Select(t => "LoadingThumbnailController." + c + "." + t + "=1 1 1"))),
                "Background:Image,BackgroundController", "RearrangeView:RearrangeView,RearrangeView.m_backgroundController=@Background,Inactive",
                "RearrangeView/m_appGrid/Scroll:VerticalLayoutGroup,ContentSizeFitter", "RearrangeView/m_appGrid/Scroll/Content:GridLayoutGroup", "RearrangeView/Ghost",
                "RearrangeView/m_appGrid:RearrangeableGrid,RearrangeableGrid.contentParent=@RearrangeView.m_appGrid.Scroll.Content,RearrangeableGrid.ghostNode=@RearrangeView.Ghost,Inactive",
                "m_BackButton:Image,Button,RectTransform.localPosition=-400 300 0", ":OfflineContentManager,OfflineContentManager.m_reorderView=@RearrangeView",
                "ModeToggle:Image,Button,ModeToggle,RectTransform.localPosition=400 300 0,Button.onClick=+@ModeToggle.ModeToggle.ToggleMode,"
                + "ModeToggle.toggleA=+@OfflineContentManager.ToggleReorderView,ModeToggle.toggleB=+@OfflineContentManager.ToggleReorderView" }),
            // An app's tile in the offline home's reorder grid: the node the grid moves, its grab handle.
            ("Prefabs/RearrangeAppItem", "RearrangeAppItem:Image,GridNode", new[] { "Grab:Image,RearrangeGrabButton",
                "m_iconImage:Image,Image.m_RaycastTarget=False", "m_text:TextMeshProUGUI,TextMeshProUGUI.m_RaycastTarget=False", ":RearrangeAppObject" }),
            // The webview's video activity player: the video, its scrubber, time labels and buttons (the controller's fields), on a canvas
            // whose camera the player puts behind the others.
            ("VideoPlayer", "VideoPlayer:Canvas", new[] { "Camera:Camera", "m_videoCtrl:RawImage,MediaPlayerCtrl", "m_scrubber:Image,Slider",
                "m_currentTime:TextMeshProUGUI", "m_totalTime:TextMeshProUGUI", "m_playButton:Image,Button", "m_pauseButton:Image,Button",
                "m_backButton:Image,Button", ":VideoPlayerController,Canvas.worldCamera=@Camera" }),
            // The offline screen's video player (scene content): the lyrics button in its own container (the player hides the container
            // when a video has no lyrics), the easing of its controls' fades.
            ("Scenes/OfflineContentInit/VideoPlayer", "VideoPlayer", new[] { "VideoController/Controls/LyricsContainer/LyricsButton:Image",
                "VideoController:VideoController,VideoController.lyricsButton=@VideoController.Controls.LyricsContainer.LyricsButton,VideoController.localLerpCurve=0 0 1 1" }),
            // The pet park (scene content): its context, and the art under the context's centre object, holding the children the
            // views find by path. The particle effects are one-second bursts; the bag and the hose pour into the bowls (the bag's
            // particles into the trigger over the food bowl, the hose's stream hits the water bowl's collider); the soap makes
            // bubbles; the rinse's water and its two points make a triangle under the cursor; the water and wash cursors wait hidden. The pet's
            // canvas is in the world (the main camera sees the pet there).
            ("Scenes/MyPetPark/PetPark", "PetPark:PetParkContext", new[]
            {
                "Content/ButtonWithParameters/BackButton:Image,Button", "Content/PetParkUI:Canvas,GraphicRaycaster",
                "Content/PetParkUI/Heart/HeartButton:Image,Button,BoxCollider2D", "Content/PetParkUI/Heart/HeartButton/Heart_Fill:Image",
                "Content/PetParkUI/Heart/HeartButton/HeartBump:" + Burst, "Content/PetParkUI/Heart/HeartSpawn:" + Burst,
                "Content/PetParkUI/ThoughtBubble:CanvasGroup", "Content/PetParkUI/ThoughtBubble/Bubble:Image,Button", "Content/PetParkUI/ThoughtBubble/FoodThought:Image",
                "Content/PetParkUI/InteractionBar:GraphicRaycaster,CanvasGroup",
                "Content/PetParkUI/PetName:CanvasGroup", "Content/PetParkUI/PetName/Badges:BoxCollider2D", "Content/PetParkUI/PetName/BadgeLevel:TextMeshProUGUI",
                "Content/PetParkUI/PetName/NameInputField/Text:TextMeshProUGUI",
                "Content/PetParkUI/PetName/NameInputField:TMP_InputField,TMP_InputField.m_TextComponent=@_centerGameObject.Content.PetParkUI.PetName.NameInputField.Text", "Content/PetParkUI/PetName/Stars:" + Burst,
                "Content/PetParkUI/PetSelector:Animator", "Content/PetParkUI/PetSelector/PetButton:Image,Button", "Content/PetParkUI/PetSelector/PetButton/Text:TextMeshProUGUI",
                "Content/PetParkUI/PetSelector/PetScroll/Container/Pets:HorizontalLayoutGroup", "Content/PetParkUI/PetSelector/PetScroll/Container/Pets/BuyMorePets:Image",
                "Content/PetParkUI/PetSelector/PetScroll/Close:Image,Button", "Content/PetParkUI/PetSelector/BG:Image,Button",
                "Content/ParkActions/ThoughtBubble", "Content/ParkActions/Play", "Content/ParkActions/Petting", "Content/ParkActions/Learn", "Content/ParkActions/Celebrate",
                "Content/ParkActions/Feed/Cursor/Image:Image",
                "Content/ParkActions/Feed/Cursor/ParticleSystem:" + Burst + ",ParticleSystem.main.loop=True,ParticleSystem.main.playOnAwake=False,ParticleSystem.emission.rateOverTimeMultiplier=60,ParticleSystem.trigger.enabled=True",
                "Content/ParkActions/Feed/FoodBowl:Animation,RectTransform.localPosition=0 -100 0",
                "Content/ParkActions/Feed/FoodBowl/FoodBowlFront:BoxCollider2D,BoxCollider2D.offset=0 250,BoxCollider2D.size=540 500", "Content/ParkActions/Feed/FoodBowl/FoodBowl/Food:Image",
                "Content/ParkActions/Water/Cursor/Image:Image", "Content/ParkActions/Water/Cursor/HoseAttachPointA", "Content/ParkActions/Water/WaterBowl:Animation,RectTransform.localPosition=0 -100 0",
                "Content/ParkActions/Water/WaterBowl/Water", "Content/ParkActions/Water/WaterBowl/Detection-Collider:BoxCollider2D,BoxCollider2D.size=200 100",
                "Content/ParkActions/Water/Cursor/Stream:" + Burst + ",ParticleSystem.main.loop=True,ParticleSystem.emission.rateOverTimeMultiplier=30,ParticleSystem.collision.enabled=True,ParticleSystem.collision.sendCollisionMessages=True",
                "Content/ParkActions/Water/HoseAttachPointB", "Content/ParkActions/Wash/SoapCursor/Image:Image",
                "Content/ParkActions/Wash/SoapCursor/BubbleParticles:" + Burst + ",ParticleSystem.main.loop=True,ParticleSystem.main.playOnAwake=False,ParticleSystem.emission.rateOverTimeMultiplier=600",
                "Content/ParkActions/Wash/RinseCursor/Image:Image", "Content/ParkActions/Wash/RinseCursor/WaterParticles:" + Burst,
                "Content/ParkActions/Wash/RinseCursor/Splash-Collider", "Content/ParkActions/Wash/RinseCursor/RinsePointA:RectTransform.localPosition=-150 -150 0",
                "Content/ParkActions/Wash/RinseCursor/RinsePointB:RectTransform.localPosition=150 -150 0",
                "Content/ParkActions/Wash/RinseCursor/RinseHoseAttachPointA", "Content/ParkActions/Wash/RinseHoseAttachPointB",
                "Content/PetPark:Canvas,Canvas.renderMode=WorldSpace", "Content/PetPark/PetSpace/PetSpawn",
                "Content/ParkActions/Water/Cursor:Inactive", "Content/ParkActions/Wash/SoapCursor:Inactive", "Content/ParkActions/Wash/RinseCursor:Inactive",
                "Content/ParkActions/Feed/Cursor/ParticleSystem:ParticleSystem.trigger.SetCollider=0 @_centerGameObject.Content.ParkActions.Feed.FoodBowl.FoodBowlFront",
                // The name bar's badge for each level (named as the levels), hidden until it is the pet's.
                "Content/PetParkUI/PetName/Badges/bronze:Image,Inactive", "Content/PetParkUI/PetName/Badges/silver:Image,Inactive",
            }.Concat(new[] { "Feed", "Water", "Wash", "Play", "Learn" }.SelectMany(b => new[] { ":CanvasGroup,Image,Button", "/Text:TextMeshProUGUI", "/bad", "/meh", "/good" }
                .Select(c => "Content/PetParkUI/InteractionBar/" + b + "Button" + c))).Select(c => "_centerGameObject/" + c).ToArray()),
            // The pet park's card and modals (Resources), with the children their views find by path (the badges named as the levels' display names).
            ("!PrefabsForBuildOnly/PetSelectionCard", "PetSelectionCard", new[] { "ABCSpinner", "Data/Name:TextMeshProUGUI", "Data/Pet:Image",
                "Data/Mood/good", "Data/Mood/meh", "Data/Mood/bad", "Data/Badges" }),
            // The first-pet modal's cards: the first is on, so it is the chosen pet until another is tapped.
            ("FirstPetModal", "FirstPetModal", new[] { "BG_Overlay:Image,Button", "Modal/panel/Accept:Image", "Modal/panel/Cancel:Image", "Modal/panel/CloseTab:Image,Button",
                "Modal/panel/Content/ItemGroup/Pet0:Toggle,Toggle.m_IsOn=True",
                "Modal/panel/Content/ItemGroup/Pet0/Image:Image", "Modal/panel/Content/ItemGroup/Pet1:Toggle", "Modal/panel/Content/ItemGroup/Pet1/Image:Image", "Modal/panel/Content/NameInputField:TMP_InputField" }),
            ("BadgeModal", "BadgeModal", new[] { "BG_Overlay:Image,Button", "Modal/panel/PetName/PetName:TextMeshProUGUI", "Modal/panel/PetName/BadgeLevel:TextMeshProUGUI",
                "Modal/panel/PetName/Badges", "Modal/panel/ActivitiesCompleted:TextMeshProUGUI", "Modal/panel/ActivitiesNeeded:TextMeshProUGUI",
                "Modal/panel/Badges/BadgeList", "Modal/panel/PetName/Badges/Bronze:Image,Inactive", "Modal/panel/PetName/Badges/Silver:Image,Inactive",
                // (the activity badges in level order, faint until reached)
                "Modal/panel/Badges/BadgeList/Bronze:Image,Image.color=1 1 1 0.3", "Modal/panel/Badges/BadgeList/Silver:Image,Image.color=1 1 1 0.3", "Modal/panel/Accept:Image", "Modal/panel/Cancel:Image", "Modal/panel/CloseTab:Image,Button" }),
            ("PopupBadge", "PopupBadge", new[] { "Content/BG_Overlay:Image,Button", "Content/UIPanel/PopupContent/Badges",
                "Content/UIPanel/PopupContent/Badges/Bronze:Image,Inactive", "Content/UIPanel/PopupContent/Badges/Silver:Image,Inactive", "Content/UIPanel/Footer/GotoButton:Image",
                "Content/UIPanel/Footer/CTAButtonLeft:Image", "Content/UIPanel/CloseButton:Image,Button" }),
            // The classroom's bundles in the build (Classroom.Create): each room with its hotspots (a scene, a subject page, an activity group,
            // a web page) and the math cross-link; the teachers (Spine) with a voice and a talking animation for each greeting the server
            // may name; the grade toggle (the shared sprite sheet is the stores' entry).
            (ClassroomAsset("Classroom_Kinder", "ClassroomKindergartenUI"), "ClassroomKindergartenUI:Classroom", ClassroomUI),
            (ClassroomAsset("Classroom_FirstGrade", "Classroom1stGradeUI"), "Classroom1stGradeUI:Classroom", ClassroomUI),
            ClassroomTeacher("Classroom_Kinder", "TeacherCaucasianK"), ClassroomTeacher("Classroom_Kinder", "TeacherAfricanK"),
            ClassroomTeacher("Classroom_Kinder", "TeacherAsianK"), ClassroomTeacher("Classroom_Kinder", "TeacherHispanicK"),
            ClassroomTeacher("Classroom_FirstGrade", "TeacherCaucasian1st"), ClassroomTeacher("Classroom_FirstGrade", "TeacherAfrican1st"),
            ClassroomTeacher("Classroom_FirstGrade", "TeacherAsian1st"), ClassroomTeacher("Classroom_FirstGrade", "TeacherHispanic1st"),
            (ClassroomAsset("Classroom_Assets", "ClassroomToggle"), "ClassroomToggle:Image,Button,ClassroomItem", new string[0]),
            // Books, library, movies, video
            // The video page: the player, time labels, the lyrics line in its animator, the buttons in their group; the scrubber is the
            // slider handle's own slider (the finger that presses the handle drags the slider: the page finds the slider as its first).
            (VariantPath("Pages/VideoPlayerUI"), "VideoPlayerUI", new[] { "MediaPlayer:MediaPlayerCtrl", "StartTimeText:TextMeshProUGUI",
                "EndTimeText:TextMeshProUGUI", "Lyrics:Animator,Animator.runtimeAnimatorController=Lyrics,Animator.runtimeAnimatorController.m_Clips=LyricsAnimUp;LyricsAnimDown",
                // (the lyrics toggle shows the state the page sets: a tap goes to the page only)
                "Lyrics/LyricsText:TextMeshProUGUI", "Buttons/ButtonWithParameters/LyricsButton:Image,Toggle,Toggle.interactable=False" }
                .Concat(new[] { "PlayButton:Image", "PauseButton:Image", "GlossaryButton:Image", "SliderHandle:Image,Slider", "BackButton:Image" }.Select(b => "Buttons/ButtonWithParameters/" + b)).ToArray()),
            // The theater: category toggles (named after the pages), the thumbnail template and play-all, the scroll handle.
            (VariantPath("Pages/MovieTheaterUI"), "MovieTheaterUI", new[] { "Theater A-Z Songs", "Theater Classic Songs", "Theater Original Songs", "Theater More Videos" }
                .Select(c => "Header/ButtonWithParameters/" + c + ":Image,Toggle").Concat(new[] { "Mask/Content/ButtonWithParameters/PlayButton:Image",
                "Mask/Content/ButtonWithParameters/PlayButton/Icon:Image,Image.sprite=theater_play_all", "Mask/Content/ButtonWithParameters/VideoThumbnail:Image",
                "Mask/Content/ButtonWithParameters/VideoThumbnail/Icon:Image", "Mask/Content/ButtonWithParameters/VideoThumbnail/Title:TextMeshProUGUI",
                "Scrollbar/Sliding Area/Handle:Image" }).Select(c => "Content/MovieTheater/ScreenTarget/NavigationUI/TheaterScroll/" + c).ToArray()),
            // The book player's UI bundle: the book (pages, their text layers, the covers, the input a tap on a page goes to), the footer's buttons, the audio slider,
            // the settings' highlight colours, the main UI, back and read-again buttons, the highlights, animations, container, background.
            (BookUI("pageflipanimator_prefab_bookplayer"), "PageFlipAnimator:PageFlipAnimator,PagesLoader,PageInput,BookBorderAnimator,ShadowAnimator,BookResizer",
                new[] { "m_pageLeft", "m_pageLeftNew", "m_pageLeftAnimated", "m_pageRight", "m_pageRightNew", "m_pageRightAnimated", "m_coverContentsFront" }
                .SelectMany(p => new[] { p + ":RawImage", p + "/PageTxt:RawImage" }).Concat(new[] { "m_coverBorderMiddle:Image,Skew", "m_coverEdge:Image,Skew",
                "m_coverSpineMiddle:Image", "m_userName:Text", "m_pageContainer:Image,Mask", "m_FrontCoverController:Image", "m_BackCoverController:Image",
                "m_FrontCoverController/m_Contents:RawImage", "m_BackCoverController/m_Contents:RawImage", "m_FrontCoverController/m_Contents/PageTxt:RawImage",
                "m_BackCoverController/m_Contents/PageTxt:RawImage",
                "m_InputGrabber:Image,EventSystems.EventTrigger,EventTrigger.triggers=PointerClick+@PageInput.OnAnimationClicked",
                // The animator's loader is its own PagesLoader (Initialize takes it): no loader object of its own is in the prefab.
                "m_pageLoader:Inactive" }).ToArray()),
            (BookUI("footer_prefab_bookplayerUI"), "Footer:CYDAVIK.BookPlayerUI.V1.UI.UIFooterManager,RectTransform.sizeDelta=800 100", new[] { ("ButtonGlossary", "OpenGlossary"), ("ButtonShowHide", "ShowHideAction"),
                ("ButtonPauseToRead", "PauseAfterPage"), ("ButtonSlower", "SlowDown"), ("ButtonSettings", "More") }.Select(b => "Buttons/" + b.Item1 + "/Button:Image,Toggle,Toggle.onValueChanged=+@UIFooterManager." + b.Item2)
                .Concat(new[] { "m_sliderContainer", "m_playPauseButton:Image,Button,Button.onClick=+@UIFooterManager.PausePlay", "m_unfocusButton:Image,Button,Button.onClick=+@UIFooterManager.ClosePanels",
                "Buttons/ButtonShowHide:RectTransform.sizeDelta=80 80" }).ToArray()),
            (BookUI("audioslider_prefab_bookplayerUI"), "AudioSlider:Slider,AudioSlider", new string[0]),
            // (closed until the settings button opens it; each colour toggle, in the panel's group, hands its palette colour to ColorSelect)
            (BookUI("settingspanelui_prefab_bookplayerUI"), "SettingsPanel:UISettingsPanelManager", new[] { ("ColorButton1", "FDF558"), ("ColorButton2", "A0CB69"), ("ColorButton3", "F0666E"),
                ("ColorButton4", "8ECEEC"), ("ColorButton5", "FFFFFF"), ("ColorButtonOff", "off") }.SelectMany(b => new[] { b.Item1 + ":Image,Toggle,Toggle.group=@m_toggleGroup,"
                + "Toggle.onValueChanged=+@UISettingsPanelManager.ColorSelect(" + b.Item2 + ")", b.Item1 + "/Border:Image" }).Concat(new[] { "Checkers" })
                .Select(b => "Components/HighlightColors/HighlightColorButtons/" + b).Append(":Inactive").ToArray()),
            (BookUI("mainui_prefab_bookplayerUI"), "MainUI:UIMainManager", new[] { "SettingsContainerPanel" }),
            (BookUI("backbutton_prefab_bookplayerUI"), "BackButton:UIBackButtonManager", new[] { "Button:Image,Button" }),
            (BookUI("repeatbutton_prefab_bookplayerUI"), "RepeatButton:UIReadAgainButtonManager", new[] { "Button:Image,Button,Button.onClick=+@UIReadAgainButtonManager.ReadAgain" }),
            (BookUI("highlightPlayer_prefab_bookPlayer"), "HighlightPlayer:CYDAVIK.BookPlayer.V1.Highlight.HighlightPlayer", new string[0]),
            (BookUI("highlight_prefab_bookplayer"), "Highlight:Image,CYDAVIK.BookPlayer.V1.Highlight.Highlight", new string[0]),
            (BookUI("animationManager_prefab_bookplayer"), "AnimationManager:AnimationManager", new string[0]),
            (BookUI("bookcontainer_prefab_bookplayer"), "BookContainer", new string[0]),
            (BookUI("background_prefab_bookplayer"), "Background:Image", new string[0]),
            // The glossary's word cell (its own bundle).
            (BookUI("glossarycell_prefab_bookplayer").Replace("BookPlayerUI", "GlossaryUI"), "Cell:Image,Button", new[] { "Word:Text" }),
            // The read-to-me page: the overlay, the player, time labels and lyrics line, the video's buttons in their group (the scrubber
            // is the slider handle's slider, as on the video page).
            (VariantPath("ReadToMeUI"), "ReadToMeUI", new[] { "OverlayImage:Image", "MediaPlayer:MediaPlayerCtrl", "StartTimeText:TextMeshProUGUI",
                "EndTimeText:TextMeshProUGUI", "Lyrics:Animator", "Lyrics/LyricsText:TextMeshProUGUI" }
                .Concat(new[] { "PlayButton:Image", "PauseButton:Image", "SliderHandle:Image,Slider", "BackButton:Image" }.Select(b => "Buttons/ButtonWithParameters/" + b)).ToArray()),
            // The library (scene content): under the context's view target the header (its buttons, category menu, shelf name and icon),
            // the shelves' vertical scroll view and the back button.
            ("Scenes/LibraryExperience/MyLibrary", "MyLibrary:MyLibraryContext", new[] { "Content/Header:Animator", "Content/Header/buttons/Categories",
                "Content/Header/Category_Menu/Categories", "Content/Header/Category_Menu/Shade", "Content/Header/Category_Menu/Close", "Content/Header/UI/Library UI",
                "Content/Header/UI/Category UI/Icon:Image", "Content/Header/UI/Category UI/ShelfName:TextMeshProUGUI", "Content/Scroll View:Animator,RectTransform.sizeDelta=1000 600",
                "BackButton:Button" }.Concat(Scroll("Content/Scroll View", "Content", false, "1000 600", "_controllerViewTarget/")).Select(c => "_controllerViewTarget/" + c).ToArray()),
            // A shelf's row (its books' horizontal scroll view, the plaque), a category's row, a book, a category button.
            ("Prefab/Slot_Main", "Slot_Main:RectTransform.sizeDelta=1000 200", new[] { "Scroller:RectTransform.sizeDelta=1000 200", "Scroller/Viewport/All_Books:CanvasGroup" }
                .Concat(Scroll("Scroller", "Content", true, "1000 200")).Concat(new[] { "Plaque:Image", "Plaque/Title:TextMeshProUGUI", "BOOKS:HorizontalLayoutGroup" }).ToArray()),
            ("Prefab/Slot_Category", "Slot_Category:RectTransform.sizeDelta=1000 200", new[] { "BOOKS:HorizontalLayoutGroup", "Plaque/Title:TextMeshProUGUI" }),
            ("Prefab/Book", "Book:RectTransform.sizeDelta=120 160", new[] { "Cover:Image", "Shadow:Image", "CompleteCheck", "LoadingShadow" }),
            ("Prefab/Category_Button", "Category_Button:Image,Button", new[] { "Text:TextMeshProUGUI" }),
        };

        /// <summary>The ticket machine manager a scene holds (its canvas shows the machine).</summary>
        const string TicketMachine = "TicketMachineManager: RectTransform, Canvas, TicketMachineManager";
        /// <summary>The UILayer a scene with the ticket machine holds (the favorite's confirmation goes under it).</summary>
        const string UILayer = "UILayer: RectTransform, UILayer";

        /// <summary>The site map's buttons under their handler groups.</summary>
        static string[] SiteMapButtons => new[] { "Buttons/ButtonWithParameters/Zoo:Image", "Buttons/ButtonWithParameters/Farm:Image",
                "Buttons/GlowButtonWithParameters/ShoppingPlaza:Image,Button", "Buttons/GoToScene/ToddlerTime:Image", "Buttons/GoToLibraryWithGlow/Library:Image",
                "Buttons/ButtonWithParameters/MovieTheater:Image", "Buttons/ButtonWithParameters/ReadToMe:Image" };

        /// <summary>A book player UI asset in its bundle's folder.</summary>
        static string BookUI(string asset) => VariantPath("BookPlayerUI").Replace("BookPlayerUI/BookPlayerUI", "BookPlayerUI/" + asset);

        /// <summary>
        /// A homepage tile: "&lt;TYPE&gt;Tile/Frame/Slot/&lt;TYPE&gt;Button" (the behaviour shows or hides the tile three levels up) with its
        /// behaviour (navigation id, link type, analytics id), its view and its controller wired to each other, and its children.
        /// </summary>
        static IEnumerable<string> Tile(string type, string behaviour, string navigationId, string view = "StudentHomepageButtonView", params string[] children)
        {
            string button = type + "Tile/Frame/Slot/" + type + "Button", at = "=@" + button.Replace('/', '.');
            string propetries = behaviour + ".m_propetries.";
            yield return button + ":Image," + behaviour + "," + view + ",StudentHomepageButtonViewController," + propetries + "m_linkType=NATIVE," + propetries + "m_analyticsId=shp_"
                + type.ToLowerInvariant() + (navigationId != "" ? "," + propetries + "m_navigationId=" + navigationId : "") + "," + view + ".m_buttonBehaviour" + at
                + ",StudentHomepageButtonViewController.m_view" + at + ",StudentHomepageButtonViewController.m_behaviour" + at + ",StudentHomepageButtonViewController.m_buttonType=" + type;
            foreach (string child in children) yield return button + "/" + child;
        }

        static string Carousel(string type) => "m_scrollSnapRect:ScrollRect.content=@" + type + "Tile.Frame.Slot." + type + "Button.m_scrollablePanel";

        /// <summary>The tiles both homepage layouts hold (the market's things to do behaviour given).</summary>
        static IEnumerable<string> HomepageTiles(string thingsToDo) =>
            Tile("MY_LEARNING_PATH", "MyLearningPathButtonBehaviour", "LearningPath")
            .Concat(Tile("MAP", "MapButtonBehaviour", "SiteMap")).Concat(Tile("ZOO", "ZooButtonBehaviour", "Zoo")).Concat(Tile("FARM", "FarmButtonBehaviour", "Farm"))
            // (the classroom's background for each school and its teachers, picked by name)
            .Concat(Tile("CLASSROOM", "ClassroomButtonBehaviour", "ClassroomMain").Select((t, i) => i > 0 ? t : t
                + ",ClassroomButtonBehaviour.m_propetries.m_backgroundSprites=classroom_k_images_student_homepage;classroom_1_images_student_homepage"
                + ",ClassroomButtonBehaviour.m_propetries.m_characterSprites=" + string.Join(";", new[] { "k", "1" }.SelectMany(g => new[] { "white", "black", "asian", "latin" }
                .Select(n => "classroom_" + g + "_teacher_" + n)))))
            .Concat(Tile("FEATURED_ACTIVITIES", "FeaturedActivitiesButtonBehaviour", ""))
            // (a carousel's snap scroller pages the panel that holds its pages)
            .Concat(Tile("WHATSNEW", "WhatsNewButtonBehaviour", "", "StudentHomepageScrollableButtonView", Carousel("WHATSNEW")))
            .Concat(Tile("THINGS_TO_DO", thingsToDo, "", "StudentHomepageScrollableButtonView", Carousel("THINGS_TO_DO")))
            // (Just For Me's link is the server's; its offline look: the fallback character, the masked character, the background)
            .Concat(Tile("JUST_FOR_ME", "JustForMeButtonBehaviour", "", "StudentHomepageButtonView", "CharacterPlaceholder/FallbackCharacter:Image",
                "CharacterPlaceholder/Mask/CharacterLimiter/Character:Image", "ButtonPlaceholder/ButtonBordersBackgroundLimiter/OfflineBackground:Image"));

        /// <summary>A scroll view at <paramref name="path"/> scrolling one way, its viewport of <paramref name="size"/> holding the content
        /// (<paramref name="under"/>: the path from the prefab's root to where these children go).</summary>
        static string[] Scroll(string path, string content, bool horizontal, string size, string under = "")
        {
            string at = "@" + (under + path).Replace('/', '.');
            return new[] { path + "/Viewport:RectTransform.sizeDelta=" + size, path + "/Viewport/" + content + ":RectTransform.sizeDelta=" + size,
                path + ":ScrollRect,ScrollRect.horizontal=" + horizontal + ",ScrollRect.vertical=" + !horizontal + ",ScrollRect.viewport=" + at + ".Viewport,ScrollRect.content=" + at + ".Viewport." + content };
        }

        /// <summary>Where the asset storage finds a prefab of the Basics bundle in the build.</summary>
        static string BasicsPrefab(string asset) => VariantPath("BasicsUI").Replace("/BasicsUI/BasicsUI", "/BasicsUI/" + asset);

        /// <summary>Where the asset storage finds a classroom bundle's asset in the build.</summary>
        static string ClassroomAsset(string bundle, string asset) => VariantPath(bundle).Substring(0, VariantPath(bundle).LastIndexOf('/') + 1) + asset;

        /// <summary>A classroom room's hotspots, each a ClassroomItem with its inspector data, and the math cross-link with its button.</summary>
        static string[] ClassroomUI => new[] {
            "Hotspots/Basics:ClassroomItem,ClassroomItem.m_linkType=UNITY,ClassroomItem.m_navigationId=BasicsLandingMain,ClassroomItem.m_id=classroom-basics,ClassroomItem.m_jsonParams=[\"Basics\"]",
            "Hotspots/Math:ClassroomItem,ClassroomItem.m_linkType=UNITY,ClassroomItem.m_navigationId=SubjectPageMain,ClassroomItem.m_id=classroom-math-pres," +
                "ClassroomItem.m_jsonParams=[\"T-K Classroom\",\"math\",\"Math\",\"Preschool\"]",
            "Hotspots/Letters:ClassroomItem,ClassroomItem.m_linkType=ACTIVITY_GROUP,ClassroomItem.m_navigationId=SubjectPageMain,ClassroomItem.m_id=classroom-letters," +
                "ClassroomItem.m_jsonParams=[12],ClassroomItem.m_groupActivityName=Letters",
            "Hotspots/Songs:ClassroomItem,ClassroomItem.m_navigationId=/html5/abc/songs,ClassroomItem.m_id=classroom-songs,ClassroomItem.m_jsonParams=[\"Songs\"]",
            "MathMastery/Button:Image,Button", "MathMastery:MasteryCrossLinkClassroomItem" };

        /// <summary>A classroom teacher (Spine): a voice and a talking animation for each of the six greetings.</summary>
        static (string, string, string[]) ClassroomTeacher(string bundle, string name) => (ClassroomAsset(bundle, name), name + ":SkeletonGraphic,Button,Teacher," +
            "Teacher.TEACHER_VOS=" + string.Join(";", Enumerable.Range(1, 6).Select(i => "greeting_" + i)) + ",Teacher.SPINE_SEQUENCES=talk;talk;talk;talk;talk;talk", new string[0]);

        /// <summary>A particle effect of the pet park: a one-second burst.</summary>
        const string Burst = "ParticleSystem,ParticleSystem.main.loop=False,ParticleSystem.main.duration=1";

        /// <summary>The learning path popups' animator: up and down through the states their PopupAnimationController reads (idle after down closes them).</summary>
        const string PathPopupAnimator = "Animator.runtimeAnimatorController=PathPopup,"
            + "Animator.runtimeAnimatorController.m_Transitions=Any>PopupUp?PopupUp;PopupUp>PopupHold;Any>PopupDown?PopupDown;PopupDown>PopupIdle";

        /// <summary>
        /// The parent dashboard home: the tiles in their button groups (WeChat's is the CN market's), the badges, the language toggle's icons;
        /// the footer's social links (Weibo's and the videos' the CN market's) and, in a group of their own, the terms and the privacy policy.
        /// </summary>
        static string[] ParentsHomeUI => new[] { "BackButton", "LanguageToggle/Container/Button/ImageBG_EN:Image",
                "LanguageToggle/Container/Button/ImageBG_ES:Image", "LanguageToggle/Container/Button/ImageBG_CN:Image", "LanguageToggle/Container/Button/ImageBG_TW:Image",
                "LanguageToggle/Container/Button/ImageBG_JP:Image" }.Select(b => "Content/UIPanel/ButtonWithParameters/" + b)
            .Concat(new[] { "ProgressTracker", "TutorIQ", "Assessments", "Curriculum", "Settings", "Feedback", "WeChat", "MyAccount/NotificationIcon/Image/number:TextMeshProUGUI",
                "Assessments/NotificationIcon/Image/number:TextMeshProUGUI" }.Select(b => "Content/UIPanel/CenterPanel/GridPanelScrollView/Viewport/ButtonWithParameters/" + b))
            .Concat(new[] { "ButtonWithParameters/Facebook", "ButtonWithParameters/Pinterest", "ButtonWithParameters/Twitter", "ButtonWithParameters/Youtube",
                "ButtonWithParameters/Instagram", "ButtonWithParameters/Weibo", "ButtonWithParameters/Videos", "GroupedPageButton/TermsAndConditions",
                "GroupedPageButton/PrivacyPolicy" }.Select(b => "Content/UIPanel/Footer/Footer_VerticalLayoutPanel/" + b))
            .Concat(new[] { "Content/UIPanel/CenterPanel/GridPanelScrollView:ScrollRect" }).ToArray();

        /// <summary>
        /// The art toolbox's buttons, in the order of their tools' ids: the tool panel's tools, the shape and line panels' shapes and
        /// lines, and the colour pickers' seven tones (the middle one the colour itself) with their selection frames.
        /// </summary>
        static string[] ToolBoxButtons => new[] { "ActiveTool:ActiveToolView" }
            .Concat(Row("m_toolBoxPanel", "ToolPanel", "m_toolsList", 6, "OnButtonToolClick")).Concat(Row("m_toolShapePanel", "ShapePanel", "m_shapesList", 8, "OnButtonShapeClick"))
            .Concat(Row("m_toolLinePanel", "LinePanel", "m_linesList", 9, "OnButtonLineClick"))
            .Concat(new[] { "m_toolSetPanel/m_colorPicker", "m_colorPickerPanel" }.SelectMany(p => Row(p, "ColorPicker", "m_colorToneFrames", 7).Concat(Row(p, "ColorPicker", "m_colorTones", 7, "OnButtonToneClick"))))
            // The tool set's palette and black-and-white buttons open its colour picker with their tones.
            .Concat(new[] { ("m_buttonPallete", "OnPalleteColorClick"), ("m_buttonBW", "OnPalleteBlackWhiteClick") }.Select(b => "m_toolSetPanel/" + b.Item1
                + ":Image,Button,Button.onClick=+@m_toolSetPanel.ToolSet." + b.Item2 + "(@m_toolSetPanel." + b.Item1 + ")"))
            // The pickers' hue sliders' EventTrigger, there before the toolbox wakes.
            .Concat(new[] { "m_toolSetPanel/m_colorPicker/m_huePickSlider:EventSystems.EventTrigger", "m_colorPickerPanel/m_huePickSlider:EventSystems.EventTrigger", ":Active" }).ToArray();

        /// <summary>A panel's row of images and the panel's array of them; buttons whose tap calls the panel's <paramref name="click"/> with the button itself, where given.</summary>
        static IEnumerable<string> Row(string panel, string component, string field, int count, string click = null) => Enumerable.Range(0, count).Select(i => panel + "/" + field + i + ":Image"
                + (click == null ? "" : ",Button,Button.onClick=+@" + panel.Replace('/', '.') + "." + component + "." + click + "(@" + panel.Replace('/', '.') + "." + field + i + ")"))
            .Append(panel + ":" + component + "." + field + "=" + string.Join(";", Enumerable.Range(0, count).Select(i => "@" + panel.Replace('/', '.') + "." + field + i)));

        /// <summary>The puzzles' UI: the board's area, the listen button, the tray (a bar beside the board whose content holds the pieces) with its container.</summary>
        static string[] PuzzleUI => new[] { "puzzleArea:RectTransform.sizeDelta=400 300", "listenButton:Button", "ToolBox:ToolBox", "ToolBox/ToolSubBar:RectTransform.anchoredPosition=450 0,RectTransform.sizeDelta=100 700",
            "ToolBox/ToolSubBar/Content", "ToolBox:ToolBox.m_container=@ToolBox.ToolSubBar.Content" };

        /// <summary>The credit card's expiry (the month's and the year's dropdowns, each with its caption and options).</summary>
        const string Expiry = "MyAccountBilling_CreditCard_Edit/ScrollRect/Viewport/Content/ExpirationDateButton/UserInput/";

        /// <summary>The parent password re-prompt (each device's): its content camera, buttons, input, error text and outline.</summary>
        static string[] PasswordUI => new[] { "ContentCamera:Camera", "BackButton:Image,Button",
            "ContinueButton:Image,Button", "ForgotPasswordButton:Image,Button", "PasswordInputField:InputField", "ErrorMessage:TextMeshProUGUI", "Outline:Image" };

        /// <summary>A room's layers: the room's size in the code's units (Constants.LOCATION_WIDTH x LOCATION_HEIGHT), a pixel to a unit.</summary>
        const string RoomSize = "RectTransform.sizeDelta=900 650";

        /// <summary>My room's page (4:3 and 16:9 alike), the drawer's clips.</summary>
        static string[] MyRoomUI => new[] { "Drawer/Handle:Image,Button", "Drawer/Location:Image,Button", "Drawer/Name:TextMeshProUGUI",
                "Drawer/Inventory:Image", "Drawer/Inventory/Scrollbar:Image,Scrollbar", "Drawer/Inventory/Scrollbar/Handle:Image",
                "Drawer/Inventory/Scrollbar:Scrollbar.handleRect=@Content.UIPanel.Drawer.Inventory.Scrollbar.Handle", "Drawer/Inventory/RemoveItem",
                "Drawer/RightPanel/GoShopping:Image,Button" }
            .Concat(new[] { "NewItems", "Toys", "Furniture", "WallsAndMore" }.SelectMany(c => new[] { "Drawer/RightPanel/" + c + ":Image,CategoryToggleButton",
                "Drawer/RightPanel/" + c + "/Selected", "Drawer/RightPanel/" + c + "/NotSelected" }))
            .Concat(new[] { "Item_Manager", "Current_Location", "Location_Selector:Animator,Animator.runtimeAnimatorController=LocationSelector,"
                // The selector's animator: opening, scrolling a room down or up, closing, each state's behaviour telling the selector.
                + "Animator.runtimeAnimatorController.m_Transitions=Any>Open?EnterLocation;Open>Opened;Opened>ScrollDown?Down;ScrollDown>Opened;Opened>ScrollUp?Up;"
                + "ScrollUp>Opened;Opened>Close?TimeUp;Close>Idle,Animator.runtimeAnimatorController.m_Behaviours=Open+LocationSelectorOpenBehaviour;"
                + "ScrollDown+LocationSelectorScrollDownBehaviour;ScrollUp+LocationSelectorScrollUpBehaviour;Close+LocationSelectorCloseBehaviour", "Location_Selector/VerticalBars/Go UP:Image,Button",
                "Location_Selector/VerticalBars/Go Down:Image,Button", "Location_Selector/Swipe_Stop:Image,Button" })
            .Concat(new[] { "-2", "-1", "0", "1", "2" }.SelectMany(n => new[] { "Location_" + n + ":Image,Button" }.Concat(new[] { "Background",
                "Floors", "Location", "Wallpaper" }.Select(l => "Location_" + n + "/Location/Layers/" + l + ":Image," + RoomSize)).Concat(new[] {
                "Location_" + n + "/Location/Layers/Foreground:CanvasGroup," + RoomSize, "Location_" + n + "/Location/Layers/Windows and Doors:CanvasGroup," + RoomSize,
                "Location_" + n + "/Location/Layers/BuyNow:Image,Button,CanvasGroup", "Location_" + n + "/Location/Layers/BuyNow/Ticket/Price:TextMeshProUGUI",
                "Location_" + n + "_border/Location_Name:CanvasGroup", "Location_" + n + "_border/Location_Name/Text:TextMeshProUGUI" })
                .Select(c => "Location_Selector/Locations/" + c)))
            .Select(c => "Content/UIPanel/" + c)
            // The drawer's opening and closing clips (legacy animation, 0.5 s), each telling the drawer's animation script at its end.
            .Append("Content/UIPanel:Animation,Animation.m_Animations=Drawer_Close_To_Open_Legacy+AnimationEnded@0.5;Drawer_Open_To_Close_Legacy+AnimationEnded@0.5").ToArray();

        /// <summary>The boys' clothing landing: the toggle to the other store, the store entry with its label, the platform the avatar stands on.</summary>
        static string[] BoysClothingUI => new[] { "Content/ClothingStore/FromPSD/Buttons/ToggleButton:Image,Button",
            "Content/ClothingStore/FromPSD/Buttons/GlowButtonWithParameters/toggleglow:Image", "Content/ClothingStore/FromPSD/Buttons/GlowButtonWithParameters/Shop:Image,Button",
            "Content/ClothingStore/FromPSD/Buttons/GlowButtonWithParameters/Shop/Label:Text,FontInfo,FontInfo.m_fontName=Rounded,FontInfo.m_isFont=True",
            "Content/ClothingStore/Avatar_Platform:Image" };

        /// <summary>
        /// A store's UI under its context's shopping-centre object: the back button, the ticket count, the item scrolls (the items' sized, with
        /// its container and scrollbar), the basket, the category scroll with its template category (normal and pressed, image and label).
        /// The clothing store's basket holds the avatar viewer: its layers, Refresh, Buy Now (hidden, with its clips and cart animation) and a
        /// price ticket per category (with their clips; switching calls PriceSwitch), the total's ticket among them.
        /// </summary>
        static string[] StoreUI(bool clothing)
        {
            const string Items = "Content/Shop Items Content/Items Shop Scroll", Categories = "Content/Shop Category Content/Item Categories";
            var ui = new List<string> { "Content/ButtonWithParameters/BackButton:Button", "Content/Shop UI Content/Overhead UI/My tickets text:TextMeshProUGUI",
                "Content/Items Shop Scroll:ScrollRect", Items + "/Container", Items + "/Scrollbar:Scrollbar",
                Items + ":ScrollRect,RectTransform.sizeDelta=700 600,ScrollRect.content=@" + Items + "/Container,ScrollRect.verticalScrollbar=@" + Items + "/Scrollbar",
                "Content/Shop Basket Content" };
            if (clothing)
            {
                ui.AddRange(new[] { "Avatar Viewer/Avatar BG/Avatar/Layers", "Avatar Viewer/Avatar BG:Image", "Avatar Viewer/Avatar BG/Avatar:Image", "Avatar Viewer/Refresh:Image,Button",
                    "Avatar Viewer/Buy Now:Image,Button,Inactive,Animation,Animation.m_Animations=BuyNowOpen;BuyNowJiggle;BuyNowCloseSimple,CartAnimationController" }
                    .Concat(new[] { "TotalPrice", "Hair", "Glasses", "Skintones", "Tops", "Jacket", "Bottoms", "Leggings", "Socks", "Shoes" }.SelectMany(t => new[] {
                        t + "/Base/ItemPrice:TextMeshProUGUI", t + "/Base:Animation,Animation.m_Animations=TicketOpen,Inactive",
                        t + ":Animation,Animation.m_Animations=TicketOpen;TicketSwitch+PriceSwitch;TotalTicketOpen;TotalTicketSwitch+PriceSwitch," + (t == "TotalPrice" ? "CartTotal" : "CartTicket") }
                        .Select(c => "Avatar Viewer/Avatar BG/Avatar/ItemPrices/" + c)))
                    .Select(c => "Content/Shop Basket Content/" + c));
            }
            ui.AddRange(new[] { "Category Normal", "Category Press" }.SelectMany(s => new[] { s + ":Button", s + "/Category Image:Image", s + "/Category text:TextMeshProUGUI" })
                .Select(c => Categories + "/Item Scroll Area/Category - Base/" + c));
            ui.Add(Categories + ":ScrollRect,ScrollRect.content=@" + Categories + "/Item Scroll Area");
            // A reference "=@Path" is written with the form's dots for its slashes.
            return ui.Select(c => "_shoppingCenterGameObject/" + string.Join(",", c.Split(',').Select(p => p.Contains("=@") ? p.Replace("=@", "=@_shoppingCenterGameObject/").Replace('/', '.') : p))).ToArray();
        }

        /// <summary>An item row: three item cards of <paramref name="cell"/>, each with the children the card and its swatch selector find, and the row's itemCells.</summary>
        static string[] Row(string cell) => new[] { 0, 1, 2 }.SelectMany(i => new[] { "Item Image:Image,Button", "New image:Image", "Swatches/DefaultSwatch/Item Name:TextMeshProUGUI",
                "CornerButton:Image,Button", "CornerButton/Ticket Image:Image", "CornerButton/Ticket Image/TicketPrice:TextMeshProUGUI", "BGs/Default:Image", "LoadingShadow:Image",
                "Swatches/DefaultSwatch/Color Wheel:Image,Button", "Swatches/DefaultSwatch/Highlight:Image", "CornerButton/Owned Image:Image", "CornerButton/Selected Image:Image",
                "Starburst:Image", "BGs/Selected:Image", "Swatches/SelectedSwatch/Swatchscroller/Content",
                "Swatches/SelectedSwatch/Swatchscroller:ScrollRect,ScrollRect.content=@Item " + i + ".Swatches.SelectedSwatch.Swatchscroller.Content", ":" + cell }
                .Select(c => "Item " + i + (c.StartsWith(":") ? "" : "/") + c))
            .Append(":GenericRowCellView,GenericRowCellView.cellIdentifier=Row,GenericRowCellView.itemCells=@Item 0;@Item 1;@Item 2").ToArray();

        /// <summary>A purchase modal: its overlay, window, title, message, close tab, two text buttons, item area and item list, and <paramref name="texts"/> under the window.</summary>
        static string[] PurchaseModal(params string[] texts) => new[] { "BG_Overlay:Image", "ScaleAnchor/Modal UI:CanvasGroup" }.Concat(new[] { "CloseTab:Image,Button",
                "ModalTitle:TextMeshProUGUI", "ModalMessage:TextMeshProUGUI", "Right Button:Image,TextMeshProButton", "Left Button:Image,TextMeshProButton",
                "Right Button/Text:TextMeshProUGUI", "Left Button/Text:TextMeshProUGUI", "ItemGroup" }.Concat(texts.Select(t => t + ":TextMeshProUGUI"))
                .Concat(new[] { "MultiItemGroup/Content", "MultiItemGroup:ScrollRect,ScrollRect.content=@ScaleAnchor.Modal UI.MultiItemGroup.Content" })
                .Select(c => "ScaleAnchor/Modal UI/" + c)).ToArray();

        /// <summary>An item's line in the outfit modals: its image, name, price, trash button and owned mark.</summary>
        static string[] ItemLine => new[] { "ItemImage:Image", "ItemName:TextMeshProUGUI", "ItemTicket/ItemPrice:TextMeshProUGUI", "Trash:Image,Button", "ItemOwned" };

        /// <summary>A UI object "Name:Component,…" with its children, each made once along its path.</summary>
        static GameObject Tree(string root, string[] children)
        {
            GameObject page = Node(null, root);
            foreach (string path in children)
            {
                // ":Component…": more on the root, once its children are there (e.g. references to them).
                if (path.StartsWith(":")) { Node(null, path, page.transform); continue; }
                GameObject at = page;
                // The path is what comes before the first ':' (a value after it may hold '/').
                int colon = path.IndexOf(':');
                string[] steps = (colon < 0 ? path : path.Substring(0, colon)).Split('/');
                if (colon >= 0) steps[steps.Length - 1] += path.Substring(colon);
                for (int i = 0; i < steps.Length; i++)
                {
                    Transform found = at.transform.Find(steps[i].Split(':')[0]);
                    // The last step may name a child that the root's components made (a serialized field's placeholder): it gets the components too.
                    at = found != null && i < steps.Length - 1 ? found.gameObject : Node(at, i == steps.Length - 1 ? steps[i] : steps[i].Split(':')[0], found);
                }
            }
            return page;
        }

        static GameObject Node(GameObject parent, string spec, Transform found = null)
        {
            // The name, then its components and values after the first ':', split at the commas outside a value's [ ] (a JSON list).
            string[] parts = spec.Split(new[] { ':' }, 2);
            GameObject go = found != null ? found.gameObject : parent == null ? new GameObject(parts[0], typeof(RectTransform)) : Child(parent, parts[0]);
            if (parts.Length > 1)
                foreach (string name in System.Text.RegularExpressions.Regex.Split(parts[1], @",(?![^\[]*\])"))
                    if (name == "Inactive" || name == "Active") go.SetActive(name == "Active");
                    else if (name.Contains('=')) Set(go, name.Split('='));
                    else go.AddComponent(typeof(Canvas).Assembly.GetType("UnityEngine." + name) ?? typeof(Button).Assembly.GetType("UnityEngine.UI." + name)
                        ?? typeof(TextMeshProUGUI).Assembly.GetType("TMPro." + name) ?? Find(name));
            return go;
        }

        /// <summary>
        /// A value the prefab holds in a component's serialized field or setting: "Component.field=Value" (an enum's name, a plain value, a
        /// vector "x y z"; through a module or a field: "ParticleSystem.main.loop=False", "ActivityCameraController.cameraMain.orthographic=True"),
        /// "Component.field=@Child.Path" (that child's component of the field's type, the child itself for a GameObject; dots for the path's
        /// slashes; in an array "@A;@B"), or "Component.field=Path" for a field holding an asset (the prefab registered under that path);
        /// an editor-set listener of an event "Button.onClick=+@Child.Path.Component.Method" or "…Method(arg)" (arg: a constant, or
        /// @Child.Path for that child; "+@Component.Method" for the root's; "GameObject" for the child itself, e.g. "…Panel.GameObject.SetActive(False)").
        /// </summary>
        static void Set(GameObject go, string[] assignment)
        {
            const BindingFlags Any = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            var invariant = System.Globalization.CultureInfo.InvariantCulture;
            string[] names = assignment[0].Split('.');
            object c = go.GetComponents<Component>().First(x => x.GetType().Name == names[0]);
            // Through a field too (a plain class's or struct's, e.g. "MapButtonBehaviour.m_propetries.m_navigationId=SiteMap"): a struct is written back
            // (along the fields since the last property: what a property gives, e.g. a camera's transform, is not a field's value).
            var through = new List<(object owner, FieldInfo field)>();
            for (int i = 1; i < names.Length - 1; i++)
            {
                // Through a module (a property) or a serialized plain class (a field; never empty in Unity, so one is made where it is).
                FieldInfo inner = FieldOf(c.GetType(), names[i]);
                if (inner != null) through.Add((c, inner)); else through.Clear();
                // (a list's item by its index, e.g. "EnvironmentThumbnails._thumbnailGroups.0.thumbnailDataList=…")
                object next = inner != null ? inner.GetValue(c) : c is System.Collections.IList items && int.TryParse(names[i], out int at) ? items[at]
                    : c.GetType().GetProperty(names[i], Any).GetValue(c);
                if (next == null && inner != null) inner.SetValue(c, next = Activator.CreateInstance(inner.FieldType, true));
                c = next;
            }
            string name = names[names.Length - 1], value = assignment[1];
            FieldInfo f = FieldOf(c.GetType(), name);
            PropertyInfo p = f == null ? c.GetType().GetProperty(name, Any) : null;
            // An event trigger's entry: "EventTrigger.triggers=PointerClick+@Child.Path.Component.Method" (the event's type, then its listener as below).
            if (c is UnityEngine.EventSystems.EventTrigger trigger && value.Contains("+@"))
            {
                var entry = new UnityEngine.EventSystems.EventTrigger.Entry { eventID = Enum.Parse<UnityEngine.EventSystems.EventTriggerType>(value.Remove(value.IndexOf('+'))) };
                trigger.triggers.Add(entry);
                (c, f, p, value) = (entry, FieldOf(entry.GetType(), "callback"), null, value.Substring(value.IndexOf('+')));
            }
            if (value.StartsWith("+@"))
            {
                var listener = System.Text.RegularExpressions.Regex.Match(value.Substring(2), @"^(?:(.*)\.)?([^.()]+)\.([^.()]+)(?:\((.*)\))?$").Groups;
                Transform target = go.transform.root.Find(listener[1].Value.Replace('.', '/'));
                string arg = listener[4].Success ? listener[4].Value : null;
                ((UnityEngine.Events.UnityEventBase)(f != null ? f.GetValue(c) : p.GetValue(c))).AddPersistentListener(listener[2].Value == "GameObject" ? target.gameObject
                    : (UnityEngine.Object)target.GetComponents<Component>().First(x => x.GetType().Name == listener[2].Value),
                    listener[3].Value, arg != null && arg.StartsWith("@") ? go.transform.root.Find(arg.Substring(1).Replace('.', '/')).gameObject : (object)arg);
                return;
            }
            // A setting the art holds that the engine sets by a call: "Component.module.Method=arg arg" (numbers, or @Child.Path for that
            // child's component of the parameter's type past its transform), e.g. the particle trigger's collider.
            MethodInfo call = f == null && p == null ? c.GetType().GetMethod(name, Any) : null;
            if (call != null)
            {
                string[] args = value.Split(' ');
                call.Invoke(c, call.GetParameters().Select((q, i) => args[i].StartsWith("@")
                    ? go.transform.root.Find(args[i].Substring(1).Replace('.', '/')).GetComponents(q.ParameterType).First(x => !(x is Transform))
                    : Convert.ChangeType(args[i], q.ParameterType, invariant)).ToArray());
                return;
            }
            Type type = f?.FieldType ?? p.PropertyType;
            // An array's or a list's values separated by ';' (children's components by "@Child.Path", plain items by their text fields), an html colour for a Color32 or a Color,
            // a ScriptableObject asset (a blank one of that name).
            bool list = type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>);
            if (type.IsArray || list || type == typeof(Color32) || typeof(ScriptableObject).IsAssignableFrom(type))
            {
                Type one = type.IsArray ? type.GetElementType() : list ? type.GetGenericArguments()[0] : type;
                object[] items = value.Split(';').Select(s => typeof(ScriptableObject).IsAssignableFrom(one) ? Named(ScriptableObject.CreateInstance(one), s)
                    : one == typeof(AnimationClip) ? Clip(s) : s.StartsWith("@") ? Ref(go, s, one)
                    : one.IsClass && one != typeof(string) && !typeof(UnityEngine.Object).IsAssignableFrom(one) ? Plain(one, s)
                    : (one == typeof(Color32) || one == typeof(Color)) && ColorUtility.TryParseHtmlString(s, out Color colour) ? one == typeof(Color) ? colour : (object)(Color32)colour
                    : typeof(UnityEngine.Object).IsAssignableFrom(one) ? Resources.Load(s, one) : Convert.ChangeType(s, one, invariant)).ToArray();
                Array array = Array.CreateInstance(one, items.Length);
                Array.Copy(items, array, items.Length);
                object all = type.IsArray ? array : list ? Activator.CreateInstance(type, array) : items[0];
                if (f != null) f.SetValue(c, all); else p.SetValue(c, all);
                WriteBack(through, c);
                return;
            }
            // "=null": the art leaves the field empty (the blank placeholder the engine stand-in made for it goes).
            if (value == "null")
            {
                if ((f != null ? f.GetValue(c) : p.GetValue(c)) is Component made && made.transform.parent == go.transform && made.name == name)
                    UnityEngine.Object.DestroyImmediate(made.gameObject);
                if (f != null) f.SetValue(c, null); else p.SetValue(c, null);
                return;
            }
            float[] v = value.Split(' ').Select(n => float.TryParse(n, System.Globalization.NumberStyles.Float, invariant, out float x) ? x : 0f).ToArray();
            object set = value.StartsWith("@") ? Ref(go, value, type) : type == typeof(Material) && value.EndsWith(")") ? Material(value)
                : typeof(UnityEngine.Object).IsAssignableFrom(type) ? Resources.Load(value, type) : type.IsEnum ? Enum.Parse(type, value)
                : type == typeof(Vector2) ? new Vector2(v[0], v[1]) : type == typeof(Vector3) ? new Vector3(v[0], v[1], v[2])
                // An easing curve: "startTime startValue endTime endValue".
                : type == typeof(AnimationCurve) ? AnimationCurve.EaseInOut(v[0], v[1], v[2], v[3])
                : type == typeof(Color) ? new Color(v[0], v[1], v[2], v.Length > 3 ? v[3] : 1f) : Convert.ChangeType(value, type, invariant);
            if (f != null) f.SetValue(c, set); else p.SetValue(c, set);
            WriteBack(through, c);
        }

        /// <summary>Writes a value reached through fields back along them (a struct's is a copy).</summary>
        static void WriteBack(List<(object owner, FieldInfo field)> through, object value)
        {
            for (int i = through.Count - 1; i >= 0; value = through[i].owner, i--)
                through[i].field.SetValue(through[i].owner, value);
        }

        /// <summary>
        /// An animation clip "Name+Function(argument)@time+…" with its events (the function its object is sent, an optional string
        /// argument, the time in seconds, 0 if none; a clip with no curves plays for 1 s), e.g. "PopUpClose+OnAnimationComplete(PopUpClose)@1".
        /// </summary>
        static AnimationClip Clip(string spec)
        {
            string[] parts = spec.Split('+');
            var clip = new AnimationClip { name = parts[0] };
            foreach (string e in parts.Skip(1))
            {
                string[] at = e.Split('@'), call = at[0].TrimEnd(')').Split('(');
                clip.AddEvent(new AnimationEvent { functionName = call[0], stringParameter = call.Length > 1 ? call[1] : "",
                    time = at.Length > 1 ? float.Parse(at[1], System.Globalization.CultureInfo.InvariantCulture) : 0f });
            }
            return clip;
        }

        /// <summary>A material "Name(_Colour;…)" whose shader has these colour properties (white), e.g. a multi-tint one's.</summary>
        static Material Material(string spec)
        {
            string[] parts = spec.TrimEnd(')').Split('(');
            var material = new Material(Shader.Find("UI/Default")) { name = parts[0] };
            foreach (string colour in parts[1].Split(';')) material.SetColor(colour, Color.white);
            return material;
        }

        /// <summary>"@Child.Path": that child's component of the type (the child itself for a GameObject).</summary>
        static object Ref(GameObject go, string value, Type type)
        {
            Transform at = go.transform.root.Find(value.Substring(1).Replace('.', '/'));
            return at == null ? null : type == typeof(GameObject) ? at.gameObject : (object)at.GetComponent(type);
        }

        /// <summary>The field of that name, a base class's private one too.</summary>
        static FieldInfo FieldOf(Type type, string name)
        {
            for (; type != null; type = type.BaseType)
                if (type.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic) is FieldInfo f) return f;
            return null;
        }

        /// <summary>An item of a plain serialized class (a list's entry, e.g. a dropdown's option): its text fields in their order, from the values separated by '|'.</summary>
        static object Plain(Type type, string values)
        {
            object item = Activator.CreateInstance(type, true);
            foreach (var (field, value) in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Where(f => f.FieldType == typeof(string)).Zip(values.Split('|')))
                field.SetValue(item, value);
            return item;
        }

        static UnityEngine.Object Named(UnityEngine.Object asset, string name)
        {
            asset.name = name;
            return asset;
        }

        static GameObject LoginUI()
        {
            var page = new GameObject("LoginUI", typeof(RectTransform));
            Child(page, "InputFieldEmail").AddComponent<InputField>();
            Child(page, "InputFieldPassword").AddComponent<InputField>();
            Child(page, "LoginButton").AddComponent<Button>();
            Child(page, "ForgotPasswordButton").AddComponent<Button>();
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
        /// registers the scenes and loads the first one, as the engine does at launch. A build for another market (<paramref name="market"/>,
        /// with its own <paramref name="language"/> beside English) differs only in its config's international part; a build may name its Adjust sign-in token.
        /// </summary>
        public static ServerStandIn Start(string market = null, string language = null, string signInKey = null)
        {
            Server?.Dispose();
            Server = new ServerStandIn(Path.Combine(AppContext.BaseDirectory, "ServerData"));
            string settings = Path.Combine(Path.GetDirectoryName(Application.persistentDataPath), "Resources");
            string file = PartRoots().Select(d => Path.Combine(d, "008_CYDAVIK", "Resources", "AppDataConfig.json")).First(File.Exists);
            var config = JObject.Parse(File.ReadAllText(file));
            config["uri"] = Server.Url;
            config["mobileConfigPath"] = Server.Url + new Uri((string)config["mobileConfigPath"]).PathAndQuery;
            if (market != null) config["international"]["market"] = market;
            if (language != null) config["international"]["localizedLanguage"] = language;
            if (signInKey != null) config["adjustKeys"]["signInKey"] = signInKey;
            Directory.CreateDirectory(settings);
            File.WriteAllText(Path.Combine(settings, "AppDataConfig.json"), config.ToString());
            CopyStreamingAssets();
            Register();
            SceneManager.LoadScene(First);
            return Server;
        }
    }
}
