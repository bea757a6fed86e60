using System;
using System.Collections.Generic;
using CYDAVIK.Art.V1.PaintingPages;
using CYDAVIK.Core.V1.Doodle;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using CYDAVIK.Core.V1.UI;
using CYDAVIK.DalneTia.Activities.V1;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace CYDAVIK.Tests.Art
{
    /// <summary>A colouring page from its payload and content bundle: a 40 x 30 page with one colour guide (10 x 10) at (5, 5).</summary>
    public class ColouringPageTests : IDisposable
    {
        const string Payload = "{ \"game_result_id\": 7, \"engine_info\": { \"activity_info\": { \"id\": 6001, \"name\": \"page\" }, " +
            "\"unity_bundle_info\": { \"bundle_paths\": { \"page6001\": \"bundles/page6001\" } }, " +
            "\"content_info\": { \"background_image_path\": \"page.png\", \"color_guide\": [\"sun.png\"] } } }";

        public ColouringPageTests()
        {
            EngineLoop.Reset();
        }

        public void Dispose()
        {
            EngineLoop.Reset();
        }

        [Fact]
        public void ThePageLoadsItsGuidesWhereTheOffsetsPlaceThemAndTakesStrokes()
        {
            Facade.instance.Release();
            new GameObject("Main Camera", typeof(Camera)) { tag = "MainCamera" };
            var ui = new GameObject("UILayer", typeof(RectTransform), typeof(Canvas));
            ui.AddComponent<UILayer>();
            App.Child(ui.transform, "Board/LayerViewSet").AddComponent<LayerViewSet>();
            var drawing = App.Child(ui.transform, "Board/Surface").AddComponent<PaintingPagesDrawingController>();
            ArtContent.FrameTheScreen(App.Child(ui.transform, "ActiveTool").AddComponent<ActiveToolView>().m_mainCamera);
            GameObject controller = App.Child(ui.transform, "Controller");
            controller.AddComponent<View>();
            var scene = controller.AddComponent<PaintingPagesSceneController>();
            controller.AddComponent<DrawingViewBuilder>();
            AssetBundle bundle = AssetBundle.LoadFromMemory(ArtContent.Zip(new Dictionary<string, byte[]>
            {
                { "page.png", ArtContent.Png(40, 30, Color.clear) }, { "sun.png", ArtContent.Png(10, 10, Color.yellow) },
                { "offsets.json", ArtContent.Text("{ \"OriginalSize\": { \"x\": 40, \"y\": 30 }, \"page\": { \"x\": 0, \"y\": 0 }, \"sun\": { \"x\": 5, \"y\": 5 } }") },
            }));
            scene.CreateModelAndDocumentUsingJSON(JsonConvert.DeserializeObject<StartPaintingActivityPayload>(Payload), bundle);
            EngineLoop.RunFrames(3);

            var doc = (DrawingDocument)Facade.instance.currentModel.activeDocument;
            // The page's size from the offsets, the guide where they place it, the page itself on top and chosen.
            Assert.Equal(new Vector2(40, 30), new Vector2(doc.width, doc.height));
            Layer guide = doc.layers.GetById(doc.layers.GetMinId()), page = doc.GetActiveLayer();
            Assert.Equal(new Rect(5, 5, 10, 10), guide.rect);
            Assert.Equal(Color.yellow, guide.texture.GetPixel(5, 5));
            Assert.Equal(doc.layers.GetMaxId(), page.id);

            // A stroke with the art toolbox's thick marker in the page's last starting colour (blue).
            Facade.instance.Run(new SelectToolContainerIC(0));
            Facade.instance.Run(new SelectToolIC(3));
            EngineLoop.RunFrames(2);
            var data = new PointerEventData(null) { position = new Vector2(-15, 0) };
            ActiveToolView.instance.OnPointerDown(data);
            drawing.OnPointerDown(data);
            data.position = new Vector2(-12, 0);
            ActiveToolView.instance.OnDrag(data);
            drawing.OnDrag(data);
            ActiveToolView.instance.OnPointerUp(data);
            drawing.OnPointerUp(data);
            EngineLoop.RunFrames(2);
            Assert.Equal(Color.blue, page.texture.GetPixel(6, 15));
            Assert.Equal(0f, page.texture.GetPixel(35, 15).a);
        }
    }
}
