/*
 * Output command that carries whether a layer was painted correctly; its Execute does no view work
 * and returns 0, so the flag only shows through ToString.
 */
using CYDAVIK.Core.V1.Frameworks.MonoMVC;

namespace CYDAVIK.Art.V1.PaintByMVC
{
    public class PaintByEndDrawingOC : OutputCommand
    {
        public PaintByEndDrawingOC()
        {
        }

        public PaintByEndDrawingOC(bool isPaintedCorrect)
        {
            this.isPaintedCorrect = isPaintedCorrect;
        }

        bool isPaintedCorrect { get; set; }

        public override string ToString()
        {
            return string.Format("{0}:{1}", GetType().Name, isPaintedCorrect);
        }

        protected override float Execute(View view)
        {
            return 0f;
        }
    }
}
