using System;
using CYDAVIK.Art.V1.PaintingPages;
using CYDAVIK.ArtActivities.UI;
using CYDAVIK.Core.V1.Doodle;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace CYDAVIK.Tests.Art
{
    /// <summary>
    /// The drawing rules on the stand-in's colouring page (40 x 30, clear), picked with the art toolbox: the drawing-mode row starts
    /// on filling, then free colouring, then colouring within the lines.
    /// </summary>
    public class DrawingTests : IDisposable
    {
        public DrawingTests()
        {
            EngineLoop.Reset();
        }

        public void Dispose()
        {
            EngineLoop.Reset();
        }

        static ToolSet m_toolSet => ArtToolBox.Find().GetComponentInChildren<ToolSet>(true);

        static DrawingDocument Document => (DrawingDocument)Facade.instance.currentModel.activeDocument;

        static Color Pixel(int x, int y) => Document.GetActiveLayer().texture.GetPixel(x, y);

        /// <summary>The drawing-mode row moved on <paramref name="steps"/> times, then the tool panel's thick marker.</summary>
        static void Mode(int steps)
        {
            for (int i = 0; i < steps; i++)
            {
                App.Tap(m_toolSet.colorModeNavigationList.nextButton.gameObject);
                EngineLoop.RunFrames(2);
            }
            ArtToolBoxTests.PickTool(ArtToolBox.Find(), 3);
        }

        static void Stroke(int x0, int y0, int x1, int y1) => ArtContent.Stroke(PaintingPagesDrawingController.instance, new Vector2(x0, y0), new Vector2(x1, y1));

        [Fact]
        public void UndoTakesStrokesBackOneAtATimeLastFirst()
        {
            ColouringToolboxTests.Open();
            Mode(1);
            Stroke(5, 5, 30, 5);
            Stroke(5, 25, 30, 25);
            Assert.Equal(1f, Pixel(20, 5).a);
            Assert.Equal(1f, Pixel(20, 25).a);

            App.Tap(m_toolSet.undoButton.gameObject);
            Assert.Equal(0f, Pixel(20, 25).a);
            Assert.Equal(1f, Pixel(20, 5).a);
            App.Tap(m_toolSet.undoButton.gameObject);
            Assert.Equal(0f, Pixel(20, 5).a);
        }

        [Fact]
        public void FillingTakesTheTappedRegionAndStopsAtADrawnLine()
        {
            ColouringToolboxTests.Open();
            // A line down the middle in free colouring, then the row round to filling, and a tap left of the line.
            Mode(1);
            Stroke(20, 0, 20, 29);
            Color line = Pixel(20, 15);
            Mode(2);
            Assert.Equal(DrawingMode.MASKED_FILLING, PaintingPagesDrawingController.instance.drawingMode);
            Stroke(30, 20, 30, 20);
            Assert.Equal(1f, Pixel(35, 25).a);
            Assert.Equal(0f, Pixel(2, 25).a);
            Assert.Equal(line, Pixel(20, 15));
        }
    }
}
