using CYDAVIK.Core.V1.Doodle;

namespace CYDAVIK.Art.V1.PaintingPages
{
    /// <summary>
    /// A colouring page: a drawing document with the layer new strokes go to by default.
    /// </summary>
    public class PaintingPagesDocument : DrawingDocument
    {
        public int defaultDrawingLayerId { get; set; }
    }
}
