using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CYDAVIK.Analytics.V1;
using CYDAVIK.Core.ConnectivityManager;
using CYDAVIK.Core.Rotations.V1;
using CYDAVIK.Core.Rotations.V1.Modules;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Core.V1.DeviceUtils.SoundRecorder;
using CYDAVIK.Core.V1.Scenes;
using CYDAVIK.Core.V1.AppData;
using CYDAVIK.DalneTia.TimeLimitWarning;
using CYDAVIK.DalneTia.Activities.V1;
using CYDAVIK.DalneTia.Popups;
using CYDAVIK.DalneTia.UserData;
using CYDAVIK.Deeplink.V1;
using CYDAVIK.WebServices.V1;
using Newtonsoft.Json.Linq;
using CYDAVIK.DalneTia.Webview;
using Server;
using UnityEngine;
using Xunit;

namespace CYDAVIK.Tests.Services
{
    /// <summary>The services' jobs from the start: user data, the page's app-calls, rotations, analytics, memory, the sound recorder.</summary>
    public class ServiceJobsTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for every test, so this reset runs before each one.
        /// </summary>
        public ServiceJobsTests() { EngineLoop.Reset(); }

        /// <summary>
        /// Resetting again afterwards leaves nothing of this test for the next one, even when an
        /// assertion failed midway.
        /// </summary>
        public void Dispose() { EngineLoop.Reset(); }

        /// <summary>The page's app-call, as the webview hands it to the app.</summary>
        static void PageCalls(string json) => UnityWebviewController.instance.m_Webview.ReceiveMessage("unity://call/" + json);

        /// <summary>
        /// Reads the stored JSON answer for an api name. For example, Answer("member_revalidate")
        /// reads ServerData/api/member_revalidate.json beside the test binaries. Tests edit the
        /// text with Replace, so the replaced fragment must match the file exactly, or the edit
        /// does nothing and the answer stays as stored.
        /// </summary>
        static string Answer(string api) => File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "ServerData", "api", api + ".json"));

        [Fact]
        public void AfterLoginUserDataHoldsTheAccountAndEachChildsSettings()
        {
            // Boot rather than StartAsStudent, so the settings answer can be changed before the
            // login asks for it.
            ServerStandIn server = App.Boot();
            // Turning site_time_limit_active on in the settings is what makes HasTimeLimitEnabled
            // true below.
            server.SetAnswer("api/parent_get_user_settings", Answer("parent_get_user_settings").Replace("\"site_time_limit_active\": false", "\"site_time_limit_active\": true"));
            App.GoToLoginPage();
            App.Login("kid@example.test", "secret");
            App.RunTo("StudentHomepageMain");
            // The settings arrive after the homepage, so the test waits for them rather than
            // asserting at once. The null-conditional keeps the wait from throwing while no
            // settings are held yet.
            App.Run(() => UserDataManager.instance.MasterUserData.GetUserSettingsData?.userSettings != null, "the settings");
            Assert.Equal("1001", UserDataManager.instance.GetUserID());
            Assert.True(UserDataManager.instance.HasTimeLimitEnabled());
            // The settings are asked for the members of the family's answer.
            Assert.Equal("[[\"1001\",\"1002\"]]", server.Requests.Last(r => r.Path == "api/parent_get_user_settings").Form["arguments"]);
        }

        [Fact]
        public void ThePagesChangeUserSwitchesTheAccountAndAnnouncesIt()
        {
            // The server answers for the other child (the page's change, then the session's revalidation with that child's token).
            ServerStandIn server = App.StartAsStudent();
            // The flag comes from the UserDataUpdatedSC announcement, so the test can tell that
            // listeners were told of the switch, not only that the id changed.
            bool updated = false;
            Transmitter.instance.AddListener<UserDataUpdatedSC>(c => updated = true);
            PageCalls("{\"action\":\"changeUser\",\"newUserId\":\"1002\"}");
            // Waiting for the revalidation first means the token read next belongs to the switched
            // child, token-1002.
            App.Run(() => server.Requests.Any(r => r.Path == "api/member_revalidate"), "the session's revalidation");
            Assert.Equal("token-1002", server.Requests.Last(r => r.Path == "api/member_revalidate").Form["token"]);
            // The wait requires the loading to be over and the nav bar's AvatarNameText to read
            // Sibling, so the switch has reached the UI before the announcement and the id are
            // checked.
            App.Run(() => !SceneLoader.instance.IsLoadingProcessActive && UnityEngine.Object.FindObjectsOfType<UnityEngine.UI.Text>().Any(t => t.name == "AvatarNameText" && t.text == "Sibling"), "the sibling's name in the nav bar");
            Assert.True(updated);
            Assert.Equal("1002", UserDataManager.instance.GetUserID());
            // The user_change request carries the new child's id and an empty second argument.
            Assert.Equal("[\"1002\",\"\"]", server.Requests.Last(r => r.Path == "api/user_change").Form["arguments"]);
        }

        [Fact]
        public void ThePagesLogoutEndsTheSessionAndReturnsToTheNonMemberPage()
        {
            App.StartAsStudent();
            // Logout has no answer of its own to wait for, so the test waits for the non-member
            // page and then checks both the stored token and the current user.
            PageCalls("{\"action\":\"logout\"}");
            App.Run(App.OnNonMemberPage, "the non-member page");
            // The stored token is read with an empty default, so both a removed key and an emptied
            // one pass.
            Assert.Equal("", PlayerPrefs.GetString(CYDAVIK.AppSession.V1.AppSessionManager.TOKEN_PLAYER_PREFS, ""));
            Assert.Null(UserDataManager.instance.GetCurrentUser());
        }

        [Fact]
        public void AfterLoginRotationsAreFetchedAndRemapScenesAndTheBlacklist()
        {
            // Boot without logging in, so the login and revalidation answers can be changed before
            // they are asked for.
            ServerStandIn server = App.Boot();
            App.GoToLoginPage();
            // A lessons account: the rotation module on the persistent object gives a key and a local remapping.
            foreach (string api in new[] { "member_login", "member_revalidate" })
                server.SetAnswer("api/" + api, Answer(api).Replace("\"flags\": 0", "\"flags\": 0, \"is_gs_lessons\": true"));
            // The store_get answer holds one rotation key. Its scenes map AquariumShop to readtome
            // and its blacklist holds TheaterVideo; both are checked below.
            server.SetAnswer("api/store_get", "{ \"success\": true, \"payload\": { \"ROTATION_EMSMYLESSONSREMAPPING_0\": { \"scenes\": { \"AquariumShop\": \"readtome\" }, \"blacklist\": [\"TheaterVideo\"] } } }");
            bool updated = false;
            // The listener is added before the login so that an announcement made during it isn't
            // missed.
            Transmitter.instance.AddListener<RotationsUpdatedSC>(c => updated = true);
            App.Login("kid@example.test", "secret");
            // The wait needs both the announcement and the remapping, since the announcement alone
            // doesn't show that the server's scenes were applied.
            App.Run(() => updated && SceneMapper.instance.GetMappedValue("AquariumShop") == "readtome", "the rotations");
            // The request names the platform and the single key the lessons module asked for, as a
            // two-element JSON array.
            Assert.Equal("[\"" + CYDAVIK.Core.V1.AppData.AppData.Platform + "\",[\"ROTATION_EMSMYLESSONSREMAPPING_0\"]]",
                server.Requests.Last(r => r.Path == "api/store_get").Form["arguments"]);
            // MyLessonsEnterprise isn't in the server's answer, so this mapping comes from the
            // module's local rules.
            Assert.Equal("MyLessonsEnterprise", SceneMapper.instance.GetMappedValue("MyLessons"));
            Assert.True(SceneChecker.instance.IsBlacklisted("TheaterVideo"));
        }

        [Fact]
        public void WithoutRotationKeysNoRequestIsMadeAndTheMappingStays()
        {
            ServerStandIn server = App.StartAsStudent();
            // Ten frames give the start time to send a store_get; its absence is checked only
            // afterwards.
            EngineLoop.RunFrames(10);
            Assert.DoesNotContain(server.Requests, r => r.Path == "api/store_get");
            // Without the lessons flag in the login answer, MyLessons maps to itself, unlike the
            // lessons account in the test above.
            Assert.Equal("MyLessons", SceneMapper.instance.GetMappedValue("MyLessons"));
        }

        /// <summary>
        /// The analytics queue is kept as files in the LogEvent folder under persistentDataPath,
        /// with a starting file index in PlayerPrefs. Deleting both gives a test an empty queue,
        /// since both outlast EngineLoop.Reset, as the restart test relies on.
        /// </summary>
        static void ClearAnalyticsQueue()
        {
            string folder = Path.Combine(Application.persistentDataPath, "LogEvent");
            if (Directory.Exists(folder)) Directory.Delete(folder, true);
            PlayerPrefs.DeleteKey("logeventstartingfileindexkey");
        }

        /// <summary>
        /// True once any log_event request's arguments contain the text. TryGetValue keeps requests
        /// without an arguments field from throwing. The match is a substring, so callers add
        /// quotes where a bare name could match inside other text.
        /// </summary>
        static bool Logged(ServerStandIn server, string linkName) =>
            server.Requests.Any(r => r.Path == "api/log_event" && r.Form.TryGetValue("arguments", out string a) && a.Contains(linkName));

        [Fact]
        public void AForcedClickEventIsSentToLogEvent()
        {
            // The queue is cleared before booting, so an event found later can't be one queued by
            // an earlier test.
            ClearAnalyticsQueue();
            ServerStandIn server = App.Boot();
            App.Run(App.OnNonMemberPage, "the non-member page");
            // forceSend sends the click at once instead of leaving it queued, which the queued
            // test below shows is otherwise what happens.
            AnalyticsReceiver.instance.LogClickEvent("tile_abc", forceSend: true);
            App.Run(() => Logged(server, "tile_abc"), "the event at log_event");
        }

        [Fact]
        public void ANativeAreaSeenOverTheWebviewIsSentAsItsHtml5AreaWithoutTheSeparator()
        {
            ClearAnalyticsQueue();
            ServerStandIn server = App.Boot();
            App.Run(App.OnNonMemberPage, "the non-member page");
            // The non-member page is a webview page, so the area goes out as an html5 one.
            AnalyticsReceiver.instance.LogEvent(new ViewAnalyticsEvent("native parents", "native member::native parents", "native parents", forceSend: true));
            App.Run(() => Logged(server, "\"native parents\""), "the view at log_event");
            Assert.Contains("\"html5 member::parents\"", server.Requests.Last(r => r.Path == "api/log_event").Form["arguments"]);
        }

        [Fact]
        public void QueuedEventsStayOnDiskAcrossARestartAndGoWithTheNextBatch()
        {
            ClearAnalyticsQueue();
            App.Boot();
            App.Run(App.OnNonMemberPage, "the non-member page");
            // Without forceSend the two clicks are only queued. Five frames later no log_event
            // carries queued_one.
            AnalyticsReceiver.instance.LogClickEvent("queued_one");
            AnalyticsReceiver.instance.LogClickEvent("queued_two");
            EngineLoop.RunFrames(5);
            // The first boot's server is reached through Host.Scenes.Server, since App.Boot's
            // return value wasn't kept here.
            Assert.DoesNotContain(Host.Scenes.Server.Requests, r => r.Path == "api/log_event" && r.Form["arguments"].Contains("queued_one"));
            // The reset plays the role of the app's restart: in-memory state goes, while the
            // on-disk queue stays.
            EngineLoop.Reset();
            // The second boot brings a fresh server, so the queued events it receives were sent
            // after the restart, together with the forced one.
            ServerStandIn server = App.Boot();
            App.Run(App.OnNonMemberPage, "the non-member page");
            AnalyticsReceiver.instance.LogClickEvent("after_restart", forceSend: true);
            App.Run(() => Logged(server, "queued_one") && Logged(server, "queued_two") && Logged(server, "after_restart"), "the queued events");
        }

        [Fact]
        public void ThePagesRecordingIsSavedAsWavAndUploadedUnderItsCid()
        {
            ServerStandIn server = App.StartAsStudent();
            // The page starts a recording for cid c42; ten frames later the recorder reports
            // itself in use.
            PageCalls("{\"action\":\"startRecording\",\"cid\":\"c42\",\"type\":\"activity\"}");
            EngineLoop.RunFrames(10);
            Assert.True(RecorderController.Instance.isInUse);
            // Stopping with the same cid is what triggers the upload awaited next.
            PageCalls("{\"action\":\"stopRecording\",\"cid\":\"c42\"}");
            App.Run(() => server.Requests.Any(r => r.Path == "api/user_set_activity_audio"), "the upload");
            ServerStandIn.Request upload = server.Requests.Last(r => r.Path == "api/user_set_activity_audio");
            // The body holds the cid mapped to audioRecord and the WAV data itself, whose RIFF
            // header is matched as text.
            Assert.Contains("[{\"c42\":\"audioRecord\"}]", upload.Body);
            Assert.Contains("RIFF", upload.Body);
            // The first take's name is the prefix of the saved file. The search covers subfolders,
            // since the exact folder isn't asserted.
            string name = RecorderController.Instance.GetTake(0).name;
            Assert.NotEmpty(Directory.GetFiles(Application.persistentDataPath, name + "_*.wav", SearchOption.AllDirectories));
            // The page plays the take back and hears when it ends.
            PageCalls("{\"action\":\"playRecord\"}");
            // The end of playback is seen as JavaScript evaluated in the webview that mentions
            // eflPlayAudioDone.
            App.Run(() => UnityWebviewController.instance.m_Webview.EvaluatedJavaScript.Any(js => js.Contains("eflPlayAudioDone")), "the playback's end");
        }

        [Fact]
        public void InTheCNMarketPlayTimeIsReportedWarnedAndExpires()
        {
            int warnedAt = -1;
            bool expired = false;
            // Both listeners are added before the build starts, so announcements made during the
            // start are caught.
            Transmitter.instance.AddListener<UserTimeLimitWarningReachedSC>(c => warnedAt = c.timeLeft);
            Transmitter.instance.AddListener<UserTimeLimitExpiredSC>(c => expired = true);
            // In a CN build play time is counted for the user logged in, from the server's timer.
            ServerStandIn server = CNBuild.StartAsStudent(
                "api/user_get_timer_activity", "{ \"success\": true, \"payload\": { \"active\": true, \"timeup\": false, \"timelimit\": 120, \"timeused\": 70 } }",
                "api/user_update_timer_activity", "{ \"success\": true, \"payload\": { \"active\": true, \"timeup\": true, \"timelimit\": 120, \"timeused\": 130 } }");
            App.Run(() => warnedAt >= 0, "the last-minute warning");
            // A 120 s limit with 70 s used leaves 120 - 70 = 50 s, which is the value the warning
            // carries.
            Assert.Equal(50, warnedAt);
            // The dial shows the minute's part left: 50 s of 60.
            Transform dial = UnityEngine.Object.FindObjectOfType<TimeLimitWarning>().transform.Find("Buttons/ShellButtonHandler/TimeLeftButton");
            Assert.True(dial.gameObject.activeSelf);
            // 50 s of a 60 s minute is 50/60 of a full turn, 360 × 50/60 = 300 degrees on the z
            // axis, compared to one decimal place.
            Assert.Equal(300f, dial.localEulerAngles.z, 1);
            // After a minute of play the minute is reported and the server's answer expires the time.
            App.Run(() => expired, "the expiry", 2500);
            // The update reports user 1001 and the 60 s played. Its answer's timeup true is what
            // expires the time.
            Assert.Equal("[\"1001\",60]", server.Requests.Last(r => r.Path == "api/user_update_timer_activity").Form["arguments"]);
            // On the homepage (no page loading in the webview) the time-out popup opens.
            App.Run(() => UnityEngine.Object.FindObjectOfType<UserTimeLimitExpiredPopup>() != null, "the time-out popup");
        }

        [Fact]
        public void InTheCNMarketGoingOfflineShowsTheOfflinePageCopiedAtTheStart()
        {
            CNBuild.StartAsStudent();
            // The connectivity state is handed the string false, as the native plug-in's callback
            // would hand it.
            CYDAVIK.Core.ConnectivityManager.ConnectivityManager.Instance.OnConnectivityEvent("false");
            // No warning there: the webview shows the page that the start copied from the streaming assets its index lists.
            UniWebView webview = UnityWebviewController.instance.m_Webview;
            // The offline page is expected in the OfflineContent folder under persistentDataPath
            // and loaded as a file URL. The wait also requires the webview to have finished
            // loading.
            string page = Application.persistentDataPath + "/OfflineContent/offline.html";
            App.Run(() => webview.currentUrl == "file://" + page && !UniWebViewPlugin.IsLoading(webview.name), "the offline page");
            Assert.False(webview.IsHidden());
            Assert.True(File.Exists(page));
        }

        [Fact]
        public void AnActivityOfSeveralCidsStartsWithTheFirstBothOnTheStarterAndOnItsPage()
        {
            ServerStandIn server = App.StartAsStudent();
            // The debug panel's Start Activity for two cids: the starter's start, then the colouring page's own with the cid it is handed.
            SRDebugger.Services.DebugService panel = App.OpenDebugPanel();
            // Both cids are given in one value, separated by a comma.
            panel.Choose("Activity CID", "6002,34");
            panel.Choose("Start Activity");
            App.RunTo("ColoringPagesMain");
            // Two starts are expected: the starter's, then the colouring page's own.
            App.Run(() => server.Requests.Count(r => r.Path == "api/user_start_activity") == 2, "the page's start");
            foreach (ServerStandIn.Request start in server.Requests.Where(r => r.Path == "api/user_start_activity"))
            {
                // Both starts carry android as their platform field.
                Assert.Equal("android", start.Form["Platform"]);
                // The arguments are parsed as a JSON array. Comparing one tuple checks the cid,
                // the lesson and the level positions together.
                JArray args = JArray.Parse(start.Form["arguments"]);
                // Only the first of several cids goes; no lesson, the first level.
                Assert.Equal(("6002", "0", "1"), ((string)args[0], (string)args[4], (string)args[2]));
            }
        }

        [Fact]
        public void TheDebugOptionsSetServerLogsOutAndTheAppUsesTheNewServer()
        {
            ServerStandIn first = App.StartAsStudent();
            using (var other = new ServerStandIn(Path.Combine(AppContext.BaseDirectory, "ServerData")))
                try
                {
                    SRDebugger.Services.DebugService panel = App.OpenDebugPanel();
                    panel.Choose("API Server", other.Url);
                    // The chosen server is kept in PlayerPrefs under APIServer. The finally
                    // removes and saves that key whatever the outcome, so later tests don't start
                    // against this disposed server.
                    panel.Choose("Set Server");
                    // Setting the server logs out and ends on the non-member page. The new server
                    // then sees the resource enumeration made at the start.
                    App.Run(App.OnNonMemberPage, "the non-member page");
                    Assert.Contains(other.Requests, r => r.Path.EndsWith("Resource/Enumerate/init"));
                    // The first server's count is taken before a direct api call. An unchanged
                    // count after the answer shows the call went only to the new server.
                    int before = first.Requests.Count;
                    bool answered = false;
                    WebServicesWrapper.instance.ApiRequestWithEndpoint<CYDAVIKWebServicesResponse<Payload>>("store_get", null, a => answered = true);
                    App.Run(() => answered, "the answer");
                    Assert.Contains(other.Requests, r => r.Path == "api/store_get");
                    Assert.Equal(before, first.Requests.Count);
                }
                finally { PlayerPrefs.DeleteKey("APIServer"); PlayerPrefs.Save(); }
        }

        [Fact]
        public void ADeepLinkMarkedOutsideThePaywallIsRoutedBeforeLogin()
        {
            App.Boot();
            App.Run(App.OnNonMemberPage, "the non-member page");
            var asked = new List<string>();
            Transmitter.instance.AddListener<NavigationEventRequestedSC>(c => asked.Add(c.m_scene));
            // isOutsidePaywall true is what lets the LoginPage link be routed while nobody is
            // logged in.
            DeepLinkReceiver.Instance.OnDeepLinkMessage("app://open?{\"actionName\":\"LoadSceneDeeplinkMessage\",\"isOutsidePaywall\":true,\"sceneToLoad\":\"LoginPage\"}");
            App.Run(() => asked.Contains("LoginPage"), "the deep link's navigation");
        }

        [Fact]
        public void ThePagesAdjustEventIsTrackedWithItsParameters()
        {
            App.Boot();
            App.Run(App.OnNonMemberPage, "the non-member page");
            // The customParameters object ends up in the tracked event's callback list as
            // alternating keys and values, here plan then monthly.
            PageCalls("{\"action\":\"logAdjustEvent\",\"token\":\"tok42\",\"customParameters\":{\"plan\":\"monthly\"}}");
            EngineLoop.RunFrames(2);
            // Assert.Single also fails if more than one event was tracked.
            com.adjust.sdk.AdjustEvent tracked = Assert.Single(com.adjust.sdk.Adjust.TrackedEvents);
            Assert.Equal("tok42", tracked.eventToken);
            Assert.Equal(new[] { "plan", "monthly" }, tracked.callbackList);
        }

        [Fact]
        public void ALoginIsTrackedUnderTheSignInTokenTheConfigNames()
        {
            // This build's config names a sign-in token (the shipped config leaves it empty).
            Host.Scenes.Start(signInKey: "signin42");
            App.GoToLoginPage();
            App.Login("kid@example.test", "secret");
            App.RunTo("StudentHomepageMain");
            // The predicate form requires exactly one event with the configured sign-in token, so
            // a login tracked twice would fail.
            Assert.Single(com.adjust.sdk.Adjust.TrackedEvents, e => e.eventToken == "signin42");
        }

        [Fact]
        public void AfterLoginTheWebviewHoldsTheAccountsCookiesAndIsAnnouncedValidated()
        {
            App.Boot();
            App.GoToLoginPage();
            bool validated = false;
            // The listener is added before the login, since the validation is announced as part of
            // it.
            Transmitter.instance.AddListener<UnityWebviewValidatedSC>(c => validated = true);
            App.Login("kid@example.test", "secret");
            App.RunTo("StudentHomepageMain");
            App.Run(() => validated, "the webview's session");
            // The primary domain's cookies hold the plog and ulog values of user 1001 from the
            // login's answer.
            string cookies = UniWebViewPlugin.GetCookie(UnityWebviewController.m_primaryDomain);
            Assert.Contains("plog=plog-1001", cookies);
            Assert.Contains("ulog=ulog-1001", cookies);
        }

        [Fact]
        public void ThePagesOpenUrlInBrowserOpensTheUrlOutsideTheApp()
        {
            App.Boot();
            App.Run(App.OnNonMemberPage, "the non-member page");
            PageCalls("{\"action\":\"openUrlInBrowser\",\"url\":\"https://example.test/help\"}");
            EngineLoop.RunFrames(2);
            // The engine keeps the last URL opened outside the app, which is compared here with
            // the page's url.
            Assert.Equal("https://example.test/help", Application.lastOpenedURL);
        }

        [Fact]
        public void WhenTheServerIsUnreachableAtLaunchTheAppIsOfflineAndTheSplashRetriesOnceTheConnectionReturns()
        {
            ServerStandIn server = App.Boot();
            // A null mobile_config answer makes the launch's config fetch fail, which is what
            // leaves the app offline.
            server.SetAnswer("mobile_config", "null");
            // The wrapper's failure reaches the connectivity state (which picks the offline warning).
            App.Run(() => ConnectivityManager.Instance != null && !ConnectivityManager.Instance.IsNetworkConnected(), "the offline state");
            // The stored config is restored before the connection is announced, so the splash's
            // retry gets a real answer.
            server.SetAnswer("mobile_config", File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "ServerData", "mobile_config.json")));
            // The native plug-in's callback: the connection is back.
            ConnectivityManager.Instance.OnConnectivityEvent("true");
            App.Run(App.OnNonMemberPage, "the non-member page");
        }

        [Fact]
        public void ALinkToAnAppThatIsNotInstalledOpensItsStorePage()
        {
            ServerStandIn server = App.Boot();
            // The enumerated apps hold one entry that pairs the music deep link with a store URL.
            server.SetAnswer("api/constellation_app_enumerate_apps", "{ \"success\": true, \"payload\": { \"apps\": [ { \"app_label\": \"Music\", " +
                "\"deep_link\": \"cydavik.musicvideos.com\", \"store_url\": \"https://store.example.test/music\" } ] } }");
            // The wait lasts until the session manager's list holds that store URL. The
            // null-conditional and == true keep a list that isn't loaded yet from throwing or
            // counting.
            App.Run(() => CYDAVIK.AppSession.V1.AppSessionManager.StoreSpecificEnumeratedAppList?.Exists(a =>
                a.m_store_url == "https://store.example.test/music") == true, "the enumerated apps");
            DeepLinkMessenger.SendDeepLinkMessage("cydavik.musicvideos.com");
            // No wait is needed: sending the deep link opens the store page at once.
            Assert.Equal("https://store.example.test/music", Application.lastOpenedURL);
        }

        [Fact]
        public void ThePagesInAppPurchaseAsksTheStoreAndBuysNothing()
        {
            ServerStandIn server = App.StartAsStudent();
            string asked = null;
            Transmitter.instance.AddListener<IAPPurchaseSC>(c => asked = c.m_productId);
            // The request count is taken before the page's call, so only the later requests are
            // searched below.
            int requests = server.Requests.Count;
            PageCalls("{\"action\":\"inAppPurchase\",\"productId\":\"monthly\",\"userId\":\"1001\"}");
            EngineLoop.RunFrames(30);
            Assert.Equal("monthly", asked);
            // The page's userId is kept on the controller as the purchase's member id.
            Assert.Equal("1001", UnityWebviewController.instance.iap_memberId);
            // The store stays unpaid: no purchase reaches the server, and the page's progress indicator ends.
            Assert.False(CYDAVIK.UI.V1.LoadingIndicatorHandler.instance.IsShowing());
            Assert.DoesNotContain(server.Requests.Skip(requests), r => r.Path.Contains("purchase") || r.Path.Contains("subscri"));
        }

        [Fact]
        public void BackFromTheBackgroundTheAppChecksTheDevicesConnection()
        {
            App.Boot();
            App.Run(App.OnNonMemberPage, "the non-member page");
            var changes = new List<bool>();
            Transmitter.instance.AddListener<ConnectionChangeStatusSC>(c => changes.Add(c.HasConnection));
            // The device reports no network. The pause and resume that follow play the app's
            // return from the background, which is when the connection is checked.
            AndroidJavaObject.NetworkConnected = false;
            EngineLoop.SetPaused(true);
            EngineLoop.SetPaused(false);
            App.Run(() => !ConnectivityManager.Instance.IsNetworkConnected(), "the lost connection");
            AndroidJavaObject.NetworkConnected = true;
            EngineLoop.SetPaused(true);
            EngineLoop.SetPaused(false);
            App.Run(() => ConnectivityManager.Instance.IsNetworkConnected(), "the connection back");
            // Each change is announced exactly once and in order: first lost, then back.
            Assert.Equal(new[] { false, true }, changes);
        }

        [Fact]
        public void PlayTimeIsNotCountedWhileTheAppIsInTheBackground()
        {
            int counted = 0;
            // counted grows by one with each UserTimeLimitTimeLeftSC.
            Transmitter.instance.AddListener<UserTimeLimitTimeLeftSC>(c => counted++);
            // A 1200 s limit with nothing used keeps the time far from its end during the test.
            ServerStandIn server = CNBuild.StartAsStudent(
                "api/user_get_timer_activity", "{ \"success\": true, \"payload\": { \"active\": true, \"timeup\": false, \"timelimit\": 1200, \"timeused\": 0 } }");
            // Each fetch of the server's timer (the login's, the homepage's navigation) starts the count once answered.
            App.Run(() => counted > 0 && counted == server.Requests.Count(r => r.Path == "api/user_get_timer_activity"), "the play-time count");
            // Pausing plays the app's move to the background.
            EngineLoop.SetPaused(true);
            // More than the minute in the background: nothing is reported.
            EngineLoop.RunFrames(1900);
            Assert.DoesNotContain(server.Requests, r => r.Path == "api/user_update_timer_activity");
            EngineLoop.SetPaused(false);
            // After the resume the count goes on, and the minute's report comes within the larger
            // wait.
            App.Run(() => server.Requests.Any(r => r.Path == "api/user_update_timer_activity"), "the minute's report", 2500);
        }

        [Fact]
        public void ACdnAssetIsFetchedUnderTheCdnRootAndAMissingOneFails()
        {
            ServerStandIn server = App.Boot();
            App.Run(App.OnNonMemberPage, "the non-member page");
            // Only content/notes.txt gets an answer, hello; content/missing.txt has none.
            server.SetAnswer("content/notes.txt", "hello");
            var results = new Dictionary<string, (bool ok, RuntimeTextAsset asset)>();
            // Both requests are made before any wait, and each callback stores its result under
            // its own url.
            foreach (string url in new[] { "content/notes.txt", "content/missing.txt" })
                WebServicesWrapper.instance.GetAsset(new LoadWebAssetRequest<RuntimeTextAsset> { m_url = url, m_callback = (ok, a, r) => results[url] = (ok, a) });
            App.Run(() => results.Count == 2, "both answers");
            Assert.True(results["content/notes.txt"].ok);
            Assert.Equal("hello", results["content/notes.txt"].asset.text);
            Assert.False(results["content/missing.txt"].ok);
        }

        [Fact]
        public void WhenTheServersRotationsFailTheModulesLocalRulesStillApply()
        {
            ServerStandIn server = App.Boot();
            App.GoToLoginPage();
            foreach (string api in new[] { "member_login", "member_revalidate" })
                server.SetAnswer("api/" + api, Answer(api).Replace("\"flags\": 0", "\"flags\": 0, \"is_gs_lessons\": true"));
            // store_get answers with success false and a null payload.
            server.SetAnswer("api/store_get", "{ \"success\": false, \"payload\": null }");
            bool updated = false;
            Transmitter.instance.AddListener<RotationsUpdatedSC>(c => updated = true);
            App.Login("kid@example.test", "secret");
            // RotationsUpdatedSC is still announced after the failed fetch.
            App.Run(() => updated && server.Requests.Any(r => r.Path == "api/store_get"), "the rotations");
            EngineLoop.RunFrames(5);
            // MyLessonsEnterprise here can only come from the lessons module's local rules, since
            // the server's rotations failed.
            Assert.Equal("MyLessonsEnterprise", SceneMapper.instance.GetMappedValue("MyLessons"));
        }

        [Fact]
        public void ThePopupTheServerNamesForTheAccountIsShownOnTheHomepage()
        {
            ServerStandIn server = App.StartAsStudent();
            // The answer is changed after the start, so only the revalidation that the page's
            // refresh triggers carries the holiday popup.
            server.SetAnswer("api/member_revalidate", Answer("member_revalidate").Replace("\"popup\": \"\"", "\"popup\": \"holiday\""));
            var asked = new List<string>();
            Transmitter.instance.AddListener<NavigationEventRequestedSC>(c => asked.Add(c.m_scene));
            // The session is validated again (the page's refresh): its popup value is the holiday card.
            PageCalls("{\"action\":\"refreshUserInfo\"}");
            App.Run(() => asked.Contains("HolidayCard"), "the holiday card");
        }

        [Fact]
        public void APopupTheServerNamesByItsOwnKeyGoesWhereItsKeyMapSends()
        {
            ServerStandIn server = App.Boot();
            string enumerate = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "ServerData", "ws", "default", "Resource", "Enumerate", "init.json"));
            // The enumeration's empty layout is replaced by a POPUP_KEY_MAPS object that sends
            // spring_promo to SiteMap. It is set before the login.
            server.SetAnswer("ws/default/Resource/Enumerate/init", enumerate.Replace("\"layout\": []", "\"layout\": { \"POPUP_KEY_MAPS\": { \"spring_promo\": \"SiteMap\" } }"));
            App.GoToLoginPage();
            App.Login("kid@example.test", "secret");
            App.RunTo("StudentHomepageMain");
            // As in the holiday test, the revalidation names the popup, here by the map's key
            // instead of one of the app's popups.
            server.SetAnswer("api/member_revalidate", Answer("member_revalidate").Replace("\"popup\": \"\"", "\"popup\": \"spring_promo\""));
            var asked = new List<string>();
            Transmitter.instance.AddListener<NavigationEventRequestedSC>(c => asked.Add(c.m_scene));
            // The session is validated again (the page's refresh): its popup value is a key of the server's map, not a popup of the app's.
            PageCalls("{\"action\":\"refreshUserInfo\"}");
            App.RunTo("SiteMap");
            // The key isn't taken for the app's own holiday popup.
            Assert.DoesNotContain("HolidayCard", asked);
        }

        [Fact]
        public void ThePagesLoginFormLogsInAndGoesToTheHomepage()
        {
            App.Boot();
            App.Run(App.OnNonMemberPage, "the non-member page");
            // The page's login uses the same account as App.Login, so the user id is 1001.
            PageCalls("{\"action\":\"login\",\"emailAddress\":\"kid@example.test\",\"password\":\"secret\"}");
            App.RunTo("StudentHomepageMain");
            Assert.Equal("1001", UserDataManager.instance.GetUserID());
        }

        [Fact]
        public void ThePagesGoToDashboardAsksForTheParentDashboard()
        {
            App.StartAsStudent();
            var asked = new List<string>();
            Transmitter.instance.AddListener<NavigationEventRequestedSC>(c => asked.Add(c.m_scene));
            // goTo with type goToDashboard is answered by a navigation request for ParentDashHome.
            PageCalls("{\"action\":\"goTo\",\"type\":\"goToDashboard\"}");
            App.Run(() => asked.Contains("ParentDashHome"), "the parent dashboard");
        }

        [Fact]
        public void ThePagesPrintFetchesTheImageAndWithoutAPrinterSaysTheFeatureIsUnavailable()
        {
            ServerStandIn server = App.StartAsStudent();
            // The image answer is a 4×4 texture encoded as PNG bytes.
            server.SetAnswer("images/cert.png", new Texture2D(4, 4).EncodeToPNG());
            OpenPopupSC popup = null;
            Transmitter.instance.AddListener<OpenPopupSC>(c => popup = c);
            PageCalls("{\"action\":\"printFileFromURL\",\"imageUrl\":\"/images/cert.png\"}");
            App.Run(() => popup != null, "the printer's answer");
            // Without a printer, the answer is the device's feature-unavailable popup.
            Assert.Equal("POPUP_FEATURE_UNAVAILABLE_DEVICE", popup.m_popup);
            // The window of its style, holding its art (Popup_FeatureUnavailable_Unity).
            App.Run(() => UnityEngine.Object.FindObjectOfType<FeatureUnavailablePopup>() != null, "the popup");
            Assert.StartsWith("Popup_FeatureUnavailable", UnityEngine.Object.FindObjectOfType<FeatureUnavailablePopup>().name);
            Assert.Contains(server.Requests, r => r.Path == "images/cert.png");
        }

        [Fact]
        public void ThePagesRestoreTransactionsAsksTheStoreWithOnlyCallbacksThatAreNames()
        {
            App.Boot();
            App.Run(App.OnNonMemberPage, "the non-member page");
            IAPRestorePurchasesSC asked = null;
            Transmitter.instance.AddListener<IAPRestorePurchasesSC>(c => asked = c);
            // alert(1) isn't a plain name, so it's dropped to null, while store.restored is kept.
            PageCalls("{\"action\":\"restoreTransactions\",\"successCallback\":\"store.restored\",\"failureCallback\":\"alert(1)\"}");
            App.Run(() => asked != null, "the restore request");
            Assert.Equal(("store.restored", null), (asked.successCallback, asked.failureCallback));
        }

        [Fact]
        public void ARestoreFindsNothingBoughtAndThePageHearsTheFailure()
        {
            App.Boot();
            App.Run(App.OnNonMemberPage, "the non-member page");
            PageCalls("{\"action\":\"restoreTransactions\",\"successCallback\":\"store.restored\",\"failureCallback\":\"store.failed\"}");
            // The failure callback is evaluated as a call with no arguments, store.failed().
            App.Run(() => UnityWebviewController.instance.m_Webview.EvaluatedJavaScript.Contains("store.failed()"), "the page's failure callback");
            Assert.DoesNotContain("store.restored", UnityWebviewController.instance.m_Webview.EvaluatedJavaScript);
        }

        [Fact]
        public void ThePagesSubscriptionHackOpensTheMarketsSubscriptionPage()
        {
            App.StartAsStudent();
            var asked = new List<string>();
            Transmitter.instance.AddListener<NavigationEventRequestedSC>(c => asked.Add(c.m_scene));
            PageCalls("{\"action\":\"subscriptionHack\"}");
            // The expected scene is SubscriptionPage followed by the market info string, so the
            // name changes with the market.
            App.Run(() => asked.Contains("SubscriptionPage" + CYDAVIK.Core.V1.Utils.MarketAndLanguage.GetMarketInfoString()), "the subscription page");
        }
    }
}
