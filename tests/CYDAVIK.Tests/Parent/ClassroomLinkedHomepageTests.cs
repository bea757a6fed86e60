/*
 * Checks the homepage of a parent whose login answer has go_to LOCATION_LIMITED_PARENT, which
 * lands on ClassroomLinkedHomepage. OpenPage waits until both ClassroomLinkedPopup objects exist,
 * inactive ones included, and the My Lessons button has its PointerEventHandler, so taps can land.
 * Tests tap an upsell button and confirm in the popup that opens. They then check that the
 * subscription page sits behind the AgeGatePopup, and that a full swipe across the gate opens it.
 */
using System;
using System.IO;
using System.Linq;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.DalneTia.ClassroomLinkedHomepage;
using CYDAVIK.DalneTia.Popups;
using Newtonsoft.Json.Linq;
using Server;
using UnityEngine;
using Xunit;

namespace CYDAVIK.Tests.Parent
{
    /// <summary>A classroom-linked parent's homepage: the upsell popup behind the age gate, and My Lessons.</summary>
    public class ClassroomLinkedHomepageTests : IDisposable
    {
        public ClassroomLinkedHomepageTests() { EngineLoop.Reset(); }
        public void Dispose() => EngineLoop.Reset();

        static void Tap(Transform root, string path) => App.Tap(App.Child(root, path));

        /// <summary>Logs in as a classroom-linked parent (go-to LOCATION_LIMITED_PARENT) and waits for the page and its popups.</summary>
        static Transform OpenPage()
        {
            ServerStandIn server = App.Boot();
            var login = JObject.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "ServerData", "api", "member_login.json")));
            login["payload"]["go_to"] = "LOCATION_LIMITED_PARENT";
            server.SetAnswer("api/member_login", login.ToString());
            App.GoToLoginPage();
            App.Login("parent@example.test", "secret");
            App.RunTo("ClassroomLinkedHomepage");
            // Passing true counts inactive popups too: both exist, hidden, before any button shows
            // one.
            App.Run(() => UnityEngine.Object.FindObjectsOfType<ClassroomLinkedPopup>(true).Length == 2
                && UnityEngine.Object.FindObjectOfType<ClassroomLinkedHomepage>()?.transform.Find("Content/UIPanel/TopRow/ButtonHandler/ButtonMyLessons")?.GetComponent<PointerEventHandler>() != null, "the page and its popups");
            return UnityEngine.Object.FindObjectOfType<ClassroomLinkedHomepage>().transform;
        }

        [Fact]
        public void TheLearningPathsUpsellAsksTheAgeGateAndMyLessonsOpens()
        {
            Transform page = OpenPage();
            Tap(page, "Content/UIPanel/BottomRow/ButtonHandler/ButtonLearningPath");
            // Without true only active objects are found, so exactly one popup is showing after
            // the tap.
            ClassroomLinkedPopup popup = UnityEngine.Object.FindObjectsOfType<ClassroomLinkedPopup>().Single();
            Assert.Equal("ClassroomLinkedAccount_LearningPathPopup", popup.name.Replace("(Clone)", ""));
            Type gate = null;
            // Records the controller type of the ShowMessageSC sent when Confirm is tapped.
            Transmitter.instance.AddListener<ShowMessageSC>(c => gate = c.controllerType);
            EngineLoop.RunFrames(2);
            Tap(popup.transform, "Content/UIPanel/ButtonHandler/ConfirmButton");
            // The subscription page waits behind the age gate.
            Assert.Equal(typeof(AgeGatePopup), gate);
            EngineLoop.RunFrames(10);
            Assert.Equal("ClassroomLinkedHomepage", App.Scene);
            Tap(popup.transform, "Content/UIPanel/ButtonHandler/CloseButton");
            // Close deactivates the popup rather than destroying it.
            Assert.False(popup.gameObject.activeSelf);
            Tap(page, "Content/UIPanel/TopRow/ButtonHandler/ButtonMyLessons");
            App.RunTo("MyLessons");
        }

        [Fact]
        public void TheClassroomsUpsellPastTheAgeGateOpensTheSubscriptionPage()
        {
            Transform page = OpenPage();
            Tap(page, "Content/UIPanel/BottomRow/ButtonHandler/ButtonClassroom");
            ClassroomLinkedPopup popup = UnityEngine.Object.FindObjectsOfType<ClassroomLinkedPopup>().Single();
            EngineLoop.RunFrames(2);
            Tap(popup.transform, "Content/UIPanel/ButtonHandler/ConfirmButton");
            AgeGatePopup gate = null;
            // Waits for the WindowsManager to finish loading the popup too, so the drag hits a
            // gate that is ready.
            App.Run(() => (gate = UnityEngine.Object.FindObjectOfType<AgeGatePopup>()) != null && !WindowsManager.instance.popupIsLoading, "the age gate");
            // A swipe of the handle across the whole gate (its camera shows the screen a pixel to a unit).
            var from = new Vector2(Screen.width / 2f, Screen.height / 2f);
            App.Drag(App.Child(gate.transform, "Content/UIPanel/SwipeBackgroundHitBox"), from, from + new Vector2(200, 0));
            App.RunTo("SubscriptionPageUS");
            Assert.NotNull(UnityEngine.Object.FindObjectOfType<CYDAVIK.DalneTia.AppInit.SubscriptionPageController>());
        }
    }
}
