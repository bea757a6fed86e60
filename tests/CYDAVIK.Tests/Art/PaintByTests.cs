using System;
using System.Collections.Generic;
using System.Linq;
using CYDAVIK.Art.V1.EndDialog;
using CYDAVIK.Art.V1.PaintByMVC;
using CYDAVIK.Art.V1.UI;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Core.V1.Doodle;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using CYDAVIK.DalneTia.Activities.V1;
using Server;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace CYDAVIK.Tests.Art
{
    /// <summary>
    /// Paint-by-colour from the start with the server stand-in's activity 4321: two regions of a 40 x 30 picture, the left one red
    /// (key 1), the right one blue (key 2).
    /// </summary>
    public class PaintByTests : IDisposable
    {
        public PaintByTests()
        {
            EngineLoop.Reset();
        }

        public void Dispose()
        {
            EngineLoop.Reset();
        }

        /// <summary>A finger's tap on the board at the texture pixel.</summary>
        static void Tap(PaintByDrawingController drawing, Vector2 pixel)
        {
            App.Tap(drawing.gameObject, ArtContent.At(drawing, pixel));
            EngineLoop.RunFrames(3);
        }

        /// <summary>From the homepage's subject page to the paint-by board, ready for taps (the stand-in's start, bundles and pictures).</summary>
        static ServerStandIn Open()
        {
            ServerStandIn server = ArtContent.FromHomepage("4321");
            App.Run(() => UnityEngine.Object.FindObjectOfType<PaintByDrawingController>() != null && !UnityEngine.Object.FindObjectOfType<PaintByDrawingController>().isBlocked, "the paint-by board");
            return server;
        }

        /// <summary>The side tray's tab slides the level selector in (a finger waits for it to be out of the way, then in).</summary>
        static LevelSelectorView OpenLevelSelector()
        {
            LevelSelectorView view = UnityEngine.Object.FindObjectOfType<LevelSelectorView>();
            var at = (RectTransform)view.transform;
            App.Run(() => at.anchoredPosition == new Vector2(at.rect.width, 0), "the level selector out of the way");
            App.Tap(App.Find("m_tab").gameObject);
            App.Run(() => view.isShown && at.anchoredPosition == Vector2.zero, "the level selector in");
            return view;
        }

        [Fact]
        public void TappingARegionFillsItOnlyWithItsOwnColour()
        {
            ServerStandIn server = Open();
            var drawing = UnityEngine.Object.FindObjectOfType<PaintByDrawingController>();
            var doc = (DrawingDocument)Facade.instance.currentModel.activeDocument;
            // The palette from the payload's colour keys, the first one (red) chosen.
            Assert.Equal(new[] { Color.red, Color.blue }, doc.palette.children.Values.Select(c => ((ColorInfo)c).color));
            Layer scratch = doc.layers.GetById(PaintByActivityController.ID_DRAWING_LAYER);

            Tap(drawing, new Vector2(30, 15));
            Assert.False(doc.layers.GetById(1).isPaintedCorrectly);
            Assert.Equal(0f, scratch.texture.GetPixel(30, 15).a);

            Tap(drawing, new Vector2(5, 15));
            Assert.True(doc.layers.GetById(0).isPaintedCorrectly);
            Assert.Equal(Color.red, scratch.texture.GetPixel(5, 15));
            Assert.Equal(0f, scratch.texture.GetPixel(30, 15).a);

            // The side tray's blue button, then the right region.
            App.Tap(UnityEngine.Object.FindObjectsOfType<ColorButton>().Single(b => b.color == Color.blue).gameObject);
            Tap(drawing, new Vector2(30, 15));
            Assert.True(doc.layers.GetById(1).isPaintedCorrectly);
            Assert.Equal(Color.blue, scratch.texture.GetPixel(30, 15));
            Assert.Equal(Color.red, scratch.texture.GetPixel(5, 15));

            // Done (the tray's button, live since the first fill) ends the activity: the end dialog opens, the result goes to the
            // server, the tickets show on the scene's ticket machine, and the level selector, open till then, goes away from it.
            server.SetAnswer("api/user_end_activity", "{ \"success\": true, \"payload\": { \"points\": 5, \"total_points\": 105, \"meta_type\": \"Art\" } }");
            LevelSelectorView selector = OpenLevelSelector();
            App.Tap(App.Find("m_done").gameObject);
            ArtContent.TicketMachineShown("5");
            Assert.StartsWith("[\"77\"", server.Requests.First(r => r.Path == "api/user_end_activity").Form["arguments"]);
            Assert.NotNull(UnityEngine.Object.FindObjectOfType<ArtActivityEndDilaog>());
            App.Run(() => !selector.isShown, "the level selector away");
        }

        [Fact]
        public void ClosingTheEndDialogMakesTheTraysDoneButtonLiveAgain()
        {
            ServerStandIn server = Open();
            Tap(UnityEngine.Object.FindObjectOfType<PaintByDrawingController>(), new Vector2(5, 15));
            server.SetAnswer("api/user_end_activity", "{ \"success\": true, \"payload\": { \"points\": 5, \"total_points\": 105, \"meta_type\": \"Art\" } }");
            Button done = App.Find<Button>("m_done");
            App.Tap(done.gameObject);
            App.Run(() => UnityEngine.Object.FindObjectOfType<ArtActivityEndDilaog>() != null, "the end dialog");
            Assert.False(done.interactable);
            var logged = App.Logged();
            App.Tap(UnityEngine.Object.FindObjectOfType<ArtActivityEndDilaog>().GetComponentsInChildren<Button>(true).First(b => b.name == "m_closeButton").gameObject);
            App.Run(() => done.interactable, "the done button live again");
            Assert.Empty(logged);
        }

        [Fact]
        public void AnotherLevelCancelsTheActivityAndStartsItAgainAtThatLevelsRules()
        {
            ServerStandIn server = Open();
            server.SetAnswer("api/user_cancel_activity", "{ \"success\": true, \"payload\": {} }");
            OpenLevelSelector();
            App.Tap(UnityEngine.Object.FindObjectsOfType<LevelSelectButton>().Single(b => b.level == 2).gameObject);
            App.Run(() => server.Requests.Count(r => r.Path == "api/user_start_activity") == 2, "the second start");

            Assert.StartsWith("[\"77\"", server.Requests.Single(r => r.Path == "api/user_cancel_activity").Form["arguments"]);
            Assert.StartsWith("[\"4321\",\"\",\"2\",", server.Requests.Last(r => r.Path == "api/user_start_activity").Form["arguments"]);

            // Level 2 allows a wrong colour: the region takes it, but does not count as painted correctly.
            App.Run(() => ((PaintByDocument)Facade.instance.currentModel.activeDocument).level.id == 2, "the level 2 picture");
            var doc = (PaintByDocument)Facade.instance.currentModel.activeDocument;
            Tap(UnityEngine.Object.FindObjectOfType<PaintByDrawingController>(), new Vector2(30, 15));
            Assert.Equal(Color.red, doc.layers.GetById(1).color);
            Assert.False(doc.layers.GetById(1).isPaintedCorrectly);

            // The selector's third level, the last the stand-in's start names, gives its board too.
            OpenLevelSelector();
            App.Tap(UnityEngine.Object.FindObjectsOfType<LevelSelectButton>().Single(b => b.level == 3).gameObject);
            App.Run(() => server.Requests.Count(r => r.Path == "api/user_start_activity") == 3, "the third start");
            Assert.StartsWith("[\"4321\",\"\",\"3\",", server.Requests.Last(r => r.Path == "api/user_start_activity").Form["arguments"]);
            App.Run(() => (Facade.instance.currentModel.activeDocument as PaintByDocument)?.level.id == 3, "the level 3 picture");
        }
    }
}
