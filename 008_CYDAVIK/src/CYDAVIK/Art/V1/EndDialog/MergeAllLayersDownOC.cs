using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using CYDAVIK.Core.V1.Doodle;

/// <summary>
/// Output command carrying the layer produced by merging all drawing layers down.
/// </summary>

namespace CYDAVIK.Art.V1.EndDialog
{
    /// <summary>
    /// Carries the merged layer back; Execute does nothing on the view.
    /// </summary>
    public class MergeAllLayersDownOC : OutputCommand 
    {
        public Layer mergedLayer;

        public MergeAllLayersDownOC()
        {

        }

        public MergeAllLayersDownOC(Layer mergedLayer)
        {
            this.mergedLayer = mergedLayer;
        }

        protected override float Execute(View view)
        {
            return 0;
        }
    }
}
