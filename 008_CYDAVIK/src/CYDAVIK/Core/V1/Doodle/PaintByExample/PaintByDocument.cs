/*
 * Drawing document that also holds the numbered regions checked during painting.
 */
namespace CYDAVIK.Core.V1.Doodle.PaintByExample
{
    public class PaintByDocument : DrawingDocument
    {
        public PaintByElementContainer elements { get; set; }
    }
}
