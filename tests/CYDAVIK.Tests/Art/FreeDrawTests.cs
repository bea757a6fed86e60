using System;
using System.Linq;
using CYDAVIK.Art.V1.FreeDraw;
using CYDAVIK.Core.V1.Doodle;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using CYDAVIK.Core.V1.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace CYDAVIK.Tests.Art
{
    /// <summary>Free drawing over a reopened picture (20 x 10, green), with the art toolbox's tools; the screen's origin is the picture's centre.</summary>
    public class FreeDrawTests : IDisposable
    {
        FreeDrawDrawingController m_drawing;
        DrawingDocument m_document;

        public FreeDrawTests()
        {
            EngineLoop.Reset();
            Facade.instance.Release();
            new GameObject("Main Camera", typeof(Camera)) { tag = "MainCamera" };
            var ui = new GameObject("UILayer", typeof(RectTransform), typeof(Canvas));
            ui.AddComponent<UILayer>();
            App.Child(ui.transform, "BackButton");
            App.Child(ui.transform, "Board/LayerViewSet").AddComponent<LayerViewSet>();
            m_drawing = App.Child(ui.transform, "Board/Surface").AddComponent<FreeDrawDrawingController>();
            ArtContent.FrameTheScreen(App.Child(ui.transform, "ActiveTool").AddComponent<ActiveToolView>().m_mainCamera);
            GameObject controller = App.Child(ui.transform, "Controller");
            controller.AddComponent<View>();
            var scene = controller.AddComponent<FreeDrawSceneController>();
            controller.AddComponent<DrawingViewBuilder>();
            var picture = new Texture2D(20, 10);
            picture.SetPixels(Enumerable.Repeat(Color.green, 200).ToArray());
            picture.Apply();
            scene.CreateModelAndDocument(picture);
            EngineLoop.RunFrames(3);
            m_document = (DrawingDocument)Facade.instance.currentModel.activeDocument;
        }

        public void Dispose()
        {
            EngineLoop.Reset();
        }

        void Stroke(Vector2 from, Vector2 to)
        {
            var data = new PointerEventData(null) { position = from };
            ActiveToolView.instance.OnPointerDown(data);
            m_drawing.OnPointerDown(data);
            data.position = to;
            ActiveToolView.instance.OnDrag(data);
            m_drawing.OnDrag(data);
            ActiveToolView.instance.OnPointerUp(data);
            m_drawing.OnPointerUp(data);
            EngineLoop.RunFrames(2);
        }

        [Fact]
        public void AStrokeGoesOnTheLayerOverThePictureAndUndoTakesItAway()
        {
            // The picture is the bottom layer; the blank layer over it is the one drawn on.
            Layer picture = m_document.layers.GetById(m_document.layers.GetMinId()), drawing = m_document.GetActiveLayer();
            Assert.Equal(new Vector2(20, 10), new Vector2(m_document.width, m_document.height));
            Assert.NotSame(picture, drawing);

            // The art toolbox's thick marker (draw tools, id 3) in red. (The toolbox's panels are art, left out here.)
            Facade.instance.Run(new SelectToolContainerIC(0));
            Facade.instance.Run(new SelectToolIC(3));
            Facade.instance.Run(new SelectColorIC(0, Color.red));
            EngineLoop.RunFrames(2);
            Stroke(new Vector2(-8, 0), new Vector2(-6, 0));
            Assert.Equal(Color.red, drawing.texture.GetPixel(3, 5));
            Assert.Equal(0f, drawing.texture.GetPixel(19, 5).a);
            Assert.Equal(Color.green, picture.texture.GetPixel(3, 5));

            Facade.instance.Run(new UndoIC());
            Assert.Equal(0f, m_document.GetActiveLayer().texture.GetPixel(3, 5).a);
            Assert.Equal(Color.green, picture.texture.GetPixel(3, 5));
        }
    }
}
