/*
 * Drives the booted app through the shared services that other parts call: the web-services
 * wrapper's requests and retries, the error and app popups, the connectivity callback, the
 * restrictive kill switch and deep links. Each test boots against a ServerStandIn and may change
 * its answers first. It then runs engine frames until a condition holds and checks what the server
 * recorded and which windows or navigation events followed. The constructor and Dispose both reset
 * EngineLoop, so no scene, listener or frame state carries from one test to the next.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using CYDAVIK.Core.ConnectivityManager;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.DalneTia.Killswitch;
using CYDAVIK.DalneTia.Popups;
using CYDAVIK.DalneTia.Webview;
using CYDAVIK.Deeplink.V1;
using CYDAVIK.WebServices.V1;
using Constellation.Popups.V1;
using Server;
using UnityEngine;
using Xunit;

namespace CYDAVIK.Tests.Services
{
    /// <summary>The services other parts call, as the start joins them: web services, popups, connectivity, deep links.</summary>
    public class ServicesTests : IDisposable
    {
        public ServicesTests() { EngineLoop.Reset(); }

        public void Dispose()
        {
            // KillSwitch.hasRestrictive is static, and a restrictive enumerate answer sets it
            // (StartTests waits on exactly that). Clearing it keeps a later test's start from
            // stopping at the splash.
            KillSwitch.hasRestrictive = false;
            EngineLoop.Reset();
        }

        /// <summary>
        /// Boots and runs frames until the non-member webview page shows. It returns the server so
        /// a test can read its recorded requests or change its answers afterwards.
        /// </summary>
        static ServerStandIn BootToNonMemberPage()
        {
            ServerStandIn server = App.Boot();
            App.Run(App.OnNonMemberPage, "the non-member page");
            return server;
        }

        /// <summary>
        /// Reads the payload as a plain string-to-object dictionary, so any endpoint can be called
        /// without a typed model; only m_success is checked.
        /// </summary>
        class Answer : CYDAVIKWebServicesResponse<Dictionary<string, object>> { }

        [Fact]
        public void AnApiCallPostsTheFormWithTokenPlatformAndPidvToTheEndpointsPath()
        {
            ServerStandIn server = BootToNonMemberPage();
            App.GoToLoginPage();
            App.Login("kid@example.test", "secret");
            App.RunTo("StudentHomepageMain");
            Answer answer = null;
            // The key is looked up in the endpoint table from the enumerate answer, where
            // store_get names api/store_get. The callback arrives later, hence the wait on answer
            // below.
            WebServicesWrapper.instance.ApiRequestWithEndpoint<Answer>("store_get",
                new Dictionary<string, string> { { "arguments", "[]" } }, a => answer = a);
            App.Run(() => answer != null, "the answer");
            Assert.True(answer.m_success);
            // Last picks the most recent request to that path, so an earlier call from the boot or
            // homepage cannot be matched instead.
            ServerStandIn.Request sent = server.Requests.Last(r => r.Path == "api/store_get");
            Assert.Equal("[]", sent.Form["arguments"]);
            // token-1001 is the token the server's login answer hands out (StartTests sees it
            // saved in PlayerPrefs); the wrapper adds the session token, platform and app version
            // to the posted form.
            Assert.Equal("token-1001", sent.Form["token"]);
            Assert.Equal(CYDAVIK.Core.V1.AppData.AppData.Platform, sent.Form["platform"]);
            Assert.Equal(Application.version, sent.Form["platform_version"]);
            // pidv is the lowercase hex SHA-512 of the endpoint key joined to a fixed suffix.
            // BitConverter writes upper-case pairs split by dashes, so the dashes are removed and
            // the text lowered to match; pid itself must be absent.
            string pidv = BitConverter.ToString(SHA512.HashData(Encoding.UTF8.GetBytes("store_getpurebred"))).Replace("-", "").ToLower();
            Assert.Equal(pidv, sent.Form["pidv"]);
            Assert.False(sent.Form.ContainsKey("pid"));
        }

        [Fact]
        public void AFailingEndpointIsTriedAttemptsTimesThenOnlyTheFailureCallbackRuns()
        {
            // Boot alone, without waiting for the page: the enumerate answer is replaced before
            // any frame runs, so the app's first enumeration already lists the extra endpoint.
            ServerStandIn server = App.Boot();
            // An endpoint the server lists but has no document for: it answers 404.
            string enumerate = System.IO.File.ReadAllText(System.IO.Path.Combine(AppContext.BaseDirectory, "ServerData", "ws", "default", "Resource", "Enumerate", "init.json"));
            // The text replace inserts a no_document entry at the head of api_endpoints; if the
            // fixture lacks that exact opening text, nothing changes and the key stays unknown.
            server.SetAnswer("ws/default/Resource/Enumerate/init", enumerate.Replace("\"api_endpoints\": {", "\"api_endpoints\": { \"no_document\": \"api/no_document\","));
            App.Run(App.OnNonMemberPage, "the non-member page");
            int completes = 0, failures = 0, timeouts = 0;
            // The callbacks are completion, failure and timeout, and the last argument, 2, is the
            // number of attempts.
            WebServicesWrapper.instance.ApiRequestWithEndpoint<Answer>("no_document", null,
                a => completes++, () => failures++, () => timeouts++, 2);
            App.Run(() => failures > 0, "the failure");
            // Thirty more frames after the first failure show that neither another try nor a
            // second callback follows.
            EngineLoop.RunFrames(30);
            Assert.Equal((0, 1, 0), (completes, failures, timeouts));
            // Two requests: the first try and one retry, with failure reported only after the
            // last.
            Assert.Equal(2, server.Requests.Count(r => r.Path == "api/no_document"));
        }

        [Fact]
        public void AnUnknownEndpointKeyFailsWithoutARequest()
        {
            ServerStandIn server = BootToNonMemberPage();
            int count = server.Requests.Count;
            bool failed = false;
            // The key is not in the endpoint table, so failure is reported inside the call itself,
            // since failed is checked before any frame runs.
            WebServicesWrapper.instance.ApiRequestWithEndpoint<Answer>("no_such_endpoint", null, a => { }, () => failed = true);
            Assert.True(failed);
            // The extra frames confirm that nothing was queued: the request count stays where it
            // was.
            EngineLoop.RunFrames(10);
            Assert.Equal(count, server.Requests.Count);
        }

        [Fact]
        public void APageThatFailsOpensTheErrorPopupAndItsBackButtonGoesHome()
        {
            ServerStandIn server = App.StartAsStudent();
            // The colouring page (the debug panel's Start Activity for its cid), whose bundles the server names where there are none.
            server.SetAnswer("api/unity_get_bundles", "{ \"success\": true, \"payload\": { \"bundle_paths\": { \"gone\": \"bundles/gone\" }, " +
                "\"bundle_info\": { \"gone\": { \"manifest\": { \"Key\": \"gone\", \"Name\": \"gone\" } } } } }");
            SRDebugger.Services.DebugService panel = App.OpenDebugPanel();
            panel.Choose("Activity CID", "6002");
            panel.Choose("Start Activity");
            App.RunTo("ColoringPagesMain");
            // The wait also needs popupIsLoading clear, so the popup's buttons exist before one is
            // looked up by name.
            App.Run(() => UnityEngine.Object.FindObjectOfType<ErrorOccuredPopup>() != null && !WindowsManager.instance.popupIsLoading, "the error popup");
            ErrorOccuredPopup popup = UnityEngine.Object.FindObjectOfType<ErrorOccuredPopup>();
            Assert.True(WindowsManager.instance.ContainsOpenWindow(typeof(ErrorOccuredPopup)));
            var asked = new List<string>();
            // The listener is added only after the popup is open, so it records just the
            // navigation the back button asks for.
            Transmitter.instance.AddListener<NavigationEventRequestedSC>(c => asked.Add(c.m_scene));
            App.Tap(popup.GetComponentsInChildren<UnityEngine.UI.Button>().First(b => b.name == "BackButton").gameObject);
            // !popup uses Unity's destroyed-object equality and turns true once the popup's object
            // is destroyed.
            App.Run(() => !popup, "the error popup closed");
            Assert.Equal(new[] { "StudentHomepageMain" }, asked);
        }

        /// <summary>A link from the OS that names the app popup, marked as opening outside the paywall: a name that is no scene opens a popup.</summary>
        static void OpenOopsPopup()
        {
            BootToNonMemberPage();
            bool opened = false;
            Transmitter.instance.AddListener<PopupInstantiatedSC>(c => opened = true);
            // isOutsidePaywall lets the link act on the non-member page without a session, and
            // sceneToLoad holds a popup name rather than a scene, which makes it open that popup.
            DeepLinkReceiver.Instance.OnDeepLinkMessage("app://open?{\"actionName\":\"LoadSceneDeeplinkMessage\",\"isOutsidePaywall\":true,\"sceneToLoad\":\"" + AppPopups.OOPSPOPUP + "\"}");
            App.Run(() => opened, "the popup");
            // The scene itself is GenericEmptyWebview, the one that holds the non-member page.
            Assert.Equal("GenericEmptyWebview", App.Scene);
        }

        [Fact]
        public void PopupManagerOpensAnAppPopupFromItsPrefab()
        {
            OpenOopsPopup();
            Assert.True(PopupManager.Instance.HasOpenPopups);
            Assert.NotNull(PopupManager.Instance.GetActivePopupOfType(AppPopups.OOPSPOPUP));
        }

        [Fact]
        public void TheBackButtonClosesTheOpenAppPopup()
        {
            OpenOopsPopup();
            bool allClosed = false;
            Transmitter.instance.AddListener<AllPopupsDestroyedSC>(c => allClosed = true);
            // With an app popup open, the back press closes it, and AllPopupsDestroyedSC fires
            // once none remain.
            App.Back();
            EngineLoop.RunFrames(5);
            Assert.True(allClosed);
            Assert.False(PopupManager.Instance.HasOpenPopups);
        }

        [Fact]
        public void LosingTheConnectionOpensTheOfflineWarning()
        {
            BootToNonMemberPage();
            // The native plug-in's connectivity callback.
            ConnectivityManager.Instance.OnConnectivityEvent("false");
            App.Run(() => UnityEngine.Object.FindObjectOfType<OfflineWarningPopup>() != null, "the offline warning");
            Assert.False(ConnectivityManager.Instance.IsNetworkConnected());
        }

        [Fact]
        public void TheRestrictiveKillSwitchStaysOpenAndItsUpdateGoesToTheStoreOnlyPastTheAgeGate()
        {
            ServerStandIn server = App.Boot();
            string enumerate = System.IO.File.ReadAllText(System.IO.Path.Combine(AppContext.BaseDirectory, "ServerData", "ws", "default", "Resource", "Enumerate", "init.json"));
            server.SetAnswer("ws/default/Resource/Enumerate/init", enumerate.Replace("\"restrict\": []",
                "\"restrict\": [ { \"identifier\": \"update\", \"title\": \"Update\", \"message\": \"Please update\" } ]"));
            // With one restrictive entry in the enumerate answer, the kill-switch window opens
            // while the app is still at the splash.
            App.Run(() => UnityEngine.Object.FindObjectOfType<KillSwitchWindow>() != null && !WindowsManager.instance.popupIsLoading, "the restrictive prompt");
            KillSwitchWindow prompt = UnityEngine.Object.FindObjectOfType<KillSwitchWindow>();
            Assert.Equal("Please update", prompt.GetComponentsInChildren<TMPro.TextMeshProUGUI>().First(t => t.name == "message").text);
            // A back press must not dismiss the restrictive window: prompt is checked as still
            // alive at the end.
            App.Back();
            App.Tap(prompt.GetComponentsInChildren<UnityEngine.UI.Button>().First(b => b.name == KillSwitch.RESTRICTIVE_BUTTON_TEXT).gameObject);
            // The update button leads to the age gate first: no URL is opened (lastOpenedURL stays
            // null) while the gate is unanswered.
            App.Run(() => UnityEngine.Object.FindObjectOfType<AgeGatePopup>() != null, "the age gate");
            EngineLoop.RunFrames(10);
            Assert.Null(Application.lastOpenedURL);
            Assert.True(prompt);
            // The start never leaves the splash while the restrictive prompt stands.
            Assert.Equal("InitBeforeLoginSplashPage", App.Scene);
        }

        [Fact]
        public void ADeepLinkWaitsForTheSessionAndTheHubThenNavigates()
        {
            BootToNonMemberPage();
            var asked = new List<string>();
            Transmitter.instance.AddListener<NavigationEventRequestedSC>(c => asked.Add(c.m_scene));
            // Without isOutsidePaywall and without a session, the link is held: five frames later
            // no navigation to its scene has been asked for.
            DeepLinkReceiver.Instance.OnDeepLinkMessage("app://open?{\"actionName\":\"LoadSceneDeeplinkMessage\",\"sceneToLoad\":\"MyTicketsLandingPage\"}");
            EngineLoop.RunFrames(5);
            Assert.DoesNotContain("MyTicketsLandingPage", asked);
            App.GoToLoginPage();
            App.Login("kid@example.test", "secret");
            App.RunTo("StudentHomepageMain");
            // Once login reaches the homepage, the held link is carried out and its navigation is
            // requested.
            App.Run(() => asked.Contains("MyTicketsLandingPage"), "the deep link's navigation");
        }
    }
}
