using System;
using System.Collections.Generic;
using System.Linq;
using CYDAVIK.Art.V1.EndDialog;
using CYDAVIK.Art.V1.FreeDraw;
using CYDAVIK.ArtActivities.UI;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Core.V1.Doodle;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using Server;
using UnityEngine;
using Xunit;

namespace CYDAVIK.Tests.Art
{
    /// <summary>Free drawing from the start over a reopened picture (saved as /userart/9.png, 20 x 10, green), with the art toolbox.</summary>
    public class FreeDrawTests : IDisposable
    {
        public FreeDrawTests()
        {
            EngineLoop.Reset();
        }

        public void Dispose()
        {
            EngineLoop.Reset();
        }

        /// <summary>From the homepage to free draw over the picture, as the app's navigation opens a saved picture by its file.</summary>
        internal static ServerStandIn Open()
        {
            ServerStandIn server = App.StartAsStudent();
            ArtContent.ServeBundles(server, "none", null);
            server.SetAnswer("api/user_start_user_art_activity", "{ \"success\": true, \"payload\": { \"game_result_id\": 9, \"engine_info\": { \"activity_info\": { \"id\": 6002 }, " +
                "\"content_info\": { \"background_image_path\": \"/9.png\", \"background_music_paths\": [\"/music/bg.mp3\"] } } } }");
            server.SetAnswer("9.png", ArtContent.Png(20, 10, Color.green));
            Transmitter.instance.Send(new NavigationEventRequestedSC("FreeDrawMain", new Dictionary<string, string> { { "file", "/userart/9.png" } }));
            App.Run(() => ArtToolBox.Find() != null && Facade.instance.currentModel != null && Facade.instance.currentModel.activeDocument != null, "free draw's picture and toolbox");
            EngineLoop.RunFrames(3);
            return server;
        }

        internal static void Stroke(Vector2 from, Vector2 to) => ArtContent.Stroke(UnityEngine.Object.FindObjectOfType<FreeDrawDrawingController>(), from, to);

        [Fact]
        public void AStrokeGoesWhereTheFingerIsOverThePictureUndoTakesItAwayAndDoneOpensTheEndDialog()
        {
            ServerStandIn server = Open();
            // The start names the picture by its path under the user-art root; the picture is the bottom layer, at its own size.
            Assert.StartsWith("[\"freedraw\",\"/9.png\",", server.Requests.Single(r => r.Path == "api/user_start_user_art_activity").Form["arguments"]);
            var doc = (DrawingDocument)Facade.instance.currentModel.activeDocument;
            Assert.Equal(new Vector2(20, 10), new Vector2(doc.width, doc.height));
            Layer picture = doc.layers.GetById(doc.layers.GetMinId()), drawing = doc.GetActiveLayer();
            Assert.NotSame(picture, drawing);

            // The toolbox's first tool in its default colour, on the blank layer over the picture, under the finger.
            Stroke(new Vector2(2, 5), new Vector2(6, 5));
            Assert.Equal(ColorPicker.DEFAULT_COLOR, drawing.texture.GetPixel(4, 5));
            Assert.Equal(0f, drawing.texture.GetPixel(15, 5).a);
            Assert.Equal(Color.green, picture.texture.GetPixel(4, 5));

            ToolSet toolSet = ArtToolBox.Find().GetComponentInChildren<ToolSet>(true);
            toolSet.undoButton.onClick.Invoke();
            Assert.Equal(0f, doc.GetActiveLayer().texture.GetPixel(4, 5).a);
            Assert.Equal(Color.green, picture.texture.GetPixel(4, 5));

            Stroke(new Vector2(2, 5), new Vector2(6, 5));
            toolSet.doneButton.onClick.Invoke();
            App.Run(() => UnityEngine.Object.FindObjectOfType<ArtActivityEndDilaog>() != null, "the end dialog");
        }
    }
}
