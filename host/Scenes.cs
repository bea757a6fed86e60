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
            ("GenericEmptyWebview", new string[0]),
            ("StudentHomepageMain", new[] { "StudentHomepage: StudentHomeLandingPageLoader" }),
            // Services (issue 6)
            // Shell and landing pages (issue 7)
            // Scene names as the code and the pages' button data name them (SiteMap, ShoppingPlaza, FurnitureShopLanding, ZooMap
            // are literals; Zoo, Farm and AnimalPage are the names the site map's and the zoo's button data use).
            ("SiteMap", new[] { "SiteMap: SiteMapLandingPageLoader" }),
            ("Zoo", new[] { "Zoo: ZooLandingPageLoader" }),
            ("Farm", new[] { "Farm: FarmLandingPageLoader" }),
            ("ShoppingPlaza", new[] { "ShoppingPlaza: ShoppingPlazaLandingPageLoader" }),
            ("FurnitureShopLanding", new[] { "FurnitureShopLanding: FurnitureShopLandingPageLoader" }),
            ("PetsShopLanding", new[] { "PetsShopLanding: PetsShopLandingPageLoader" }),
            ("ToyStoreLanding", new[] { "ToyStoreLanding: ToyStoreLandingPageLoader" }),
            // The animal page hides the scene's background while it shows, and its activity's end brings the ticket machine.
            ("AnimalPage", new[] { "Background: BackgroundHandler", "AnimalPage: AnimalPageLoader", "TicketMachineManager: RectTransform, Canvas, TicketMachineManager" }),
            ("ZooMap", new[] { "ZooMap: ZooMapPageLoader" }),
            // A teacher's go-to (LOCATION_CLASS_LOGIN): pick a student.
            ("TeacherLanding", new[] { "TeacherLanding: TeacherLandingPageLoader" }),
            // A classroom-linked parent's go-to (LOCATION_LIMITED_PARENT).
            ("ClassroomLinkedHomepage", new[] { "ClassroomLinkedHomepage: ClassroomLinkedHomepageLoader" }),
            ("ToddlerTime", new[] { "ToddlerTime: ToddlerTimeLandingPageLoader" }),
            ("MyRoom", new[] { "MyRoom: MyRoomLandingPageLoader" }),
            // The nav bar's avatar opens AboutMe; its buttons (data) open MyTickets and MyStats.
            ("AboutMe", new[] { "AboutMe: AboutMeLandingPageLoader" }),
            ("MyTickets", new[] { "MyTickets: MyTicketsPageLoader" }),
            ("MyStats", new[] { "MyStats: MyStatsLandingPageLoader" }),
            ("ParentHomepage", new[] { "ParentHomepage: ParentHomepageLoader" }),
            // Stores (issue 8)
            // No store scene name is in the code (the plaza's buttons are prefab data); MyTicketsLandingPage names "AquariumShop".
            ("AquariumShop", new[] { "AquariumStore: AquariumStoreContext" }),
            // MyTicketsLandingPage names "HamsterShop"; the other stores' names are their buttons' data, named alike.
            ("HamsterShop", new[] { "HamsterStore: HamsterStoreContext" }),
            ("FurnitureShop", new[] { "FurnitureStore: FurnitureStoreContext" }),
            ("PetShop", new[] { "PetStore: PetStoreContext" }),
            ("ToyShop", new[] { "ToyStore: ToyStoreContext" }),
            ("BoysClothingShop", new[] { "BoysClothingStore: BoysClothingStoreContext" }),
            // The clothing landing pages (the plaza's and MyTickets' buttons name them) with the avatar and the store entry.
            ("BoysClothing", new[] { "BoysClothing: BoysClothingLandingPageLoader" }),
            ("GirlsClothing", new[] { "GirlsClothing: GirlsClothingLandingPageLoader" }),
            // Assessments and parent dashboard (issue 9)
            // The assessment scene: its context, its loader, and the UILayer the zone views go under.
            ("AssessmentsMain", new[] { "UILayer: RectTransform, UILayer", "AssessmentsMain: AssessmentContext, AssessmentSceneLoader" }),
            // The parent dashboard home: its loader (instantiating the ParentsHome_<device> bundle prefab) and the web-popup service.
            // Each parent scene holds the password re-prompt: its loader (the Password_<device> prefab) and the idle timer.
            Parent("ParentDashHome", "ParentDashboardHomeLoader, ParentWebviewPopupLoader"),
            Parent("ParentLearningPathLanding", "ParentLearningPathLandingLoader"),
            Parent("ParentSelectChildPage", "ParentSelectChildPageLoader, ParentWebviewPopupLoader"),
            Parent("ParentTimeLimitPage", "ParentTimeLimitPageLoader"),
            Parent("ParentTeacherSelecting", "ParentTeacherSelectingLoader"),
            // The grouped parent pages: the loader reads its page list (GroupedPages/<Loader>) from the scene.
            Parent("ParentCustomerSupport", "ParentCustomerSupportLoader, ParentWebviewPopupLoader"),
            Parent("ParentMyAccount", "ParentMyAccountLoader, ParentWebviewPopupLoader"),
            Parent("ParentSettings", "ParentSettingsLoader, ParentWebviewPopupLoader"),
            Parent("ParentDashMyAccountBilling", "ParentMyAccountBillingLoader, ParentWebviewPopupLoader"),
            Parent("ParentFAQs", "ParentFAQsLoader, ParentWebviewPopupLoader"),
            // Student homepage, learning path, lessons (issue 10)
            ("MyLessons", new[] { "MyLessons: RectTransform, MyLessonsContext" }),
            // Just For Me: the scene the homepage tile's server link names.
            ("JustForMe", new[] { "JustForMe: RectTransform, JustForMePageLoader" }),
            // Basics landing: the page and its subpages go under the object named SceneController; the subpages' item buttons
            // read the EventSystem's selected object.
            ("BasicsLandingMain", new[] { "EventSystem: EventSystem", "SceneController: RectTransform, MainController" }),
            // Subject pages: the page's controller finds the session manager in its scene.
            ("SubjectPageMain", new[] { "SubjectPageMain: SessionManager, SubjectPageController" }),
            // The learning path: the name the homepage tile and my room's door send.
            ("LearningPath", new[] { "LearningPath: LearningPathPageContext" }),
            // Art and puzzles (issue 11)
            // GameController.instance finds its object by name (GameController.CONTAINER_NAME).
            ("JigsawMain", new[] { "GameControl: JigsawGameControl", "ActivityCamera: ActivityCameraController" }),
            ("CutoutMain", new[] { "GameControl: CutoutGameControl", "ActivityCamera: ActivityCameraController" }),
            ("PaintByMain", new[] { "PaintBy: PaintByActivityController, ActivityCameraController" }),
            // LoginPopupSystem's holiday popup opens it.
            ("HolidayCard", new[] { "HolidayCard: HolidayCardLoader" }),
            // Pet park, offline, classroom (issue 12)
            ("MyPetPark", new[] { "PetPark: PetParkContext" }),
            // The offline screen (the Just For Me button's offline link), its video player and the activity log it writes.
            ("OfflineContentInit", new[] { "OfflineContent: DisplayOfflineData", "VideoController: VideoController",
                "OfflineAnalytics: ActivityAnalyticsTranslator, ActivityAnalyticsReporter" }),
            // No code names the classroom's scene: named after the context of its audio and texts.
            ("ClassroomMain", new[] { "ClassroomControl: RectTransform, ClassroomControl" }),
            // Books, library, movies, video (issue 13)
            ("TheaterVideo", new[] { "TheaterVideo: TheaterVideoLoader" }),
            ("readtome", new[] { "ReadToMe: ReadToMeLoader" }),
            // No code names the theater's scene (the scene map reaches it); named after its loader.
            ("MovieTheater", new[] { "MovieTheater: MovieTheaterPageLoader" }),
            // The library: a book opened from it comes back with continueTo = "LibraryExperience" (BookItemViewController).
            ("LibraryExperience", new[] { "MyLibrary: RectTransform, MyLibraryContext" }),
            // The book player puts its book under the scene's "Canvas" (GameObject.Find).
            ("BookPlayerMain", new[] { "Canvas: RectTransform, Canvas", "BookPlayerMain: BookPlayerMainController" }),
        };

        /// <summary>The login page prefabs (art): blank UI holding the children LoginPage finds by name.</summary>
        public static readonly string[] LoginPrefabs = { "Pages/LoginUI_Phone", "Pages/LoginUI_Tablet" };

        /// <summary>The server stand-in the program talks to, once started.</summary>
        public static ServerStandIn Server { get; private set; }

        static readonly FieldInfo PageList = typeof(GroupedPagesLoader).GetField("m_jsonPrefabData", BindingFlags.Instance | BindingFlags.NonPublic);

        /// <summary>A parent scene: its root with these components, and the password re-prompt every parent scene holds.</summary>
        static (string, string[]) Parent(string scene, string components) =>
            (scene, new[] { scene + ": " + components, "ParentDashboardPasswordContainer: ParentDashboardPasswordLoader, ParentDashboardPasswordTimer" });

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
                        // The object holding the windows manager or a grouped pages loader is built inactive and woken once its scene
                        // data is set (it is there before Awake): the Prefabs entries under "WindowsManager/" are the manager's
                        // m_windowsPrefabInBuild; Resources GroupedPages/<Loader> is the loader's page list.
                        bool windows = names.Any(n => Find(n) is Type t && (typeof(WindowsManager).IsAssignableFrom(t) || typeof(GroupedPagesLoader).IsAssignableFrom(t)));
                        go.SetActive(!windows);
                        foreach (string name in names)
                        {
                            Type type = Find(name);
                            if (type == null)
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
        /// (engine components, else the app's own by class name).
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
                "ErrorText:TextMeshProUGUI", "Footer/Blocker", "Footer/AdjustTimeLimitButton:Image,Button", "Footer/DisableTimeLimitButton:Image,Button",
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
            // The age gate (landscape and portrait): its camera, the swipe's hit box with the fill's mask, the fill and the handle.
            ("WindowsManager/Popup_AgeGate", "Popup_AgeGate", new[] { "Camera:Camera", "Content/UIPanel/SwipeBackgroundHitBox:Image",
                "Content/UIPanel/SwipeBackgroundHitBox/SwipeFillMask:Image", "Content/UIPanel/SwipeBackgroundHitBox/SwipeFillMask/SwipeFill:Image",
                "Content/UIPanel/SwipeBackgroundHitBox/SwipeHandle:Image", "Content/UIPanel/CloseButton:Image,Button" }),
            ("WindowsManager/Popup_AgeGate_Portrait", "Popup_AgeGate_Portrait", new[] { "Camera:Camera", "Content/UIPanel/SwipeBackgroundHitBox:Image",
                "Content/UIPanel/SwipeBackgroundHitBox/SwipeFillMask:Image", "Content/UIPanel/SwipeBackgroundHitBox/SwipeFillMask/SwipeFill:Image",
                "Content/UIPanel/SwipeBackgroundHitBox/SwipeHandle:Image", "Content/UIPanel/CloseButton:Image,Button" }),
            // New session (a library's master account) and a teacher's end of session: confirm, cancel, close; the teacher's message.
            ("WindowsManager/Popup_StartNewSessionConfirmation", "Popup_StartNewSessionConfirmation", new[] { "ConfirmButton", "CancelButton", "CloseButton" }
                .Select(b => "Content/UIPanel/" + b + ":Image,Button").ToArray()),
            ("WindowsManager/Popup_EndSessionConfirmation", "Popup_EndSessionConfirmation", new[] { "Message:TextMeshProUGUI", "ConfirmButton:Image,Button",
                "CancelButton:Image,Button", "CloseButton:Image,Button" }.Select(c => "Content/UIPanel/" + c).ToArray()),
            // Shell and landing pages (issue 7)
            // Landing pages: each button under its handler group ("Buttons/<group>/<button>"), as the pages' content data names them.
            (VariantPath("Pages/SiteMapLandingUI"), "SiteMapLandingUI", new[] { "Buttons/ButtonWithParameters/Zoo:Image", "Buttons/ButtonWithParameters/Farm:Image",
                "Buttons/GlowButtonWithParameters/ShoppingPlaza:Image,Button", "Buttons/GoToScene/ToddlerTime:Image" }),
            (VariantPath("Pages/ZooUI"), "ZooUI", new[] { "Buttons/AnimationButtonWithParameters/ZooKeeper/ZooKeeper/ZooKeeper:Image",
                "Buttons/ButtonWithParameters/Lion:Image" }),
            (VariantPath("Pages/FarmUI"), "FarmUI", new[] { "Buttons/AnimationButtonWithParameters/Farmer/Farmer:Image", "Buttons/ButtonWithParameters/Cow:Image" }),
            // The plaza's art is chosen by season (AssetEventSelector), so it is registered under each season's variant.
            (VariantPath("Pages/ShoppingPlazaLandingUI"), "ShoppingPlazaLandingUI", new[] { "BoysClothing", "GirlsClothing", "Furniture", "PetsShop", "ToyStore" }
                .Select(b => "Content/ShoppingPlaza/FromPSD/background/Buttons/GlowButtonWithParameters/" + b + ":Image,Button").ToArray()),
            (VariantPath("Pages/ShoppingPlazaLandingUI").Replace("NoEvent", "Winter"), "ShoppingPlazaLandingUI", new[] { "BoysClothing", "GirlsClothing", "Furniture", "PetsShop", "ToyStore" }
                .Select(b => "Content/ShoppingPlaza/FromPSD/background/Buttons/GlowButtonWithParameters/" + b + ":Image,Button").ToArray()),
            (VariantPath("Pages/ShoppingPlazaLandingUI").Replace("NoEvent", "Spring"), "ShoppingPlazaLandingUI", new[] { "BoysClothing", "GirlsClothing", "Furniture", "PetsShop", "ToyStore" }
                .Select(b => "Content/ShoppingPlaza/FromPSD/background/Buttons/GlowButtonWithParameters/" + b + ":Image,Button").ToArray()),
            (VariantPath("Pages/ShoppingPlazaLandingUI").Replace("NoEvent", "Autumn"), "ShoppingPlazaLandingUI", new[] { "BoysClothing", "GirlsClothing", "Furniture", "PetsShop", "ToyStore" }
                .Select(b => "Content/ShoppingPlaza/FromPSD/background/Buttons/GlowButtonWithParameters/" + b + ":Image,Button").ToArray()),
            (VariantPath("Pages/FurnitureShopLandingUI"), "FurnitureShopLandingUI", new[] { "Buttons/GlowButtonWithParameters/Bedroom:Image,Button" }),
            (VariantPath("Pages/PetsShopUI"), "PetsShopUI", new[] { "Buttons/GlowButtonWithParameters/Hamsters:Image,Button", "Buttons/GlowButtonWithParameters/Fish:Image,Button",
                "Buttons/GlowButtonWithParameters/Pets:Image,Button" }),
            (VariantPath("Pages/ToyStoreUI"), "ToyStoreUI", new[] { "Buttons/GlowButtonWithParameters/Toys:Image,Button" }),
            // The zoo map: its animals' buttons (loaded content, with their handler and parameters in the data) go under Map.
            (VariantPath("Pages/ZooMapUI"), "ZooMapUI", new[] { "Map" }),
            // Teacher landing: the containers the roster's avatar buttons go into.
            (VariantPath("Pages/TeacherLandingUI"), "TeacherLandingUI", new[] { "Content/UIPanel/Body/StudentContainer/BottomPanel/ScrollView_Student/Viewport/Content",
                "Content/UIPanel/Body/TeacherContainer/BottomPanel/ScrollView_Teacher/Viewport/Content" }),
            // Classroom-linked homepage: its buttons, and the two upsell popups with their confirm and close buttons.
            (VariantPath("Pages/ClassroomLinkedAccountUI"), "ClassroomLinkedAccountUI", new[] { "Content/UIPanel/BottomRow/ButtonHandler/ButtonLearningPath:Image",
                "Content/UIPanel/BottomRow/ButtonHandler/ButtonClassroom:Image", "Content/UIPanel/TopRow/ButtonHandler/ButtonMyLessons:Image" }),
            (VariantPath("Pages/ClassroomLinkedAccountUI/ClassroomLinkedAccount_LearningPathPopup"), "ClassroomLinkedAccount_LearningPathPopup",
                new[] { "Content/UIPanel/ButtonHandler/ConfirmButton:Image", "Content/UIPanel/ButtonHandler/CloseButton:Image" }),
            (VariantPath("Pages/ClassroomLinkedAccountUI/ClassroomLinkedAccount_ClassroomPopup"), "ClassroomLinkedAccount_ClassroomPopup",
                new[] { "Content/UIPanel/ButtonHandler/ConfirmButton:Image", "Content/UIPanel/ButtonHandler/CloseButton:Image" }),
            // The animal page: the movie player with its thumbnail, the popups' and facts player's places, the HUD's map and
            // facts buttons and the back button in their handler groups.
            (VariantPath("Pages/AnimalPageUI"), "AnimalPageUI", new[] { "Content/BG_Placeholder/MovieTexture:RawImage,MediaPlayerCtrl",
                "Content/BG_Placeholder/Thumbnail:Image", "Content/PopUpsPlaceholder", "Content/FactsPlayerPlaceholder",
                "Content/UIPanel/NavigationPanel/HUD/LeftPanel/ButtonHandler/ZooMap:Image", "Content/UIPanel/BackButtonPlaceHolder/ButtonHandler/BackButton:Image",
                "Content/UIPanel/NavigationPanel/HUD/RightPanel/ButtonHandler/FactsButton/Glow:Image" }),
            // A roster's avatar button (teacher landing).
            (VariantPath("Pages/TeacherLandingUI/TeacherLandingAvatarButton"), "TeacherLandingAvatarButton:Image,TeacherLandingAvatarButton", new string[0]),
            // Toddler time: the crank and the animated toys (each an AnimationTrigger button holding its animation), the ladybug slider.
            (VariantPath("Pages/ToddlerTimeCompoundUI"), "ToddlerTimeCompoundUI", new[] { "Buttons/AnimationTrigger/Crank:Image", "LadybugSlider:Slider" }
                .Concat(new[] { "Monkey", "Train", "Balloon" }.Select(t => "Buttons/AnimationTrigger/" + t + "/Animation:Animator")).ToArray()),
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
            ("!PrefabsForBuildOnly/MyRoom/MyRoomSubcategory", "MyRoomSubcategory:CanvasGroup,ItemSubcategory", new[] { "Title:Image,Button", "Title/Text:TextMeshProUGUI",
                "Title/holder/Chevron", "MyRoomEmptyDrawer/ShelfImage:Image" }),
            ("!PrefabsForBuildOnly/MyRoom/MyRoomDrawerItem", "MyRoomDrawerItem:CanvasGroup,DrawerItem", new[] { "IconShadow", "Shadow/ItemImage:Image", "ShelfImage/Text:TextMeshProUGUI" }),
            // Buying a room (Resources): the modal's ticket sums; its buttons and overlay are its own references.
            ("!PrefabsForBuildOnly/Modal/SpendTicketsModal", "SpendTicketsModal:SpendTicketsModal", new[] { "MyTicketsGroup/MyTicketsDisplay:TextMeshProUGUI",
                "ItemGroup/ItemImage/TicketFrame/TicketPrice:TextMeshProUGUI", "ConfirmMath/MyTicketsCount:TextMeshProUGUI", "ConfirmMath/ItemForPurchase:TextMeshProUGUI",
                "ConfirmMath/ItemForPurchaseCount:TextMeshProUGUI", "ConfirmMath/TicketsLeftCount:TextMeshProUGUI" }.Select(c => "confirmPanel/panel/Content/" + c).ToArray()),
            ("!PrefabsForBuildOnly/MyRoom/MyRoomEmptyDrawer", "MyRoomEmptyDrawer:CanvasGroup,DrawerItemEmpty", new[] { "ShelfImage:Image", "Text:TextMeshProUGUI" }),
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
                "MainPageUI/RightSideRailUI/Links/ButtonWithParameters/BoysClothing:Image", "MainPageUI/RightSideRailUI/Links/ButtonWithParameters/FurnitureShopLanding:Image",
                "MainPageUI/RightSideRailUI/Links/ButtonWithParameters/AquariumShop:Image" }.Select(c => "Content/MainContainer/" + c).ToArray()),
            // My stats: each count's text is "<Stat>Amount".
            (VariantPath("Pages/MyStatsUI"), "MyStatsUI", new[] { "BooksRead", "ArtCompletions", "PuzzlesCompleted", "SongsPlayed", "TotalActivities", "GamesPlayed",
                "WhiteStars", "TicketsEarnedToday", "GoldStars" }.Select(c => "Content/Stats/" + c + "/" + c + "Amount:TextMeshProUGUI").ToArray()),
            // Stores (issue 8)
            // The clothing landing pages: the toggle to the other store, the store entry and the platform the avatar stands on.
            (VariantPath("Pages/BoysClothingUI"), "BoysClothingUI", new[] { "Content/ClothingStore/FromPSD/Buttons/ToggleButton:Image,Button",
                "Content/ClothingStore/FromPSD/Buttons/GlowButtonWithParameters/toggleglow:Image", "Content/ClothingStore/FromPSD/Buttons/GlowButtonWithParameters/Shop:Image,Button",
                "Content/ClothingStore/Avatar_Platform:Image" }),
            (VariantPath("Pages/GirlsClothingUI"), "GirlsClothingUI", new[] { "Content/ClothingStore/FromPSD/Buttons/ToggleButton:Image,Button",
                "Content/ClothingStore/FromPSD/Buttons/GlowButtonWithParameters/toggleglow:Image", "Content/ClothingStore/FromPSD/Buttons/GlowButtonWithParameters/Shop:Image,Button",
                "Content/ClothingStore/Avatar_Platform:Image" }),
            // Assessments and parent dashboard (issue 9)
            // The parent dashboard home (tablet): the tiles in their button groups, the badges, the language toggle's icons.
            (VariantPath("ParentsHome_tablet"), "ParentsHome_tablet", new[] { "BackButton", "LanguageToggle/Container/Button/ImageBG_EN:Image",
                "LanguageToggle/Container/Button/ImageBG_ES:Image", "LanguageToggle/Container/Button/ImageBG_CN:Image", "LanguageToggle/Container/Button/ImageBG_TW:Image",
                "LanguageToggle/Container/Button/ImageBG_JP:Image" }.Select(b => "Content/UIPanel/ButtonWithParameters/" + b)
                .Concat(new[] { "ProgressTracker", "Assessments", "Curriculum", "Settings", "Feedback", "MyAccount/NotificationIcon/Image/number:TextMeshProUGUI",
                "Assessments/NotificationIcon/Image/number:TextMeshProUGUI" }.Select(b => "Content/UIPanel/CenterPanel/GridPanelScrollView/Viewport/ButtonWithParameters/" + b))
                .Concat(new[] { "Content/UIPanel/CenterPanel/GridPanelScrollView:ScrollRect", "Content/UIPanel/Footer/Footer_VerticalLayoutPanel/ButtonWithParameters/Facebook" }).ToArray()),
            // The parent password re-prompt (tablet): shown through its canvas and content camera.
            (VariantPath("Password_tablet"), "Password_tablet:Canvas,CanvasScaler,GraphicRaycaster", new[] { "ContentCamera:Camera", "BackButton:Image,Button",
                "ContinueButton:Image,Button", "ForgotPasswordButton:Image,Button", "PasswordInputField:InputField", "ErrorMessage:TextMeshProUGUI", "Outline:Image" }),
            // The teacher choice (kindergarten levels, tablet): the five teacher cards with their animators, and the back button.
            (VariantPath("SettingsSelectTeacher_Kindergarten_Tablet"), "SettingsSelectTeacher_Kindergarten_Tablet", new[] { "Teacher1", "Teacher2", "Teacher3",
                "Teacher4", "Random" }.Select(t => "Content/UIPanel/CenterPanel/GridPanelScrollView/Viewport/ButtonWithParameters/TeacherSelect_" + t + ":Animator")
                .Concat(new[] { "Content/UIPanel/ButtonWithParameters/BackButton" }).ToArray()),
            // The learning path levels (tablet): five level buttons, each with its current-level mark, the subheader and the back button.
            (VariantPath("SettingsLearningPathLevelLanding_Tablet"), "SettingsLearningPathLevelLanding_Tablet", Enumerable.Range(1, 5)
                .SelectMany(n => new[] { "Level" + n + ":Image,Button", "Level" + n + "/Text/CurrentLevel" })
                .Select(b => "Content/UIPanel/CenterPanel/GridPanelScrollView/Viewport/ButtonWithParameters/" + b)
                .Concat(new[] { "Content/UIPanel/SubHeader/Levels:TextMeshProUGUI", "Content/UIPanel/ButtonWithParameters/BackButton" }).ToArray()),
            // Customer support (tablet): contact us and the FAQs in the content's button group, the back button.
            (VariantPath("CustomerSupport_Tablet"), "CustomerSupport_Tablet:CanvasGroup", new[] { "Content/UIPanel/ButtonWithParameters/BackButton",
                "Content/UIPanel/CenterPanel/GridPanelScrollView/Viewport/Content/ButtonWithParameters/ContactUsButton:Image,Button",
                "Content/UIPanel/CenterPanel/GridPanelScrollView/Viewport/Content/ButtonWithParameters/FAQ:Image,Button" }),
            // The assessment pages' header (My Activity): the breadcrumbs' row with the back button, and the home button.
            ("Header/AssessmentHeader", "AssessmentHeader", new[] { "BottomBar/Left/BackButton:Image,Button", "TopBar/HomeButton:Image,Button" }),
            // My Activity's skill page: its container and its content list.
            ("MyActivitySkillIndex", "MyActivitySkillIndex", new string[0]),
            ("MyActivitySkillIndexContent", "MyActivitySkillIndexContent", new[] { "Content" }),
            // My account (tablet): membership, billing with its badge, the cancellation policy and customer support in their button group.
            (VariantPath("MyAccount_Tablet"), "MyAccount_Tablet:CanvasGroup", new[] { "Membership", "Billing", "Billing/NotificationIcon/Image/number:TextMeshProUGUI",
                "CancellationPolicy", "CustomerSupport" }.Select(b => "Content/UIPanel/CenterPanel/GridPanelScrollView/Viewport/GroupedPageButton/" + b)
                .Concat(new[] { "Content/UIPanel/ButtonWithParameters/BackButton" }).ToArray()),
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
                "NavigationBar/Centered/Profile/ChildSelector:AssessmentChildSelector", "Header/BottomBar/Right/ParentNotificationsHeaderBadge:Image,Button",
                "Header/BottomBar/Right/TakeTourButton:Image,Button", "Header/BottomBar/Left/BackButton:Image,Button", "Header/TopBar/HomeButton:Image,Button" }
                .Select(c => "_assessmentCenterGameObject/" + c).ToArray()),
            // The center's list rows, its confirm popup and its warning popup: each its component (the engine fills their serialized children).
            ("AssessmentCenter/AssessmentsList/ALEGradeLevel", "ALEGradeLevel:AssessmentListElementGradeLevel", new string[0]),
            ("AssessmentCenter/AssessmentsList/ALESkillGroup", "ALESkillGroup:AssessmentListElementSkillGroup", new string[0]),
            ("AssessmentCenter/AssessmentsList/ALEUnStarted", "ALEUnStarted:AssessmentListElementUnStarted", new string[0]),
            ("AssessmentCenter/AssessmentsList/ALEUnStartedFull", "ALEUnStartedFull:AssessmentListElementUnStarted", new string[0]),
            ("AssessmentCenter/AssessmentsList/ALEInProgress", "ALEInProgress:AssessmentListElementInProgress", new string[0]),
            ("AssessmentCenter/AssessmentsList/ALECompleted", "ALECompleted:AssessmentListElementCompleted", new string[0]),
            ("ConfirmPopup", "ConfirmPopup:ConfirmPopup", new string[0]),
            ("AssessmentCenterWarningModal", "AssessmentCenterWarningModal:AssessmentCenterWarningModal", new string[0]),
            // The settings' audio and permissions pages (tablet): their toggles in their button groups.
            (VariantPath("SettingsAudio_Tablet"), "SettingsAudio_Tablet:CanvasGroup", new[] { "BackgroundMusic/ButtonWithParameters/BackgroundMusicButton:ToggleButtonAnimatorController",
                "TicketMachineSoundEffects/ButtonWithParameters/TicketMachineSoundEffectsButton:ToggleButtonAnimatorController" }.Select(c => "Viewport/Content/" + c).ToArray()),
            (VariantPath("SettingsPermissions_Tablet"), "SettingsPermissions_Tablet:CanvasGroup", new[] { "LanguageToggle/GroupedPageButton/LanguageToggleButton:ToggleButtonAnimatorController",
                "SpendingTickets/GroupedPageButton/SpendingTicketsButton:ToggleButtonAnimatorController", "TimeLimit/GroupedPageButton/TimeLimitButton" }
                .Select(c => "Viewport/Content/" + c).ToArray()),
            // The assessment center's breadcrumbs: a button with its title.
            ("Header/Crumb", "Crumb:Image,Button", new[] { "Text:TextMeshProUGUI" }),
            ("Header/CrumbDivider", "CrumbDivider", new string[0]),
            // Student homepage, learning path, lessons (issue 10)
            // The homepage's layout for the market (Resources): the page, which StudentHomepage.Create takes from it.
            ("Views/Layouts/StudentHomepageLayoutUI", "StudentHomepageLayoutUI:StudentHomepage", new string[0]),
            ("Views/Layouts/StudentHomepageLayoutUIInternational", "StudentHomepageLayoutUIInternational:StudentHomepage", new string[0]),
            // A subject page's (and an activity group's) activity button (Resources).
            ("SubjectPageActivityButton", "SubjectPageActivityButton:ActivityButton", new string[0]),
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
            (VariantPath("Pages/JustForMe/AppButton"), "AppButton:Button", new[] { "Container/Button/Icon:Image", "Container/Button/Label:TextMeshProUGUI" }),
            // A carousel tile's page background (Resources): the frame and the picture inside it.
            ("Views/Button/Components/BackgroundUsBlank", "BackgroundUsBlank:Image", new[] { "Picture:Image" }),
            // Art and puzzles (issue 11)
            // The art toolbox (Resources), for each device: its panels are the placeholders of its fields, the colour
            // pickers' hue sliders need an EventTrigger above them, and it holds the active tool view.
            ("ArtToolBoxPhone", "ArtToolBoxPhone:EventSystems.EventTrigger,ArtToolBox", new[] { "ActiveTool:ActiveToolView" }),
            ("ArtToolBoxTablet", "ArtToolBoxTablet:EventSystems.EventTrigger,ArtToolBox", new[] { "ActiveTool:ActiveToolView" }),
            // The puzzles' background behind the board, for each device.
            ("Tablet/PuzzleBackground", "PuzzleBackground:Image", new string[0]),
            ("Phone/PuzzleBackground", "PuzzleBackground:Image", new string[0]),
            // Pet park, offline, classroom (issue 12)
            // The pet park's card and modals (Resources), with the children their views find by path.
            ("!PrefabsForBuildOnly/PetSelectionCard", "PetSelectionCard", new[] { "ABCSpinner", "Data/Name:TextMeshProUGUI", "Data/Pet:Image",
                "Data/Mood/good", "Data/Mood/meh", "Data/Mood/bad", "Data/Badges" }),
            ("FirstPetModal", "FirstPetModal", new[] { "BG_Overlay:Image,Button", "Modal/panel/Accept:Image", "Modal/panel/Cancel:Image", "Modal/panel/CloseTab:Image,Button",
                "Modal/panel/Content/ItemGroup/Pet0:Toggle",
                "Modal/panel/Content/ItemGroup/Pet0/Image:Image", "Modal/panel/Content/ItemGroup/Pet1:Toggle", "Modal/panel/Content/ItemGroup/Pet1/Image:Image", "Modal/panel/Content/NameInputField:TMP_InputField" }),
            ("BadgeModal", "BadgeModal", new[] { "BG_Overlay:Image,Button", "Modal/panel/PetName/PetName:TextMeshProUGUI", "Modal/panel/PetName/BadgeLevel:TextMeshProUGUI",
                "Modal/panel/PetName/Badges", "Modal/panel/ActivitiesCompleted:TextMeshProUGUI", "Modal/panel/ActivitiesNeeded:TextMeshProUGUI",
                "Modal/panel/Badges/BadgeList", "Modal/panel/Accept:Image", "Modal/panel/Cancel:Image", "Modal/panel/CloseTab:Image,Button" }),
            ("PopupBadge", "PopupBadge", new[] { "Content/BG_Overlay:Image,Button", "Content/UIPanel/PopupContent/Badges", "Content/UIPanel/Footer/GotoButton:Image",
                "Content/UIPanel/Footer/CTAButtonLeft:Image", "Content/UIPanel/CloseButton:Image,Button" }),
            // Books, library, movies, video (issue 13)
            // The video page: the player, its scrubber, time labels, the lyrics line in its animator, the buttons in their group.
            (VariantPath("Pages/VideoPlayerUI"), "VideoPlayerUI", new[] { "MediaPlayer:MediaPlayerCtrl", "Scrubber:Slider", "StartTimeText:TextMeshProUGUI",
                "EndTimeText:TextMeshProUGUI", "Lyrics:Animator", "Lyrics/LyricsText:TextMeshProUGUI", "Buttons/ButtonWithParameters/LyricsButton:Image,Toggle" }
                .Concat(new[] { "PlayButton", "PauseButton", "GlossaryButton", "SliderHandle", "BackButton" }.Select(b => "Buttons/ButtonWithParameters/" + b + ":Image")).ToArray()),
            // The theater: category toggles (named after the pages), the thumbnail template and play-all, the scroll handle.
            (VariantPath("Pages/MovieTheaterUI"), "MovieTheaterUI", new[] { "Theater A-Z Songs", "Theater Classic Songs", "Theater Original Songs", "Theater More Videos" }
                .Select(c => "Header/ButtonWithParameters/" + c + ":Image,Toggle").Concat(new[] { "Mask/Content/ButtonWithParameters/PlayButton:Image",
                "Mask/Content/ButtonWithParameters/PlayButton/Icon:Image", "Mask/Content/ButtonWithParameters/VideoThumbnail:Image",
                "Mask/Content/ButtonWithParameters/VideoThumbnail/Icon:Image", "Mask/Content/ButtonWithParameters/VideoThumbnail/Title:TextMeshProUGUI",
                "Scrollbar/Sliding Area/Handle:Image" }).Select(c => "Content/MovieTheater/ScreenTarget/NavigationUI/TheaterScroll/" + c).ToArray()),
        };

        /// <summary>My room's page (4:3 and 16:9 alike).</summary>
        static string[] MyRoomUI => new[] { "Drawer/Handle:Image,Button", "Drawer/Location:Image,Button", "Drawer/Name:TextMeshProUGUI",
                "Drawer/Inventory:Image", "Drawer/Inventory/Scrollbar:Image,Scrollbar", "Drawer/Inventory/RemoveItem", "Drawer/RightPanel/GoShopping:Image,Button" }
            .Concat(new[] { "NewItems", "Toys", "Furniture", "WallsAndMore" }.SelectMany(c => new[] { "Drawer/RightPanel/" + c + ":Image,CategoryToggleButton",
                "Drawer/RightPanel/" + c + "/Selected", "Drawer/RightPanel/" + c + "/NotSelected" }))
            .Concat(new[] { "Item_Manager", "Current_Location", "Location_Selector:Animator", "Location_Selector/VerticalBars/Go UP:Image,Button",
                "Location_Selector/VerticalBars/Go Down:Image,Button", "Location_Selector/Swipe_Stop:Image,Button" })
            .Concat(new[] { "-2", "-1", "0", "1", "2" }.SelectMany(n => new[] { "Location_" + n + ":Image,Button" }.Concat(new[] { "Background",
                "Floors", "Location", "Wallpaper" }.Select(l => "Location_" + n + "/Location/Layers/" + l + ":Image")).Concat(new[] {
                "Location_" + n + "/Location/Layers/Foreground:CanvasGroup", "Location_" + n + "/Location/Layers/Windows and Doors:CanvasGroup",
                "Location_" + n + "/Location/Layers/BuyNow:Image,Button,CanvasGroup", "Location_" + n + "/Location/Layers/BuyNow/Ticket/Price:TextMeshProUGUI",
                "Location_" + n + "_border/Location_Name:CanvasGroup", "Location_" + n + "_border/Location_Name/Text:TextMeshProUGUI" })
                .Select(c => "Location_Selector/Locations/" + c)))
            .Select(c => "Content/UIPanel/" + c).ToArray();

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
                        ?? typeof(TextMeshProUGUI).Assembly.GetType("TMPro." + name) ?? Find(name));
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
