using System;
using System.Collections.Generic;
using System.Linq;
using Constellation.Popups.V1;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.DalneTia.Popups;
using CYDAVIK.Core.ConnectivityManager;
using CYDAVIK.OfflineExperience;
using CYDAVIK.OfflineExperience.Data;
using CYDAVIK.OfflineExperience.UnifiedPrefabs;
using Server;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace CYDAVIK.Tests.Offline
{
    /// <summary>
    /// The offline home's logout and app links (behind the parent gate) and favourites (its heart button): kept in PlayerPrefs, sent to the server when online, queued as offline
    /// events while offline and sent once the session is validated again. No code navigates to the offline home, so the test
    /// puts its pieces on an object after the login.
    /// </summary>
    public class OfflineHomeTests : IDisposable
    {
        public OfflineHomeTests()
        {
            EngineLoop.Reset();
            PlayerPrefs.DeleteKey("FavoriteOrderJSon");
            PlayerPrefs.DeleteKey("OfflineEventsJson");
        }

        public void Dispose() { EngineLoop.Reset(); }

        static HeartButtonToggle OpenOfflineHome()
        {
            App.StartAsStudent();
            var home = new GameObject("OfflineHome", typeof(OfflineExperienceWebServices), typeof(OfflineEventsManager), typeof(FavoritesManager),
                typeof(OfflineContentManager));
            var heart = new GameObject("HeartButton", typeof(Animator)).AddComponent<HeartButtonToggle>();
            var activity = new OfflineActivityData { m_activityInfo = new OfflineActivityData.ActivityInfo { m_id = 101, m_name = "ABC Song" } };
            heart.Init(false, activity);
            EngineLoop.RunFrames(2);
            return heart;
        }

        [Fact]
        public void AFavouriteIsKeptAndSentToTheServer()
        {
            HeartButtonToggle heart = OpenOfflineHome();
            ServerStandIn server = Host.Scenes.Server;
            heart.ToggleFavorite();
            App.Run(() => server.Requests.Any(r => r.Path == "api/user_add_favorite_activity"), "the added favourite");
            Assert.EndsWith("[{\"activity_id\":101}]]", server.Requests.Single(r => r.Path == "api/user_add_favorite_activity").Form["arguments"]);
            Assert.Contains("101", PlayerPrefs.GetString("FavoriteOrderJSon"));
            heart.ToggleFavorite();
            App.Run(() => server.Requests.Any(r => r.Path == "api/user_delete_favorite_activity"), "the removed favourite");
            Assert.DoesNotContain("101", PlayerPrefs.GetString("FavoriteOrderJSon"));
        }

        [Fact]
        public void OfflineAFavouriteIsQueuedAndSentOnceTheSessionIsValidatedAgain()
        {
            HeartButtonToggle heart = OpenOfflineHome();
            ServerStandIn server = Host.Scenes.Server;
            ConnectivityManager.Instance.OnConnectivityEvent("false");
            heart.ToggleFavorite();
            EngineLoop.RunFrames(10);
            Assert.DoesNotContain(server.Requests, r => r.Path == "api/user_add_favorite_activity" || r.Path == "api/event_offline");

            // Back online, the offline home restores the session (OfflineContentManager), and the validated session sends the queue.
            ConnectivityManager.Instance.OnConnectivityEvent("true");
            App.Run(() => server.Requests.Any(r => r.Path == "api/event_offline"), "the offline events");
            string events = server.Requests.First(r => r.Path == "api/event_offline").Form["arguments"];
            Assert.Contains("add_favorite", events);
            Assert.Contains("101", events);
        }

        [Fact]
        public void LogoutAsksForTheParentGateFirst()
        {
            OpenOfflineHome();
            var gate = new GameObject("Logout").AddComponent<ParentGateHandler>();
            var opened = new List<string>();
            Transmitter.instance.AddListener<OpenPopupSC>(c => opened.Add(c.m_popup));
            Transmitter.instance.AddListener<ShowMessageSC>(c => opened.Add(c.controllerType?.Name));
            var button = gate.transform.Find("_parentGateButton").GetComponent<OfflineExperienceAnimatedButton>();
            var e = new PointerEventData(null);
            button.OnPointerDown(e);
            button.OnPointerClick(e);
            Assert.Equal(new[] { AppPopups.PARENTGATESWIPE }, opened);
        }

        [Fact]
        public void AnAppNotInstalledOpensItsStoreOnlyOnlineAndThroughTheParentGate()
        {
            OpenOfflineHome();
            var link = new GameObject("AppLink", typeof(RectTransform), typeof(Image), typeof(Button)).AddComponent<DeeplinkButton>();
            link.Init("songs", "Icons/songs", "Songs");
            var opened = new List<string>();
            Transmitter.instance.AddListener<OpenPopupSC>(c => opened.Add(c.m_popup));
            ConnectivityManager.Instance.OnConnectivityEvent("false");
            link.GetComponent<Button>().onClick.Invoke();
            Assert.DoesNotContain(AppPopups.PARENTGATESWIPE, opened);
            ConnectivityManager.Instance.OnConnectivityEvent("true");
            link.GetComponent<Button>().onClick.Invoke();
            Assert.Contains(AppPopups.PARENTGATESWIPE, opened);
        }
    }
}
