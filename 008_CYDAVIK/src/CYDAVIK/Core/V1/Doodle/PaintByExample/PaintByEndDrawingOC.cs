/*
 * Reports whether the last stroke was accepted; ToString gives e.g. "PaintByEndDrawingOC:True",
 * and Execute leaves the view untouched and returns 0.
 */
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using UnityEngine;

namespace CYDAVIK.Core.V1.Doodle.PaintByExample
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

        private bool isPaintedCorrect { get; set; }

        public override string ToString()
        {
            return $"{GetType().Name}:{isPaintedCorrect}";
        }

        protected override float Execute(View view)
        {
            return 0f;
        }
    }
}
