using System;
using System.Collections.Generic;
using System.Linq;
using CYDAVIK.Art.V1;
using CYDAVIK.Art.V1.EndDialog;
using CYDAVIK.Art.V1.PaintingPages;
using CYDAVIK.ArtActivities.UI;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Core.V1.Doodle;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using CYDAVIK.DalneTia.Activities.V1;
using CYDAVIK.DalneTia.Popups;
using CYDAVIK.UnityAudio.V1;
using Server;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace CYDAVIK.Tests.Art
{
    /// <summary>The stand-in's colouring page 6002 (40 x 30, one colour guide) from the start, drawn on with the art toolbox.</summary>
    public class ColouringToolboxTests : IDisposable
    {
        public ColouringToolboxTests()
        {
            EngineLoop.Reset();
        }

        public void Dispose()
        {
            EngineLoop.Reset();
        }

        /// <summary>
        /// From the homepage's subject page to the colouring page with its toolbox (the server names the page's scene by its cid).
        /// </summary>
        internal static ServerStandIn Open(Action<ServerStandIn> answers = null)
        {
            ServerStandIn server = ArtContent.FromHomepage("6002", answers);
            App.RunTo("ColoringPagesMain");
            App.Run(() => UnityEngine.Object.FindObjectOfType<ArtToolBox>() != null, "the colouring page's toolbox");
            EngineLoop.RunFrames(3);
            return server;
        }

        static void Stroke(Vector2 from, Vector2 to) => ArtContent.Stroke(PaintingPagesDrawingController.instance, from, to);

        [Fact]
        public void TheToolboxsToolAndColourDrawOnThePageAndItsUndoClearAndDoneWork()
        {
            ServerStandIn server = Open();
            ArtToolBox toolbox = ArtToolBox.Find();
            var doc = (DrawingDocument)Facade.instance.currentModel.activeDocument;
            // The page's size from the offsets, the guide where they place it, the page itself on top and chosen.
            Assert.Equal(new Vector2(40, 30), new Vector2(doc.width, doc.height));
            Layer guide = doc.layers.GetById(doc.layers.GetMinId()), page = doc.GetActiveLayer();
            Assert.Equal(new Rect(5, 5, 10, 10), guide.rect);
            Assert.Equal(Color.white, guide.texture.GetPixel(5, 5));
            Assert.Equal(doc.layers.GetMaxId(), page.id);
            // The board fills the drawing area beside the toolbox (its width, at its middle): the strokes below are drawn on it at that scale.
            var board = (RectTransform)PaintingPagesDrawingController.instance.transform.parent;
            Vector3[] b = new Vector3[4], a = new Vector3[4];
            board.GetWorldCorners(b);
            ((RectTransform)board.parent.Find("DrawingArea")).GetWorldCorners(a);
            Assert.Equal((a[0].x, a[2].x, a[0].y + a[2].y), (b[0].x, b[2].x, b[0].y + b[2].y));
            var toolSet = toolbox.GetComponentInChildren<ToolSet>(true);
            Assert.False(toolbox.doneButtonEnable);

            // Free colouring (the mode after the page's fill mode), the tool panel's thick marker, a red tone of the colour picker.
            App.Tap(toolSet.colorModeNavigationList.nextButton.gameObject);
            ArtToolBoxTests.PickTool(toolbox, 3);
            App.Tap(App.Child(toolSet.transform, "m_buttonPallete"));
            var picker = toolSet.GetComponentInChildren<ColorPicker>(true);
            App.Run(() => picker.gameObject.activeInHierarchy, "the colour picker");
            GameObject tone = ArtToolBoxTests.Buttons(picker, "m_colorTones")[1];
            Color colour = tone.GetComponent<Image>().color;
            App.Tap(tone);
            EngineLoop.RunFrames(2);
            Stroke(new Vector2(5, 15), new Vector2(8, 15));
            Assert.Equal((Color32)colour, (Color32)page.texture.GetPixel(6, 15));
            Assert.Equal(0f, page.texture.GetPixel(35, 15).a);
            Assert.True(toolbox.doneButtonEnable);

            // Undo takes the stroke away; a new one, then clear, empties the page again.
            App.Tap(toolSet.undoButton.gameObject);
            Assert.Equal(0f, doc.GetActiveLayer().texture.GetPixel(6, 15).a);
            Stroke(new Vector2(30, 15), new Vector2(33, 15));
            Assert.Equal((Color32)colour, (Color32)doc.GetActiveLayer().texture.GetPixel(31, 15));
            App.Tap(toolSet.clearButton.gameObject);
            EngineLoop.RunFrames(2);
            Assert.Equal(0f, doc.GetActiveLayer().texture.GetPixel(31, 15).a);

            // Done ends the activity: the end dialog opens, the result goes to the server, and the stand-in's tickets show on the
            // scene's ticket machine; its Play Again starts the page again, blank.
            App.Tap(toolSet.doneButton.gameObject);
            ArtContent.TicketMachineShown("3");
            Assert.StartsWith("[\"7\"", server.Requests.First(r => r.Path == "api/user_end_activity").Form["arguments"]);
            Assert.NotNull(UnityEngine.Object.FindObjectOfType<ArtActivityEndDilaog>());
            CYDAVIK.Tests.Pages.TicketMachineTests.TapPlayAgain();
            App.Run(() => server.Requests.Count(r => r.Path == "api/user_start_activity") == 2, "the page's second start");
            App.Run(() => ArtToolBox.Find() != null && ArtToolBox.Find() != toolbox && Facade.instance.currentModel.activeDocument != doc, "the page again");
            Assert.Null(UnityEngine.Object.FindObjectOfType<ArtActivityEndDilaog>());
        }

        /// <summary>
        /// A layer printed onto the one below it (as the view builder prints typed text; no scene here holds the text panel), then
        /// undone as UndoIC undoes a command (the page's history keeps strokes only, so its undo button never reaches this one): the
        /// same layers, the page's stroke back on it, the layer below as it was.
        /// </summary>
        [Fact]
        public void APrintedLayerIsUndoneWhole()
        {
            Open();
            ToolSet toolSet = ArtToolBox.Find().GetComponentInChildren<ToolSet>(true);
            var doc = (DrawingDocument)Facade.instance.currentModel.activeDocument;
            Layer guide = doc.layers.GetById(doc.layers.GetMinId()), page = doc.GetActiveLayer();
            App.Tap(toolSet.colorModeNavigationList.nextButton.gameObject);
            ArtToolBoxTests.PickTool(ArtToolBox.Find(), 3);
            EngineLoop.RunFrames(2);
            Stroke(new Vector2(0, 1), new Vector2(39, 1));
            Color stroke = page.texture.GetPixel(20, 1);
            Assert.Equal(1f, stroke.a);
            Color[] guideBefore = guide.texture.GetPixels();

            var print = new PrintLayerIC(page.id, guide.id);
            Facade.instance.Run(print);
            Assert.Equal(0f, page.texture.GetPixel(20, 1).a);
            Assert.NotEqual(guideBefore, guide.texture.GetPixels());

            print.UnInvoke(Facade.instance.currentModel);
            print.Release();
            Assert.Equal(2, doc.layers.count);
            Assert.True(page.texture != null);
            Assert.Equal(stroke, page.texture.GetPixel(20, 1));
            Assert.Equal(guideBefore, guide.texture.GetPixels());
        }

        [Fact]
        public void TheDrawingModeRowGoesRoundThePagesModesAndFillingTakesItsOwnTools()
        {
            Open();
            NavigationSwipableScrollList modes = ArtToolBox.Find().GetComponentInChildren<ToolSet>(true).colorModeNavigationList;
            ToolBox tools = ((DrawingModel)Facade.instance.currentModel).toolbox;
            Action<Button> press = b => { App.Tap(b.gameObject); EngineLoop.RunFrames(2); };
            Func<DrawingMode> mode = () => PaintingPagesDrawingController.instance.drawingMode;
            // A page with a colour guide starts filling its regions, with the filling tools.
            Assert.Equal(DrawingMode.MASKED_FILLING, mode());
            Assert.Equal((int)ArtToolBox.ToolContainerState.EXTRA_DRAW_TOOL, tools.selectedToolContainerId);

            // Next: free colouring and colouring within the lines, both with the draw tools; then round to filling again.
            press(modes.nextButton);
            Assert.Equal(DrawingMode.NORMAL, mode());
            Assert.Equal((int)ArtToolBox.ToolContainerState.DRAW_TOOL, tools.selectedToolContainerId);
            press(modes.nextButton);
            Assert.Equal(DrawingMode.MASKED_DRAWING, mode());
            Assert.Equal((int)ArtToolBox.ToolContainerState.DRAW_TOOL, tools.selectedToolContainerId);
            press(modes.nextButton);
            Assert.Equal(DrawingMode.MASKED_FILLING, mode());
            Assert.Equal((int)ArtToolBox.ToolContainerState.EXTRA_DRAW_TOOL, tools.selectedToolContainerId);
            // Back from the first mode goes round to the last.
            press(modes.previousButton);
            Assert.Equal(DrawingMode.MASKED_DRAWING, mode());
        }

        [Fact]
        public void TheToolboxsButtonsSpeakTheirVoiceOversInTheUsersLanguage()
        {
            // The toolbox's voice-overs: the assets under ArtToolBox_<language>, a clip for each of its keys.
            string[] keys = { "lefthanded", "righthanded", "freecoloring", "colorwithinthelines", "colorfill", "blackandwhite", "allcolors", "done", "clear",
                "undo", "brush", "crayon", "eraser", "felttip", "marker", "pencil", "red", "orange", "yellow", "green", "blue", "purple", "brown", "beige" };
            string asked = null;
            Action<ServerStandIn> voices = server =>
            {
                server.SetAnswer("api/unity_get_assets", r => ArtContent.Text(!r.Form["arguments"].Contains("ArtToolBox_") ? "{ \"success\": false }" :
                    "{ \"success\": true, \"payload\": { \"asset_info\": { \"" + (asked = "ArtToolBox_" + r.Form["arguments"].Split(new[] { "ArtToolBox_" }, StringSplitOptions.None)[1].Split('"')[0]) +
                    "\": { " + string.Join(", ", keys.Select(k => "\"" + k + "\": \"/vo/" + k + ".wav\"")) + " } } } }"));
                server.SetAnswer("vo/undo.wav", CYDAVIK.Tests.Books.BookPlayerTests.Narration(1));
            };
            ServerStandIn server = Open(voices);
            App.Run(() => asked != null, "the toolbox's voice-overs asked for");
            Assert.Equal("ArtToolBox_en-US", asked);
            // The toolbox preloads its voice-overs once it has them; the undo button then speaks.
            App.Run(() => server.Requests.Any(r => r.Path == "vo/undo.wav"), "the voice-overs preloaded");
            string undo = ActivityControllerBase.contentUrl + "/vo/undo.wav";
            Assert.False(UnityAudioPlayerController.instance.IsPlaying(undo));
            App.Tap(ArtToolBox.Find().GetComponentInChildren<ToolSet>(true).undoButton.gameObject);
            App.Run(() => UnityAudioPlayerController.instance.IsPlaying(undo), "the undo voice-over");
        }

        [Fact]
        public void AShapeFromTheShapePanelIsSetOnThePageWhereItsFrameStands()
        {
            Open();
            ArtToolBox toolbox = ArtToolBox.Find();
            ToolBox tools = ((DrawingModel)Facade.instance.currentModel).toolbox;
            var doc = (DrawingDocument)Facade.instance.currentModel.activeDocument;
            // The tool row, swiped on to the shapes; the shape panel's square.
            Button next = toolbox.GetComponentInChildren<ToolSet>(true).toolNavigationList.nextButton;
            for (int i = 0; i < 4 && tools.selectedToolContainerId != (int)ArtToolBox.ToolContainerState.SHAPE_TOOL; i++)
            {
                App.Tap(next.gameObject);
                EngineLoop.RunFrames(2);
            }
            Assert.Equal((int)ArtToolBox.ToolContainerState.SHAPE_TOOL, tools.selectedToolContainerId);
            var shapes = toolbox.GetComponentInChildren<ShapePanel>(true);
            App.Tap(ArtToolBoxTests.Buttons(shapes, "m_shapesList")[0]);
            EngineLoop.RunFrames(3);

            // The frame stands in the middle of the page, free drawing blocked meanwhile; set, the square goes on the page there.
            ShapeFrame frame = ShapeFrame.Find();
            Assert.True(PaintingPagesDrawingController.instance.isBlocked);
            Assert.Equal(0f, doc.GetActiveLayer().texture.GetPixel(20, 15).a);
            App.Tap(App.Child(frame.transform, "m_buttonSet"));
            EngineLoop.RunFrames(3);
            Assert.Equal(doc.primaryColor, doc.GetActiveLayer().texture.GetPixel(20, 15));
            Assert.Equal(0f, doc.GetActiveLayer().texture.GetPixel(1, 1).a);
            Assert.True(toolbox.doneButtonEnable);
        }

        [Fact]
        public void ALineFromTheLinePanelGoesStraightFromWhereTheFingerStartsToWhereItLifts()
        {
            Open();
            ArtToolBox toolbox = ArtToolBox.Find();
            ToolBox tools = ((DrawingModel)Facade.instance.currentModel).toolbox;
            var doc = (DrawingDocument)Facade.instance.currentModel.activeDocument;
            // The tool row, swiped on to the lines; the line panel's first line.
            Button next = toolbox.GetComponentInChildren<ToolSet>(true).toolNavigationList.nextButton;
            for (int i = 0; i < 4 && tools.selectedToolContainerId != (int)ArtToolBox.ToolContainerState.LINE_TOOL; i++)
            {
                App.Tap(next.gameObject);
                EngineLoop.RunFrames(2);
            }
            Assert.Equal((int)ArtToolBox.ToolContainerState.LINE_TOOL, tools.selectedToolContainerId);
            var lines = toolbox.GetComponentInChildren<LinePanel>(true);
            App.Tap(ArtToolBoxTests.Buttons(lines, "m_linesList")[0]);
            EngineLoop.RunFrames(2);

            Stroke(new Vector2(5, 15), new Vector2(30, 15));
            Layer page = doc.GetActiveLayer();
            // A thick line: along the row from end to end, not above or below it, nor past its round ends.
            Assert.All(new[] { 5, 18, 30 }, x => Assert.Equal(doc.primaryColor, page.texture.GetPixel(x, 15)));
            Assert.Equal(0f, page.texture.GetPixel(18, 25).a);
            Assert.Equal(0f, page.texture.GetPixel(39, 15).a);
        }

        [Fact]
        public void AStartTheServerRefusesShowsTheErrorPopupAndLoadsNothing()
        {
            OpenPopupSC popup = null;
            ServerStandIn server = ArtContent.FromHomepage("6002", s =>
            {
                s.SetAnswer("api/user_start_activity", "{ \"success\": false, \"payload\": {} }");
                Transmitter.instance.AddListener<OpenPopupSC>(c => popup = c);
            });
            App.Run(() => popup != null, "the error popup");
            Assert.Equal("POPUP_ERROR_OCCURED", popup.m_popup);
            Assert.DoesNotContain(server.Requests, r => r.Path == "api/unity_get_bundles");
        }
    }
}
