using CYDAVIK.Core.V1.Frameworks.MonoMVC;

namespace CYDAVIK.Art.V1.PaintingPages
{
    /// <summary>
    /// A stroke on the colouring page has been committed.
    /// </summary>
    public class PaintingPagesEndDrawingOC : OutputCommand
    {
    }
}
