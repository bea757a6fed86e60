/*
 * An output command that carries a drawing document; its Execute does nothing on the view and
 * returns 0.
 */
using CYDAVIK.Core.V1.Doodle;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;

namespace CYDAVIK.Art.V1.PaintingPages
{
    public class RelocateTextLayerOC : OutputCommand
    {
        public RelocateTextLayerOC()
        {
        }

        public RelocateTextLayerOC(DrawingDocument doc)
        {
            this.doc = doc;
        }

        public DrawingDocument doc { get; set; }

        public override string ToString()
        {
            return string.Format("{0}", GetType().Name);
        }

        protected override float Execute(View view)
        {
            return 0;
        }
    }
}
