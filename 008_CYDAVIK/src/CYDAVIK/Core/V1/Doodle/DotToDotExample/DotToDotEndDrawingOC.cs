/*
 * Output command carrying the two dot indices and whether their connection was accepted. Its
 * Execute leaves the view untouched and returns 0.
 */
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using UnityEngine;

namespace CYDAVIK.Core.V1.Doodle.DotToDotExample{
    public class DotToDotEndDrawingOC : OutputCommand {
        public DotToDotEndDrawingOC() {
        }

        public DotToDotEndDrawingOC(int dotIndexFirst, int dotIndexSecond, bool isConnectedCorrect) {
            this.isConnectedCorrect = isConnectedCorrect;
            this.dotIndexSecond = dotIndexSecond;
            this.dotIndexFirst = dotIndexFirst;
        }

        public int dotIndexFirst { get; set; }
        public int dotIndexSecond { get; set; }
        public bool isConnectedCorrect { get; set; }

        public override string ToString() {
            // Gives text such as DotToDotEndDrawingOC:2,3,True.
            return string.Format("{0}:{1},{2},{3}", GetType().Name, dotIndexFirst, dotIndexSecond, isConnectedCorrect);
        }

        protected override float Execute(View view) {
            return 0;
        }
    }
}
