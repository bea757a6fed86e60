/*
 * Boots the app through Host.Scenes.Start and drives its start as a user would: the splash, the
 * enumeration, the non-member webview page, the login page and the student homepage, then logout,
 * kill-switch prompts, back navigation and a CN build's homepage tiles. Run advances EngineLoop
 * until a condition holds or the frame budget runs out, and fails with the active scene's name.
 * OnNonMemberPage tells when the webview shows the home page and no scene load is running.
 * GoToLoginPage and Login act through the page's app-call and the login form. Saved-session tests
 * seed PlayerPrefs before Boot, so the app finds the token on its first frames.
 */
using System;
using System.Linq;
using CYDAVIK.AppSession.V1;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Core.V1.Scenes;
using CYDAVIK.DalneTia.Killswitch;
using CYDAVIK.DalneTia.Popups;
using CYDAVIK.DalneTia.Webview;
using Server;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace CYDAVIK.Tests.Start
{
    /// <summary>The app's start as the host runs it: the first scene, the splash, the session, the pages.</summary>
    public class StartTests : IDisposable
    {
        /// <summary>
        /// Matched as a substring of the webview's current URL, so the host and query around it do
        /// not matter.
        /// </summary>
        const string NonMemberPage = "/home_page.php";

        public StartTests()
        {
            EngineLoop.Reset();
        }

        public void Dispose() => EngineLoop.Reset();

        static ServerStandIn Boot() => Host.Scenes.Start();

        static string Scene => SceneManager.GetActiveScene().name;

        /// <summary>
        /// All three must hold: the controller and its webview exist, the URL holds the page path
        /// (a null URL counts as empty), and no scene load is in progress. A test therefore does
        /// not act while the page is still being entered or left.
        /// </summary>
        static bool OnNonMemberPage() =>
            UnityWebviewController.instance != null && UnityWebviewController.instance.m_Webview != null
            && (UnityWebviewController.instance.m_Webview.currentUrl ?? "").Contains(NonMemberPage)
            && !SceneLoader.instance.IsLoadingProcessActive;

        /// <summary>
        /// The default budget is 1500 frames. A failure reads like "the login page (scene
        /// GenericEmptyWebview)", naming what was awaited and where the app stopped.
        /// </summary>
        static void Run(Func<bool> done, string what, int frames = 1500) =>
            Assert.True(EngineLoop.RunUntil(done, frames), what + " (scene " + Scene + ")");

        /// <summary>
        /// First throws if nothing of that name exists yet, so callers wait with Run before using
        /// it.
        /// </summary>
        static Transform Find(string name) =>
            UnityEngine.Object.FindObjectsOfType<Transform>().First(t => t.name == name);

        static void GoToLoginPage()
        {
            Run(OnNonMemberPage, "the non-member page");
            // The page's login link: the webview app-call goLogin.
            UnityWebviewController.instance.m_Webview.ReceiveMessage("unity://call/{\"action\":\"goLogin\"}");
            Run(() => Scene == "LoginPage" && UnityEngine.Object.FindObjectOfType<LoginPage>() != null, "the login page");
            EngineLoop.RunFrames(2);
        }

        /// <summary>
        /// Fills the form and taps without waiting; each test waits for its own outcome.
        /// </summary>
        static void Login(string user, string password)
        {
            Find("InputFieldEmail").GetComponent<InputField>().text = user;
            Find("InputFieldPassword").GetComponent<InputField>().text = password;
            App.Tap(Find("LoginButton").gameObject);
        }

        static void LoginToStudentHomepage()
        {
            GoToLoginPage();
            Login("kid@example.test", "secret");
            Run(() => Scene == "StudentHomepageMain" && !SceneLoader.instance.IsLoadingProcessActive, "the student homepage");
        }

        [Fact]
        public void BootEndsOnTheNonMemberPageWithoutASession()
        {
            ServerStandIn server = Boot();
            Run(OnNonMemberPage, "the non-member page");
            // mobile_config is fetched with GET and the enumerate init posted before the page
            // shows.
            Assert.Contains(server.Requests, r => r.Method == "GET" && r.Path == "mobile_config");
            Assert.Contains(server.Requests, r => r.Method == "POST" && r.Path == "ws/default/Resource/Enumerate/init");
            // Without a login no token is saved; GetString returns an empty string for an unset
            // key.
            Assert.Equal("", PlayerPrefs.GetString(AppSessionManager.TOKEN_PLAYER_PREFS));
        }

        [Fact]
        public void LoginGoesThroughInitAfterLoginToTheStudentHomepage()
        {
            ServerStandIn server = Boot();
            GoToLoginPage();
            Login("kid@example.test", "secret");
            Run(() => Scene == "StudentHomepageMain", "the student homepage");
            ServerStandIn.Request login = server.Requests.Single(r => r.Path == "api/member_login");
            // The login posts its arguments as a JSON array of email, then password.
            Assert.Equal("[\"kid@example.test\",\"secret\"]", login.Form["arguments"]);
            Assert.Equal("token-1001", PlayerPrefs.GetString(AppSessionManager.TOKEN_PLAYER_PREFS));
            // After login the token from the answer and a content hash are both saved.
            Assert.NotEqual("", PlayerPrefs.GetString(AppSessionManager.CONTENT_HASH_PLAYER_PREFS));
        }

        [Fact]
        public void AWrongPasswordShowsTheErrorAndStaysOnTheLoginPage()
        {
            ServerStandIn server = Boot();
            // A failing answer carrying this error code makes the page show the
            // incorrect-credentials text checked below.
            server.SetAnswer("api/member_login", "{ \"success\": false, \"payload\": { \"error\": { \"code\": 100000 } } }");
            GoToLoginPage();
            Login("kid@example.test", "wrong");
            TextMeshProUGUI error = Find("ErrorText").GetComponent<TextMeshProUGUI>();
            Run(() => error.text != "", "the error text");
            // Thirty more frames show that the text is not replaced by a later message.
            EngineLoop.RunFrames(30);
            Assert.Equal("The email address or password you have entered is incorrect.", error.text);
            Assert.Equal("LoginPage", Scene);
            Assert.Equal("", PlayerPrefs.GetString(AppSessionManager.TOKEN_PLAYER_PREFS));
        }

        [Fact]
        public void AFailedLoginAnswerWithoutAnErrorIsReportedAsAFailedLogin()
        {
            ServerStandIn server = Boot();
            server.SetAnswer("api/member_login", "{ \"success\": false }");
            GoToLoginPage();
            // logged gathers what App.Logged records from here on; it must stay empty even though
            // the failing answer has no payload.
            var logged = App.Logged();
            bool failed = false;
            Transmitter.instance.AddListener<LoginFailedResponseSC>(c => failed = true);
            Login("kid@example.test", "secret");
            Run(() => failed, "the failed login");
            Assert.Empty(logged);
            Assert.Equal("LoginPage", Scene);
        }

        [Fact]
        public void EmptyFieldsAreRefusedBeforeAnyRequest()
        {
            ServerStandIn server = Boot();
            GoToLoginPage();
            Login("", "");
            // Empty fields are refused on the page itself: the message shows and no member_login
            // request is ever sent.
            EngineLoop.RunFrames(10);
            Assert.Equal("Please enter an email address and password.", Find("ErrorText").GetComponent<TextMeshProUGUI>().text);
            Assert.DoesNotContain(server.Requests, r => r.Path == "api/member_login");
        }

        [Fact]
        public void ASavedSessionIsRestoredPastTheLoginPage()
        {
            // Token and content hash are saved before Boot, so the start finds a session and skips
            // the login page.
            PlayerPrefs.SetString(AppSessionManager.TOKEN_PLAYER_PREFS, "token-1001");
            PlayerPrefs.SetString(AppSessionManager.CONTENT_HASH_PLAYER_PREFS, "saved-hash");
            ServerStandIn server = Boot();
            Run(() => Scene == "StudentHomepageMain", "the student homepage");
            // The saved token is first checked with the arguments [["token-1001"]], then
            // revalidated together with the saved content hash; no fresh login is made.
            Assert.Equal("[[\"token-1001\"]]", server.Requests.First(r => r.Path == "api/member_get_valid_login").Form["arguments"]);
            ServerStandIn.Request revalidate = server.Requests.First(r => r.Path == "api/member_revalidate");
            Assert.Equal("token-1001", revalidate.Form["token"]);
            Assert.Equal("saved-hash", revalidate.Form["content_hash"]);
            Assert.DoesNotContain(server.Requests, r => r.Path == "api/member_login");
        }

        [Fact]
        public void AnInvalidSavedTokenIsDroppedAndTheAppRestsOnTheNonMemberPage()
        {
            PlayerPrefs.SetString(AppSessionManager.TOKEN_PLAYER_PREFS, "old-token");
            PlayerPrefs.SetString(AppSessionManager.CONTENT_HASH_PLAYER_PREFS, "old-hash");
            ServerStandIn server = Boot();
            // The answer is changed after Boot and still takes effect, because the validation
            // request goes out on a later frame.
            server.SetAnswer("api/member_get_valid_login", "{ \"success\": false, \"payload\": { \"error\": { \"code\": 100200 } } }");
            Run(OnNonMemberPage, "the non-member page");
            Assert.Equal("", PlayerPrefs.GetString(AppSessionManager.TOKEN_PLAYER_PREFS));
            // Once the token is dropped, the start never reaches revalidation.
            Assert.DoesNotContain(server.Requests, r => r.Path == "api/member_revalidate");
        }

        /// <summary>Taps the button of that name on the open window of type <typeparamref name="T"/>.</summary>
        static void Press<T>(string button) where T : Window
        {
            // Waits for the window and for popupIsLoading to clear before the button is looked up,
            // since First throws when the button is missing.
            Run(() => UnityEngine.Object.FindObjectOfType<T>() != null && !WindowsManager.instance.popupIsLoading, typeof(T).Name);
            App.Tap(UnityEngine.Object.FindObjectOfType<T>().GetComponentsInChildren<Button>().First(b => b.name == button).gameObject);
        }

        [Fact]
        public void LogoutClearsTheSessionAndReturnsToTheNonMemberPage()
        {
            // The nav bar's change-user button shows on a 16:9 screen; its popup's logout asks for a confirmation.
            Screen.SetResolution(1280, 720, true);
            ServerStandIn server = Boot();
            LoginToStudentHomepage();
            // The count before logout, because logout must cause exactly one more enumeration.
            int enumerates = server.Requests.Count(r => r.Path == "ws/default/Resource/Enumerate/init");
            App.Tap(Find("ChangeUserButton").gameObject);
            Press<ChangeUserPopup>("LogoutButton");
            Press<LogoutConfirmationWindow>("ConfirmButton");
            // Logout lands on the non-member page inside GenericEmptyWebview.
            Run(() => OnNonMemberPage() && Scene == "GenericEmptyWebview", "the non-member page");
            Assert.Equal("", PlayerPrefs.GetString(AppSessionManager.TOKEN_PLAYER_PREFS));
            Assert.Equal(enumerates + 1, server.Requests.Count(r => r.Path == "ws/default/Resource/Enumerate/init"));
        }

        [Fact]
        public void ARestrictiveKillSwitchStopsTheStartAtTheSplash()
        {
            ServerStandIn server = Boot();
            string enumerate = System.IO.File.ReadAllText(System.IO.Path.Combine(AppContext.BaseDirectory, "ServerData", "ws", "default", "Resource", "Enumerate", "init.json"));
            server.SetAnswer("ws/default/Resource/Enumerate/init", enumerate.Replace("\"restrict\": []",
                "\"restrict\": [ { \"identifier\": \"update\", \"title\": \"Update\", \"message\": \"Please update\" } ]"));
            // hasRestrictive turns true once the restrictive entry is read.
            Run(() => KillSwitch.hasRestrictive, "the restrictive kill switch");
            // Two hundred more frames show the start staying on the splash and never reaching the
            // page.
            EngineLoop.RunFrames(200);
            Assert.Equal("InitBeforeLoginSplashPage", Scene);
            Assert.False(OnNonMemberPage());
        }

        [Fact]
        public void BackReturnsToTheSceneTheNavigationCameFrom()
        {
            Boot();
            LoginToStudentHomepage();
            // The homepage's just-for-me tile (its link is the server's) leads there.
            Run(() => UnityEngine.Object.FindObjectsOfType<Transform>().Any(t => t.name == "JUST_FOR_MEButton"), "the homepage's tiles");
            // The tile's link comes from the server's homepage answer, so the target scene,
            // JustForMe, is whatever that fixture names.
            App.Tap(Find("JUST_FOR_MEButton").gameObject);
            Run(() => Scene == "JustForMe" && !SceneLoader.instance.IsLoadingProcessActive, "the next scene");
            // Back pops the navigation entry and returns to the homepage.
            App.Back();
            Run(() => Scene == "StudentHomepageMain" && !SceneLoader.instance.IsLoadingProcessActive, "the student homepage again");
            // The bottom entry is the floor: a further back only reports the stack empty.
            ActionStackIsEmptySC empty = null;
            Transmitter.instance.AddListener<ActionStackIsEmptySC>(c => empty = c);
            App.Back();
            EngineLoop.RunFrames(30);
            Assert.NotNull(empty);
            Assert.Equal("StudentHomepageMain", Scene);
        }

        [Fact]
        public void AnInformativeKillSwitchPromptsAndTheStartGoesOn()
        {
            ServerStandIn server = Boot();
            string enumerate = System.IO.File.ReadAllText(System.IO.Path.Combine(AppContext.BaseDirectory, "ServerData", "ws", "default", "Resource", "Enumerate", "init.json"));
            // repeat_freq 24 and display_max 3 let the prompt show once now and keep it from
            // repeating within 24 hours.
            server.SetAnswer("ws/default/Resource/Enumerate/init", enumerate.Replace("\"inform\": []",
                "\"inform\": [ { \"identifier\": \"new-version\", \"title\": \"New\", \"message\": \"A new version\", \"repeat_freq\": 24, \"display_max\": 3 } ]"));
            var prompts = new System.Collections.Generic.List<ShowMessageSC>();
            // Only informative-style messages are collected, so other popups do not count.
            Transmitter.instance.AddListener<ShowMessageSC>(c => { if (c.windowStyle == "Popup_KillSwitchInformative") prompts.Add(c); });
            Run(OnNonMemberPage, "the non-member page");
            // Shown after the move to the page, which closed every window: it stays there.
            Run(() => UnityEngine.Object.FindObjectOfType<KillSwitchWindow>() != null, "the prompt");
            // A hundred frames after the window appears, it must still be open.
            EngineLoop.RunFrames(100);
            KillSwitchWindow window = UnityEngine.Object.FindObjectOfType<KillSwitchWindow>();
            Assert.NotNull(window);
            Assert.Equal("A new version", Assert.Single(prompts).message);
            // Each button reads what it does (its callback goes by the button's name).
            foreach (string button in new[] { KillSwitch.INFORMATIVE_CANCEL_TEXT, KillSwitch.INFORMATIVE_STORE_TEXT })
                Assert.Equal(button, window.transform.Find("Content/UIPanel/" + button).GetComponentInChildren<TextMeshProUGUI>().text);
            // The prompt's show count is kept as JSON in PlayerPrefs under PROMPT_STORE_KEY; after
            // one showing it reads display_count 1.
            Assert.Contains("\"display_count\":1", PlayerPrefs.GetString(KillSwitch.PROMPT_STORE_KEY));
            // The next enumeration (the page's logout) finds the prompt shown within its 24 hours: no second prompt.
            int enumerates = server.Requests.Count(r => r.Path == "ws/default/Resource/Enumerate/init");
            // The page's logout app-call, sent the same way as goLogin.
            UnityWebviewController.instance.m_Webview.ReceiveMessage("unity://call/{\"action\":\"logout\"}");
            Run(() => server.Requests.Count(r => r.Path == "ws/default/Resource/Enumerate/init") == enumerates + 1 && OnNonMemberPage(), "the next enumeration");
            // Still a single prompt: the second enumeration did not show it again.
            Assert.Single(prompts);
        }

        [Fact]
        public void ASavedSessionsInformativePromptShowsOnTheHomepageNotOnTheUpdater()
        {
            // A saved session sends the start to the homepage, the scene where the prompt must end
            // up.
            PlayerPrefs.SetString(AppSessionManager.TOKEN_PLAYER_PREFS, "token-1001");
            PlayerPrefs.SetString(AppSessionManager.CONTENT_HASH_PLAYER_PREFS, "saved-hash");
            ServerStandIn server = Boot();
            string enumerate = System.IO.File.ReadAllText(System.IO.Path.Combine(AppContext.BaseDirectory, "ServerData", "ws", "default", "Resource", "Enumerate", "init.json"));
            server.SetAnswer("ws/default/Resource/Enumerate/init", enumerate.Replace("\"inform\": []",
                "\"inform\": [ { \"identifier\": \"new-version\", \"title\": \"New\", \"message\": \"A new version\", \"repeat_freq\": 24, \"display_max\": 3 } ]"));
            Run(() => Scene == "StudentHomepageMain" && !SceneLoader.instance.IsLoadingProcessActive, "the student homepage");
            // A hundred frames after the homepage loads, the informative prompt is open there.
            EngineLoop.RunFrames(100);
            Assert.NotNull(UnityEngine.Object.FindObjectOfType<KillSwitchWindow>());
        }

        [Fact]
        public void ACNBuildsThingsToDoTileLeadsToTheScenesItsPagesName()
        {
            Services.CNBuild.StartAsStudent();
            // The international tile: a page per entry of the homepage's answer, each with its background downloaded.
            Run(() => UnityEngine.Object.FindObjectsOfType<Transform>().Any(t => t.name == "THINGS_TO_DOButton"), "the homepage's tiles");
            Transform tile = Find("THINGS_TO_DOButton");
            // Two pictures with sprites means both pages' backgrounds have downloaded, so the
            // carousel is complete before anything is tapped.
            Run(() => tile.GetComponentsInChildren<Image>().Count(i => i.name == "Picture" && i.sprite != null) == 2, "the things-to-do pages");
            // Tapping the scroll rect opens the page it shows; the first page leads to
            // MovieTheater.
            App.Tap(tile.Find("m_scrollSnapRect").gameObject);
            App.RunTo("MovieTheater");
            App.Back();
            App.RunTo("StudentHomepageMain");
            // The second page: the carousel's next button, then the tile.
            Run(() => UnityEngine.Object.FindObjectsOfType<Transform>().Any(t => t.name == "THINGS_TO_DOButton"), "the homepage's tiles");
            // The tile is found again after the homepage reloads rather than reusing the earlier
            // Transform.
            tile = Find("THINGS_TO_DOButton");
            Run(() => tile.GetComponentsInChildren<Image>().Count(i => i.name == "Picture" && i.sprite != null) == 2, "the things-to-do pages");
            App.Tap(tile.Find("m_scrollSnapRect/nextButton").gameObject);
            // Sixty frames let the carousel settle on the second page before it is tapped.
            EngineLoop.RunFrames(60);
            App.Tap(tile.Find("m_scrollSnapRect").gameObject);
            App.RunTo("ToddlerTime");
        }

        [Fact]
        public void ACNBuildsMapTileOpensTheSiteMapOfItsMarketWithItsButtons()
        {
            ServerStandIn server = Services.CNBuild.StartAsStudent();
            Run(() => UnityEngine.Object.FindObjectsOfType<Transform>().Any(t => t.name == "MAPButton"), "the homepage's tiles");
            App.Tap(Find("MAPButton").gameObject);
            App.RunTo("SiteMap");
            // Outside the US the site map's art is its "_CN" prefab.
            Transform zoo = null;
            // Zoo is matched three parents below SiteMapLandingUI_CN(Clone), so it is the CN
            // prefab's Zoo that gets tapped.
            Run(() => (zoo = UnityEngine.Object.FindObjectsOfType<Transform>().FirstOrDefault(t => t.name == "Zoo" && t.parent.parent.parent.name == "SiteMapLandingUI_CN(Clone)")) != null, "the site map's zoo");
            // Its content data (the buttons' scenes and sounds) is in once the page asks for its sounds.
            Run(() => server.Requests.Any(r => r.Path == "api/unity_get_assets" && r.Form["arguments"].Contains("sitemap_page_audio")), "the site map's content");
            // Two more frames pass after the content request before the Zoo button is tapped.
            EngineLoop.RunFrames(2);
            App.Tap(zoo.gameObject);
            App.RunTo("Zoo");
        }
    }
}
