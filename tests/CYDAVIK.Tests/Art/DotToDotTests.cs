using System.Linq;
using CYDAVIK.Art.V1.Dots;
using CYDAVIK.Core.V1.Doodle;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using UnityEngine;
using Xunit;

namespace CYDAVIK.Tests.Art
{
    /// <summary>The dot-to-dot rule: a line counts only from the current dot to the next one, and the last one turns the picture into
    /// a colouring page.</summary>
    public class DotToDotTests
    {
        [Fact]
        public void OnlyTheLineToTheNextDotConnectsAndTheLastDotTurnsThePictureIntoColouring()
        {
            EngineLoop.Reset();
            var doc = new DotToDotDocument { width = 20, height = 20, layers = new LayerContainer(), dots = new DotInfoContainer() };
            doc.dots.TestInit();
            doc.ResetCurrentDotIndex();
            var model = new DotToDotModel { activeDocument = doc };
            new AddLayerIC(Layer.CreateMonoColorTexture(20, 20, Color.clear)).Invoke(model);
            var rect = new Rect(0, 0, 20, 20);
            System.Func<int, int, Texture2D, OutputCommand[]> line = (from, to, drawn) =>
                new DotToDotEndDrawingIC(from, to, drawn, doc.selectedLayerId, rect, rect).Invoke(model).ToArray();

            // From the first dot to the third: not connected, the layer keeps its picture.
            Texture2D before = doc.GetActiveLayer().texture;
            OutputCommand[] skipped = line(0, 2, new Texture2D(20, 20));
            Assert.False(((DotToDotEndDrawingOC)skipped.Single()).isConnectedCorrect);
            Assert.Equal(0, doc.currentDotIndex);
            Assert.Same(before, doc.GetActiveLayer().texture);

            // Dot after dot: each line is kept and the current dot moves on; the line into the last dot ends the drawing.
            for (int dot = 0; dot < 3; dot++)
            {
                var drawn = new Texture2D(20, 20);
                OutputCommand[] connected = line(dot, dot + 1, drawn);
                Assert.True(connected.OfType<DotToDotEndDrawingOC>().Single().isConnectedCorrect);
                Assert.Same(drawn, doc.GetActiveLayer().texture);
                Assert.Empty(connected.OfType<PrepareToChangeActivityTypeOC>());
            }
            Assert.Equal(3, doc.currentDotIndex);
            OutputCommand[] last = line(3, 4, new Texture2D(20, 20));
            Assert.Single(last.OfType<PrepareToChangeActivityTypeOC>());
            Assert.True(last.OfType<BlockDrawingInputOC>().Single().isBlocked);
        }
    }
}
