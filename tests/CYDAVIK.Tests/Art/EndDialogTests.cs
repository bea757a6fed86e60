using System;
using System.Linq;
using CYDAVIK.Art.V1.EndDialog;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.DalneTia.Popups;
using CYDAVIK.Core.V1.Doodle;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using CYDAVIK.Core.V1.UI;
using Server;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace CYDAVIK.Tests.Art
{
    /// <summary>The end of a drawing: its dialog merges the layers, saves the picture and makes a puzzle of it.</summary>
    public class EndDialogTests : IDisposable
    {
        public EndDialogTests()
        {
            EngineLoop.Reset();
        }

        public void Dispose()
        {
            EngineLoop.Reset();
        }

        /// <summary>A 40 x 30 one-layer drawing (the screen's origin at its centre) with a red line drawn across its middle.</summary>
        static void DrawARedLine()
        {
            var root = new GameObject("Drawing", typeof(RectTransform));
            Facade.instance.Release();
            Facade.instance.SetNewView(root.AddComponent<View>());
            var controller = App.Child(root.transform, "Surface").AddComponent<DrawingController>();
            root.AddComponent<DrawingViewBuilder>();
            var model = new DrawingModel();
            var tools = new ToolContainer { id = 0 };
            tools.Add(new CircleBrushTool(0, 6, 1f, false));
            model.toolbox.Add(tools);
            Facade.instance.SetNewModel(model);
            model.activeDocument = DrawingDocument.CreateInstance(40, 30);
            foreach (InputCommand command in new InputCommand[] { new AddLayerIC(), new SelectToolContainerIC(0), new StartActivityIC(), new SelectToolIC(0), new SelectColorIC(0, Color.red) })
                Facade.instance.Run(command);
            EngineLoop.RunFrames(3);
            var data = new PointerEventData(null) { position = new Vector2(-15, 0) };
            controller.OnPointerDown(data);
            data.position = new Vector2(15, 0);
            controller.OnDrag(data);
            controller.OnPointerUp(data);
            EngineLoop.RunFrames(2);
        }

        /// <summary>The dialog's prefab (art): its text buttons hold their button on the same object.</summary>
        internal static GameObject EndModal()
        {
            var modal = new GameObject("EndModal", typeof(RectTransform)).AddComponent<ArtActivityEndDilaog>();
            foreach (TextButton button in modal.GetComponentsInChildren<TextButton>(true))
                button.baseButton = button.gameObject.AddComponent<Button>();
            return modal.gameObject;
        }

        [Fact]
        public void TheDialogPrintsAndSavesTheMergedPictureAndMakesAPuzzleOfIt()
        {
            ServerStandIn server = App.StartAsStudent();
            DrawARedLine();
            Resources.RegisterPrefab(ArtActivityEndDilaog.PREFAB_NAME, EndModal);
            UILayer uiLayer = new GameObject("UI", typeof(RectTransform)).AddComponent<UILayer>();
            ArtActivityEndDilaog dialog = ArtActivityEndDilaog.Create(uiLayer, true);
            uiLayer.ShowModal(dialog);
            dialog.Show();
            App.Run(() => ArtActivitySaver.Find() != null && ArtActivitySaver.Find().IsArtReady(), "the merged picture");
            Texture2D picture = ArtActivitySaver.Find().GetArt();
            Assert.Equal(Color.red, picture.GetPixel(20, 15));
            Assert.Equal(Color.red, picture.GetPixel(5, 15));

            // Print hands the picture to the device's printer plug-in; this device has none, so the app says the feature is unavailable.
            OpenPopupSC popup = null;
            Transmitter.instance.AddListener<OpenPopupSC>(c => popup = c);
            App.Find<TextButton>("m_printButton").onClick.Invoke();
            Assert.Equal("POPUP_FEATURE_UNAVAILABLE_DEVICE", popup.m_popup);

            server.SetAnswer("api/save_user_art", "{ \"success\": true, \"payload\": { \"media_id\": \"9\", \"media_path\": \"/userart/9.jpg\" } }");
            App.Find<TextButton>("m_makePuzzleButton").onClick.Invoke();
            App.RunTo("JigsawMain");

            ServerStandIn.Request save = server.Requests.Single(r => r.Path == "api/save_user_art");
            Assert.Matches("name=\"?userart\"?; filename=\"?[0-9]+\\.jpg", save.Body);
            // The puzzle starts from the saved picture (the user-art start with its path under the user-art root, not the activity start).
            App.Run(() => server.Requests.Any(r => r.Path == "api/user_start_user_art_activity"), "the user-art puzzle start");
            Assert.StartsWith("[\"jigsaw\",\"/9.jpg\",", server.Requests.First(r => r.Path == "api/user_start_user_art_activity").Form["arguments"]);
            Assert.DoesNotContain(server.Requests, r => r.Path == "api/user_start_activity");
        }
    }
}
