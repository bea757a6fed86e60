using System;
using System.Collections.Generic;
using System.Linq;
using Constellation.Popups.V1;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.DalneTia.Popups;
using CYDAVIK.Core.ConnectivityManager;
using CYDAVIK.OfflineExperience;
using CYDAVIK.OfflineExperience.Data;
using CYDAVIK.OfflineExperience.PageViewToggle;
using Newtonsoft.Json;
using Server;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace CYDAVIK.Tests.Offline
{
    /// <summary>
    /// The offline home's logout and app links (behind the parent gate) and its reorder view. The offline home (OfflineExperience_2)
    /// opens from the offline warning.
    /// </summary>
    public class OfflineHomeTests : IDisposable
    {
        public OfflineHomeTests()
        {
            EngineLoop.Reset();
            PlayerPrefs.DeleteKey("OfflineEventsJson");
            PlayerPrefs.DeleteKey("AppOrderJSon");
        }

        public void Dispose() { EngineLoop.Reset(); }

        /// <summary>Losing the connection, the offline warning's "offline" button opens the offline home.</summary>
        internal static void GoOffline()
        {
            ConnectivityManager.Instance.OnConnectivityEvent("false");
            App.Run(() => UnityEngine.Object.FindObjectOfType<OfflineWarningPopup>() != null && !WindowsManager.instance.popupIsLoading, "the offline warning");
            App.Tap(UnityEngine.Object.FindObjectOfType<OfflineWarningPopup>().GetComponentsInChildren<Button>().First(b => b.name == "OfflineButton").gameObject);
            App.RunTo("OfflineExperience_2");
        }

        [Fact]
        public void OfflineTheWarningOpensTheOfflineHomeWithTheAppsItLinks()
        {
            App.StartAsStudent();
            GoOffline();
            Assert.NotEmpty(UnityEngine.Object.FindObjectOfType<OfflineContentManager>().GetConstelationApps().m_apps);
            Assert.True(ConnectivityManager.Instance.m_isOffline);
        }

        /// <summary>The parent gate that opened, swiped to the right; its close clip then ends it (an animation event of the art).</summary>
        static ParentGatePopUp SwipeTheGate()
        {
            App.Run(() => PopupManager.Instance.GetActivePopupOfType(AppPopups.PARENTGATESWIPE) != null, "the swipe gate");
            var gate = (ParentGatePopUp)PopupManager.Instance.GetActivePopupOfType(AppPopups.PARENTGATESWIPE);
            Input.mousePosition = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
            Input.SetMouseButton(0, true);
            EngineLoop.RunFrames(2);
            Input.mousePosition += new Vector3(200, 0, 0);
            Input.SetMouseButton(0, false);
            EngineLoop.RunFrames(2);
            return gate;
        }

        /// <summary>The offline home's logout button (the parent gate's).</summary>
        static void TapLogout() => App.Tap(App.Child(UnityEngine.Object.FindObjectOfType<ParentGateHandler>().transform, "_parentGateButton"));

        [Fact]
        public void LogoutAsksForTheParentGateFirstThenForAConfirmation()
        {
            App.StartAsStudent();
            GoOffline();
            var opened = new List<string>();
            Transmitter.instance.AddListener<OpenPopupSC>(c => opened.Add(c.m_popup));
            Transmitter.instance.AddListener<ShowMessageSC>(c => opened.Add(c.controllerType?.Name));
            TapLogout();
            Assert.Equal(new[] { AppPopups.PARENTGATESWIPE }, opened);
            SwipeTheGate();
            App.Run(() => UnityEngine.Object.FindObjectOfType<LogoutConfirmationWindow>() != null, "the logout confirmation");
        }

        [Fact]
        public void TheOfflineHomeLinksEachAppAndOpensTheStoreOfOneNotInstalledOnlyOnlineAndThroughTheParentGate()
        {
            App.StartAsStudent();
            GoOffline();
            Button songs = App.Find<Button>("Songs");
            Assert.Equal("Songs", songs.GetComponentInChildren<TMPro.TextMeshProUGUI>().text);
            Assert.NotNull(App.Find<Button>("Reading"));
            var opened = new List<string>();
            Transmitter.instance.AddListener<OpenPopupSC>(c => opened.Add(c.m_popup));
            App.Tap(songs.gameObject);
            Assert.Empty(opened);
            ConnectivityManager.Instance.OnConnectivityEvent("true");
            App.Tap(songs.gameObject);
            SwipeTheGate();
            App.Run(() => Application.lastOpenedURL == "https://apps.example/songs", "the app's store page");
        }
    
        static string[] SavedAppOrder() => JsonConvert.DeserializeObject<AppOrderJson>(PlayerPrefs.GetString("AppOrderJSon")).m_apps;

        /// <summary>
        /// The page's mode toggle shows the apps to reorder; one dropped on another saves the new order, and the toggle again leaves
        /// with the order sent on (offline: queued as an offline event).
        /// </summary>
        [Fact]
        public void DroppingAnAppOnAnotherSavesTheNewOrder()
        {
            App.StartAsStudent();
            GoOffline();
            Button toggle = App.Find<Button>("ModeToggle");
            App.Tap(toggle.gameObject);
            var view = UnityEngine.Object.FindObjectOfType<RearrangeView>();
            App.Run(() => view.AppPositions != null && view.AppPositions.Count > 1, "the reorder view's tiles in place");
            Assert.Equal(new[] { "songs", "reading" }, SavedAppOrder());
            Transform songs = view.ContentParent.transform.GetChild(0), reading = view.ContentParent.transform.GetChild(1);
            GameObject grab = reading.Find("Grab").gameObject;
            // Hold the reading tile by its grab, drag it over the songs tile (which makes room as it glides away) and let go; once
            // held (from the second move on), the tile is under the finger.
            var held = new List<(Vector2 finger, Vector2 tile)>();
            App.Drag(grab, App.ScreenPoint(grab), App.ScreenPoint(songs.gameObject), 30, at => held.Add((at, App.ScreenPoint(reading.gameObject))));
            Assert.All(held.Skip(1), h => Assert.True(Vector2.Distance(h.finger, h.tile) < 0.01f, $"tile at {h.tile}, finger at {h.finger}"));
            App.Run(() => SavedAppOrder()[0] == "reading", "the new order");
            Assert.Equal(new[] { "reading", "songs" }, SavedAppOrder());
            EngineLoop.RunFrames(2);
            App.Tap(toggle.gameObject);
            Assert.False(view.gameObject.activeSelf);
            Assert.Contains("\"app_sequence\":[\"reading\",\"songs\"],\"event_type\":\"set_apps_order\"", PlayerPrefs.GetString("OfflineEventsJson"));
        }

        /// <summary>The offline home records what is done there (here the passed parent gate) and sends it to the event log once back online.</summary>
        [Fact]
        public void ThePassedParentGateIsLoggedAndSentToTheEventLogBackOnline()
        {
            App.StartAsStudent();
            GoOffline();
            ServerStandIn server = Host.Scenes.Server;
            TapLogout();
            ParentGatePopUp gate = SwipeTheGate();
            App.Run(() => gate == null, "the gate's close clip played");
            ConnectivityManager.Instance.OnConnectivityEvent("true");
            // (The app's other analytics use the same endpoint.)
            App.Run(() => server.Requests.Any(r => r.Path == "api/log_event" && r.Form["arguments"].Contains("offline_parentgate")), "the sent event log");
        }

        const string EarlierBatch = "[{\"events\":[{\"favorites_to_add\":[{\"activity_id\":7}],\"event_type\":\"add_favorite\",\"master_id\":\"1000\",\"member_id\":\"1001\"}]},\"ios\"]";

        static List<string> SentOfflineEvents(ServerStandIn server) =>
            server.Requests.Where(r => r.Path == "api/event_offline").Select(r => r.Form["arguments"]).ToList();

        /// <summary>The one batch of changes an earlier session queued offline is sent once the offline home is back online.</summary>
        [Fact]
        public void AChangeQueuedOfflineByAnEarlierSessionIsSentBackOnline()
        {
            PlayerPrefs.SetString("OfflineEventsJson", EarlierBatch);
            ServerStandIn server = App.StartAsStudent();
            GoOffline();
            ConnectivityManager.Instance.OnConnectivityEvent("true");
            App.Run(() => SentOfflineEvents(server).Contains(EarlierBatch), "the earlier session's offline change sent");
        }

        /// <summary>Back online, each queued change reaches the server once: the earlier session's and the new app order.</summary>
        [Fact]
        public void BackOnlineEachQueuedChangeIsSentOnce()
        {
            PlayerPrefs.SetString("OfflineEventsJson", EarlierBatch);
            ServerStandIn server = App.StartAsStudent();
            GoOffline();
            Button toggle = App.Find<Button>("ModeToggle");
            App.Tap(toggle.gameObject);
            App.Run(() => UnityEngine.Object.FindObjectOfType<RearrangeView>().AppPositions?.Count > 1, "the reorder view");
            App.Tap(toggle.gameObject);
            ConnectivityManager.Instance.OnConnectivityEvent("true");
            App.Run(() => SentOfflineEvents(server).Any(e => e.Contains("set_apps_order")), "the app order sent");
            EngineLoop.RunFrames(30);
            Assert.Equal(1, SentOfflineEvents(server).Count(e => e == EarlierBatch));
            Assert.Equal(1, SentOfflineEvents(server).Count(e => e.Contains("set_apps_order")));
        }
    }
}
