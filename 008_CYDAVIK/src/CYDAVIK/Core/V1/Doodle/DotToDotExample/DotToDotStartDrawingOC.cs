using CYDAVIK.Core.V1.Frameworks.MonoMVC;

namespace CYDAVIK.Core.V1.Doodle.DotToDotExample{
    /// <summary>
    /// Reports a dot press in auto mode; Execute does nothing itself and returns 0.
    /// </summary>
    public class DotToDotStartDrawingOC : OutputCommand {
        public DotToDotStartDrawingOC() {
        }

        public DotToDotStartDrawingOC(int dotIndex) {
            this.dotIndex = dotIndex;
        }

        public int dotIndex { get; set; }

        public override string ToString() {
            return string.Format("{0}:{1}", GetType().Name, dotIndex);
        }

        protected override float Execute(View view) {
            return 0;
        }
    }
}
