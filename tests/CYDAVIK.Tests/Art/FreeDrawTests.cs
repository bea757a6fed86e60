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
    /// <summary>Free drawing from the start over the stand-in's saved picture (/userart/saved/1.png, 40 x 40, white), with the art toolbox.</summary>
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

        /// <summary>From the homepage's subject page to free draw: its My Picture (6004) opens the saved picture by its file, its Free Draw
        /// (6003) a blank page.</summary>
        internal static ServerStandIn Open(string cid = "6004")
        {
            ServerStandIn server = ArtContent.FromHomepage(cid);
            App.RunTo("FreeDrawMain");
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
            Assert.StartsWith("[\"freedraw\",\"/saved/1.png\",", server.Requests.Single(r => r.Path == "api/user_start_user_art_activity").Form["arguments"]);
            Assert.Contains(server.Requests, r => r.Path == "saved/1.png");
            var doc = (DrawingDocument)Facade.instance.currentModel.activeDocument;
            Assert.Equal(new Vector2(40, 40), new Vector2(doc.width, doc.height));
            Layer picture = doc.layers.GetById(doc.layers.GetMinId()), drawing = doc.GetActiveLayer();
            Assert.NotSame(picture, drawing);

            // The toolbox's first tool in its default colour, on the blank layer over the picture, under the finger.
            Stroke(new Vector2(2, 5), new Vector2(6, 5));
            Assert.Equal(ColorPicker.DEFAULT_COLOR, drawing.texture.GetPixel(4, 5));
            Assert.Equal(0f, drawing.texture.GetPixel(15, 5).a);
            Assert.Equal(Color.white, picture.texture.GetPixel(4, 5));

            ToolSet toolSet = ArtToolBox.Find().GetComponentInChildren<ToolSet>(true);
            App.Tap(toolSet.undoButton.gameObject);
            Assert.Equal(0f, doc.GetActiveLayer().texture.GetPixel(4, 5).a);
            Assert.Equal(Color.white, picture.texture.GetPixel(4, 5));

            Stroke(new Vector2(2, 5), new Vector2(6, 5));
            App.Tap(toolSet.doneButton.gameObject);
            App.Run(() => UnityEngine.Object.FindObjectOfType<ArtActivityEndDilaog>() != null, "the end dialog");
        }
    }
}
