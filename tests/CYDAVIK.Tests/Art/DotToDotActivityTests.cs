using System;
using System.Collections.Generic;
using System.Linq;
using CYDAVIK.Art.V1.Dots;
using CYDAVIK.Art.V1.UI;
using CYDAVIK.Art.V1.EndDialog;
using CYDAVIK.ArtActivities.UI;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Core.V1.Doodle;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using CYDAVIK.DalneTia.Activities.V1;
using CYDAVIK.DalneTia.Popups;
using Server;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace CYDAVIK.Tests.Art
{
    /// <summary>The stand-in's dot-to-dot 7001 (60 x 30, five dots in a row, one colour guide) from the start.</summary>
    public class DotToDotActivityTests : IDisposable
    {
        public DotToDotActivityTests()
        {
            EngineLoop.Reset();
        }

        public void Dispose()
        {
            EngineLoop.Reset();
        }

        /// <summary>
        /// From the homepage's subject page to the dots (the server names the dot-to-dot scene by the activity's cid).
        /// </summary>
        static ServerStandIn Open()
        {
            ServerStandIn server = ArtContent.FromHomepage("7001");
            App.Run(() => UnityEngine.Object.FindObjectOfType<DotView>() != null, "the dots");
            EngineLoop.RunFrames(30);
            return server;
        }

        static DotView Dot(int index) => UnityEngine.Object.FindObjectsOfType<DotView>().Single(d => d.index == index);

        /// <summary>A finger on a dot; then the time its line takes to draw.</summary>
        static void Tap(int index)
        {
            App.Tap(Dot(index).gameObject);
            EngineLoop.RunFrames(30);
        }

        /// <summary>The level button slides the level selector in (a finger waits for it).</summary>
        static LevelSelectorView OpenLevelSelector()
        {
            App.Tap(DotToDotActivityController.Find().levelSelectButton.gameObject);
            LevelSelectorView view = UnityEngine.Object.FindObjectOfType<LevelSelectorView>();
            App.Run(() => view.isShown && ((RectTransform)view.transform).anchoredPosition == Vector2.zero, "the level selector in");
            return view;
        }

        [Fact]
        public void TappingTheDotsInOrderDrawsTheLinesAndTheLastOneTurnsThePictureIntoColouringThenDoneEndsIt()
        {
            ServerStandIn server = Open();
            var doc = (DotToDotDocument)Facade.instance.currentModel.activeDocument;
            Layer picture = doc.GetActiveLayer();
            Func<int, float> at = x => picture.texture.GetPixel(x, 15).a;
            // The level button opens the level selector (it stays open over the picture).
            LevelSelectorView selector = OpenLevelSelector();
            // Dot after dot, each line from the one before is drawn on the picture.
            Tap(0);
            Assert.Equal(0f, at(10));
            Tap(1);
            Tap(2);
            Tap(3);
            Assert.Equal(new[] { 1f, 1f, 1f, 0f }, new[] { at(10), at(20), at(30), at(44) });
            Assert.Equal(4, doc.currentDotIndex);

            // The last dot draws its line and turns the picture into a colouring page with the art toolbox.
            Tap(4);
            Assert.Equal(1f, at(44));
            App.Run(() => ArtToolBox.Find() != null && Facade.instance.currentModel.activeDocument != doc, "the colouring toolbox");
            EngineLoop.RunFrames(30);
            // The dots and their helpers are put away, and the modals and the ticket machine stay over the board.
            Transform ui = UnityEngine.Object.FindObjectOfType<DotToDotSceneController>().transform.parent;
            Assert.False(App.Child(ui, "Board/LocalScaleParentObject/Dots").activeSelf);
            Transform modals = App.Child(ui, "ModalAndTicketMachine").transform;
            Assert.Equal(modals.parent.childCount - 1, modals.GetSiblingIndex());

            // A stroke on the colouring page lands on its page.
            var page = (DrawingDocument)Facade.instance.currentModel.activeDocument;
            ArtContent.Stroke(UnityEngine.Object.FindObjectOfType<DotToPaintingDrawingController>(), new Vector2(5, 5), new Vector2(8, 5));
            Assert.Equal(1f, page.GetActiveLayer().texture.GetPixel(6, 5).a);

            // Done ends the activity: the end dialog opens, the result goes to the server, and the stand-in's tickets show on the
            // scene's ticket machine (the level selector, open till the stroke, went away at the finger outside it).
            Assert.False(selector.isShown);
            App.Tap(ArtToolBox.Find().GetComponentInChildren<ToolSet>(true).doneButton.gameObject);
            ArtContent.TicketMachineShown("3");
            Assert.StartsWith("[\"8\"", server.Requests.First(r => r.Path == "api/user_end_activity").Form["arguments"]);
            Assert.NotNull(UnityEngine.Object.FindObjectOfType<ArtActivityEndDilaog>());
        }

        [Fact]
        public void LeavingTheDotsForTheHomepageLetsGoOfTheLayersPictures()
        {
            Open();
            LayerView picture = LayerViewSet.instance.GetAllLayers()[0];
            Assert.NotNull(picture.texture);
            var faults = App.Logged((message, type) => type == LogType.Exception);
            // The shell's Home button.
            App.Tap(App.Find("HomeButton").gameObject);
            App.RunTo("StudentHomepageMain");
            Assert.Empty(faults);
            Assert.Null(picture.texture);
        }

        /// <summary>Leaving the dots also destroys the layers' pictures themselves (they are the scene's, made for the board).</summary>
        [Fact]
        public void LeavingTheDotsForTheHomepageDestroysTheLayersPictures()
        {
            Open();
            Texture2D picture = LayerViewSet.instance.GetAllLayers()[0].texture;
            App.Tap(App.Find("HomeButton").gameObject);
            App.RunTo("StudentHomepageMain");
            Assert.True(picture == null);
        }

        [Fact]
        public void TheLevelButtonSlidesTheLevelSelectorIn()
        {
            Open();
            var view = (RectTransform)UnityEngine.Object.FindObjectOfType<LevelSelectorView>().transform;
            Assert.NotEqual(Vector2.zero, view.anchoredPosition);
            OpenLevelSelector();
            Assert.Equal(Vector2.zero, view.anchoredPosition);
        }

        [Fact]
        public void TheLevelSelectorsHandButtonTurnsTheToolboxForTheLeftHand()
        {
            // The level selector opened from the level button stays open over the picture, once its dots make it a colouring page.
            Open();
            OpenLevelSelector();
            for (int dot = 0; dot < 5; dot++)
                Tap(dot);
            App.Run(() => ArtToolBox.Find() != null, "the colouring toolbox");
            EngineLoop.RunFrames(30);
            RectTransform icon = ArtToolBox.Find().GetComponentInChildren<ToolSet>(true).toolContainerIcon;
            Assert.Equal(0f, icon.localEulerAngles.y);
            App.Tap(UnityEngine.Object.FindObjectOfType<HandednessButton>().gameObject);
            EngineLoop.RunFrames(2);
            Assert.Equal(180f, icon.localEulerAngles.y);
        }

        [Fact]
        public void ADotOutOfTurnDrawsNothingAndTheNextDotStillDoes()
        {
            Open();
            var doc = (DotToDotDocument)Facade.instance.currentModel.activeDocument;
            Layer picture = doc.GetActiveLayer();
            Tap(0);
            Tap(2);
            Assert.Equal(1, doc.currentDotIndex);
            Assert.Equal(0f, picture.texture.GetPixel(20, 15).a);
            Assert.Equal(Color.blue, Dot(2).GetComponent<Image>().color);
            Tap(1);
            Assert.Equal(2, doc.currentDotIndex);
            Assert.Equal(1f, picture.texture.GetPixel(10, 15).a);
            Assert.Equal(Color.red, Dot(1).GetComponent<Image>().color);
        }

        [Fact]
        public void AnotherLevelCancelsTheActivityStartsItAgainAndItsDotsAreDrawnByHand()
        {
            ServerStandIn server = Open();
            server.SetAnswer("api/user_cancel_activity", "{ \"success\": true, \"payload\": {} }");
            var doc = (DotToDotDocument)Facade.instance.currentModel.activeDocument;
            Tap(0);
            OpenLevelSelector();
            App.Tap(UnityEngine.Object.FindObjectsOfType<LevelSelectButton>().Single(b => b.level == 2).gameObject);
            App.Run(() => server.Requests.Count(r => r.Path == "api/user_start_activity") == 2, "the second start");
            Assert.StartsWith("[\"8\"", server.Requests.Single(r => r.Path == "api/user_cancel_activity").Form["arguments"]);
            Assert.StartsWith("[\"7001\",\"\",\"2\",", server.Requests.Last(r => r.Path == "api/user_start_activity").Form["arguments"]);
            EngineLoop.RunFrames(30);

            // Level 2 starts from the first dot again, shows its number on the level button, and the finger draws the line by hand
            // from the first dot to the second.
            Assert.Equal(1, doc.currentLevelDifficulty);
            Assert.Equal(0, doc.currentDotIndex);
            Assert.Equal("2", DotToDotActivityController.Find().levelSelectButton.GetComponentsInChildren<TMPro.TextMeshProUGUI>()[1].text);
            Layer picture = doc.GetActiveLayer();
            App.Drag(Dot(0).gameObject, App.ScreenPoint(Dot(0).gameObject), App.ScreenPoint(Dot(1).gameObject));
            EngineLoop.RunFrames(30);
            Assert.Equal(1f, picture.texture.GetPixel(10, 15).a);
            Assert.Equal(1, doc.currentDotIndex);
        }
    }
}
