using System;
using System.Collections.Generic;
using System.Linq;
using CYDAVIK.Art.V1.FreeDraw;
using CYDAVIK.ArtActivities.UI;
using CYDAVIK.Core.V1.Doodle;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Core.V1.UI;
using CYDAVIK.DalneTia.Activities.V1;
using Server;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace CYDAVIK.Tests.Art
{
    /// <summary>The art toolbox as free draw opens it when its activity starts (the toolbox controller), and picking from it.</summary>
    public class ArtToolBoxTests : IDisposable
    {
        public ArtToolBoxTests()
        {
            EngineLoop.Reset();
        }

        public void Dispose()
        {
            EngineLoop.Reset();
        }

        [Fact]
        public void FreeDrawOpensTheToolboxAndItsToolAndColourGoToTheModel()
        {
            // A signed-in student (the toolbox asks for its voice-overs in the user's language), then free draw's UI (art) as
            // FreeDrawTests builds it, with the toolbox controller that opens the toolbox when the activity starts.
            App.StartAsStudent();
            Facade.instance.Release();
            new GameObject("Main Camera", typeof(Camera)) { tag = "MainCamera" };
            var ui = new GameObject("UILayer", typeof(RectTransform), typeof(Canvas));
            ui.AddComponent<UILayer>();
            App.Child(ui.transform, "BackButton");
            App.Child(ui.transform, "Board/LayerViewSet").AddComponent<LayerViewSet>();
            App.Child(ui.transform, "Board/Surface").AddComponent<FreeDrawDrawingController>();
            GameObject controller = App.Child(ui.transform, "Controller");
            controller.AddComponent<View>();
            controller.AddComponent<ActivityCameraController>();
            var scene = controller.AddComponent<FreeDrawSceneController>();
            controller.AddComponent<DrawingViewBuilder>();
            controller.AddComponent<FreeDrawToolboxController>();
            scene.CreateModelAndDocument();
            EngineLoop.RunFrames(3);

            ArtToolBox toolbox = ArtToolBox.Find();
            var model = (DrawingModel)Facade.instance.currentModel;
            var doc = (DrawingDocument)model.activeDocument;
            // Initialize: the draw tools' first tool, in the picker's default green.
            Assert.Equal(0, toolbox.currentToolContainer);
            Assert.Equal(0, model.toolbox.GetSelectedToolContainer().selectedToolId);
            Assert.Equal(ColorPicker.DEFAULT_COLOR, doc.primaryColor);

            // The tool panel's third tool, then a red tone of the tool set's colour picker (the buttons the prefab's arrays hold).
            var tools = toolbox.GetComponentInChildren<ToolPanel>(true);
            GameObject[] buttons = Buttons(tools, "m_toolsList", Color.white, Color.white, Color.white);
            tools.OnButtonToolClick(buttons[2]);
            var toolSet = toolbox.GetComponentInChildren<ToolSet>(true);
            var picker = toolSet.GetComponentInChildren<ColorPicker>(true);
            Buttons(picker, "m_colorToneFrames", Color.white, Color.white);
            picker.OnButtonToneClick(Buttons(picker, "m_colorTones", Color.blue, Color.red)[1]);
            EngineLoop.RunFrames(2);
            Assert.Equal(2, model.toolbox.GetSelectedToolContainer().selectedToolId);
            Assert.Equal(2, toolbox.currentSelectTool);
            Assert.Equal(Color.red, doc.primaryColor);
            Assert.Equal(Color.red, toolbox.selectedColor);
        }

        [Fact]
        public void FreeDrawReopensTheSavedPictureItsFileNamesFromTheUserArtRoot()
        {
            // A picture saved as /userart/9.png (20 x 10, green), opened in free draw by its file.
            ServerStandIn server = App.StartAsStudent();
            Facade.instance.Release();
            ArtContent.ServeBundles(server, "none", null);
            server.SetAnswer("api/user_start_user_art_activity", "{ \"success\": true, \"payload\": { \"game_result_id\": 9, \"engine_info\": { \"activity_info\": { \"id\": 6001 }, " +
                "\"content_info\": { \"background_image_path\": \"/9.png\", \"background_music_paths\": [\"music/bg.mp3\"] } } } }");
            server.SetAnswer("9.png", ArtContent.Png(20, 10, Color.green));
            Transmitter.instance.Send(new NavigationEventRequestedSC("FreeDrawMain", new Dictionary<string, string> { { "file", "/userart/9.png" } }));
            App.Run(() => Facade.instance.currentModel != null && Facade.instance.currentModel.activeDocument != null, "free draw's picture");

            // The start names the picture by its path under the user-art root; the picture is the bottom layer, at its own size.
            Assert.StartsWith("[\"freedraw\",\"/9.png\",", server.Requests.Single(r => r.Path == "api/user_start_user_art_activity").Form["arguments"]);
            var doc = (DrawingDocument)Facade.instance.currentModel.activeDocument;
            Assert.Equal(new Vector2(20, 10), new Vector2(doc.width, doc.height));
            Assert.Equal(Color.green, doc.layers.GetById(doc.layers.GetMinId()).texture.GetPixel(3, 5));
        }

        internal static GameObject[] Buttons(Component panel, string field, params Color[] colors)
        {
            GameObject[] buttons = colors.Select((c, i) => { GameObject b = App.Child(panel.transform, field + i); b.AddComponent<Image>().color = c; return b; }).ToArray();
            panel.GetType().GetField(field, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(panel, buttons);
            return buttons;
        }
    }
}
