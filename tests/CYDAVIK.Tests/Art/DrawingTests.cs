using CYDAVIK.Core.V1.Doodle;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace CYDAVIK.Tests.Art
{
    public class DrawingTests
    {
        DrawingController m_controller;
        DrawingDocument m_document;

        /// <summary>A 40 x 30 document with one layer, a round brush (tool 0) and a bucket (tool 1), drawn on by a
        /// controller whose surface is centred on the screen's origin: screen (-20, -15) is texture pixel (0, 0).</summary>
        public DrawingTests()
        {
            EngineLoop.Reset();
            var root = new GameObject("root", typeof(RectTransform));
            Facade.instance.Release();
            Facade.instance.SetNewView(root.AddComponent<View>());
            var surface = new GameObject("surface", typeof(RectTransform));
            surface.transform.SetParent(root.transform, false);
            m_controller = surface.AddComponent<DrawingController>();
            root.AddComponent<DrawingViewBuilder>();

            var model = new DrawingModel();
            var tools = new ToolContainer();
            tools.id = 0;
            tools.Add(new CircleBrushTool(0, 6, 1f, false));
            tools.Add(new BucketTool(1, true, 32));
            model.toolbox.Add(tools);
            Facade.instance.SetNewModel(model);
            m_document = DrawingDocument.CreateInstance(40, 30);
            model.activeDocument = m_document;
            Facade.instance.Run(new AddLayerIC());
            Facade.instance.Run(new SelectToolContainerIC(0));
            Facade.instance.Run(new StartActivityIC());
            EngineLoop.RunFrames(3);
        }

        void Use(int tool, Color color)
        {
            Facade.instance.Run(new SelectToolIC(tool));
            Facade.instance.Run(new SelectColorIC(0, color));
            EngineLoop.RunFrames(1);
        }

        void Stroke(Vector2 from, Vector2 to)
        {
            var data = new PointerEventData(null) { position = from };
            m_controller.OnPointerDown(data);
            data.position = to;
            m_controller.OnDrag(data);
            m_controller.OnPointerUp(data);
            EngineLoop.RunFrames(1);
        }

        Color Pixel(int x, int y) => m_document.GetActiveLayer().texture.GetPixel(x, y);

        [Fact]
        public void StrokePaintsTheLayerInTheChosenColourAndUndoRestoresIt()
        {
            Use(0, Color.red);
            Stroke(new Vector2(-10, 0), new Vector2(10, 0));

            Assert.Equal(Color.red, Pixel(20, 15));
            Assert.Equal(0f, Pixel(2, 2).a);
            Assert.Same(m_document.GetActiveLayer().texture, LayerViewSet.instance.GetActiveLayerView().texture);

            Facade.instance.Run(new UndoIC());
            Assert.Equal(0f, Pixel(20, 15).a);
        }

        [Fact]
        public void BucketFillStopsAtADrawnLine()
        {
            Use(0, Color.red);
            Stroke(new Vector2(0, -16), new Vector2(0, 16));
            Use(1, Color.blue);
            Stroke(new Vector2(-15, 0), new Vector2(-15, 0));

            Assert.Equal(Color.blue, Pixel(5, 5));
            Assert.Equal(Color.red, Pixel(20, 15));
            Assert.Equal(0f, Pixel(35, 15).a);
        }

        [Fact]
        public void UndoTakesStrokesBackOneAtATimeLastFirst()
        {
            Use(0, Color.red);
            Stroke(new Vector2(-10, -10), new Vector2(10, -10));
            Use(0, Color.blue);
            Stroke(new Vector2(-10, 10), new Vector2(10, 10));

            Facade.instance.Run(new UndoIC());
            Assert.Equal(0f, Pixel(20, 25).a);
            Assert.Equal(Color.red, Pixel(20, 5));
            Facade.instance.Run(new UndoIC());
            Assert.Equal(0f, Pixel(20, 5).a);
        }

        [Fact]
        public void DrawingWithinTheLinesPaintsOnlyWhereTheMaskLayerIsOpaque()
        {
            // A guide layer opaque on the left half; the stroke goes on the first layer across it.
            int drawn = m_document.GetActiveLayer().id;
            var guide = new Texture2D(40, 30);
            for (int x = 0; x < 40; x++)
                for (int y = 0; y < 30; y++)
                    guide.SetPixel(x, y, x < 20 ? Color.black : Color.clear);
            guide.Apply();
            Facade.instance.Run(new AddLayerIC(guide));
            int mask = m_document.GetActiveLayer().id;
            Facade.instance.Run(new SelectLayerIC(drawn));
            Facade.instance.Run(new SelectDrawingModeIC(DrawingMode.MASKED_DRAWING, mask));
            Use(0, Color.red);
            Stroke(new Vector2(-10, 0), new Vector2(10, 0));

            Assert.Equal(Color.red, Pixel(15, 15));
            Assert.Equal(0f, Pixel(25, 15).a);
        }

        [Fact]
        public void MergingLayersDownKeepsTheUpperLayersPaintOverTheLowerOnesOnWhite()
        {
            Use(0, Color.red);
            Stroke(new Vector2(-10, 0), new Vector2(10, 0));
            var blue = new Texture2D(20, 30);
            blue.SetPixels(System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Repeat(Color.blue, 600)));
            blue.Apply();
            Facade.instance.Run(new AddLayerIC(blue, new Rect(20, 0, 20, 30)));
            EngineLoop.RunFrames(2);

            Layer merged = null;
            Facade.instance.Run(new CYDAVIK.Art.V1.EndDialog.MergeAllLayersDownIC(oc => merged = oc.mergedLayer));
            Assert.Equal(Color.red, merged.texture.GetPixel(15, 15));
            Assert.Equal(Color.blue, merged.texture.GetPixel(25, 15));
            Assert.Equal(Color.white, merged.texture.GetPixel(5, 5));
        }
    }
}
