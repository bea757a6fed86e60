// The scene list: each scene the code loads by name, with the root objects and components the engine would create for it
// from the scene file. Components are named by class, so a scene holds whatever of them is in the build.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json.Linq;
using Server;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Host
{
    public static class Scenes
    {
        public const string First = "ApplicationEntryPoint";

        static readonly Assembly App = Assembly.Load("CYDAVIK");

        /// <summary>Scene name → root objects, each "ObjectName: Component, Component…".</summary>
        public static readonly (string scene, string[] roots)[] List =
        {
            (First, new[]
            {
                "RequiredComponents: RequiredComponents, CYDAVIKCoreContext, ActionStack, ELASceneLoader, SceneMapper, ELASceneChecker, " +
                "ELAWindowsManager, UserDataManager, OrientationManager, LoadingIndicatorHandler, ELAUnityWebviewController, " +
                "UnityWebviewSessionHandler, ELADeepLinkReceiver, ELAMWSDataCache, ELAWebServicesWrapper, MarketingServicesWrapper, " +
                "WebServicesController, ELAAppSessionManager, MobilePluginControl, ComponentUpdater, KillSwitch, BundleStorage, " +
                "ConnectivityManager, RotationHandler, AnalyticsReceiver, ELAAnalyticsTranslator, AnalyticsReporter, MemoryManager, " +
                "PopupManager, PopupUIContainer, UserTimeLimitController, HardwareNavigationHandler, ShellLoader, TimeLimitWarningLoader, " +
                "LoginPopupSystem",
            }),
            ("InitBeforeLoginSplashPage", new[] { "SplashPage: SplashPageController" }),
            ("LoginPage", new[] { "LoginPage: LoginPageLoader" }),
            ("InitAfterLogin", new[] { "InitAfterLogin: InitAfterLoginController" }),
            ("EmptySceneForLoading", new string[0]),
            ("StudentHomepageMain", new[] { "StudentHomepage: StudentHomeLandingPageLoader" }),
        };

        /// <summary>The server stand-in the program talks to, once started.</summary>
        public static ServerStandIn Server { get; private set; }

        /// <summary>Registers every scene with the engine stand-in.</summary>
        public static void Register()
        {
            foreach (var (scene, roots) in List)
                SceneManager.RegisterScene(scene, () =>
                {
                    foreach (string root in roots)
                    {
                        string[] parts = root.Split(':');
                        var go = new GameObject(parts[0].Trim());
                        foreach (string name in parts[1].Split(',').Select(n => n.Trim()))
                        {
                            Type type = App.GetTypes().FirstOrDefault(t => t.Name == name && typeof(Component).IsAssignableFrom(t));
                            if (type == null)
                                Debug.LogWarning("[host] " + scene + ": " + name + " is not in the build");
                            else if (go.GetComponent(type) == null)
                                go.AddComponent(type);
                        }
                    }
                });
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
            var config = JObject.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "008_CYDAVIK", "Resources", "AppDataConfig.json")));
            config["uri"] = Server.Url;
            config["mobileConfigPath"] = Server.Url + new Uri((string)config["mobileConfigPath"]).PathAndQuery;
            Directory.CreateDirectory(settings);
            File.WriteAllText(Path.Combine(settings, "AppDataConfig.json"), config.ToString());
            Register();
            SceneManager.LoadScene(First);
            return Server;
        }
    }
}
