/*
 * Tells the view either where the current-dot highlight circle is or whether it is shown. The
 * index constructor sets only dotIndex. The bool constructor sets isActive and marks
 * isStateUpdateNeeded, so a consumer can tell the two requests apart. Execute itself does nothing
 * and returns 0.
 */
using CYDAVIK.Core.V1.Frameworks.MonoMVC;

namespace CYDAVIK.Core.V1.Doodle.DotToDotExample {
    public class UpdateCurrentCircleAroundDotPositionOC : OutputCommand {
        public UpdateCurrentCircleAroundDotPositionOC() {
            dotIndex = 0;
            isActive = true;
        }

        /// <summary>
        /// In this constructor, isActive and isStateUpdateNeeded keep their default of false,
        /// unlike the parameterless constructor, which sets isActive to true.
        /// </summary>
        public UpdateCurrentCircleAroundDotPositionOC(int dotIndex, int tick = 0) : base(tick) {
            this.dotIndex = dotIndex;
        }

        public UpdateCurrentCircleAroundDotPositionOC(bool isActive, int tick = 0) : base(tick) {
            this.isActive = isActive;
            isStateUpdateNeeded = true;
        }

        public int dotIndex { get; set; }

        public bool isStateUpdateNeeded { get; set; }

        public bool isActive { get; set; }

        public override string ToString() {
            // Shows only dotIndex, so visibility requests print their default index.
            return string.Format("{0}:{1}", GetType().Name, dotIndex);
        }

        protected override float Execute(View view) {
            return 0;
        }
    }
}
