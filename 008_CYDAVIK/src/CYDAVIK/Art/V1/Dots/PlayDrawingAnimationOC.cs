/*
 * Output command carrying the AnimationData of a drawing to play; tick goes to OutputCommand and
 * defaults to 0.
 */
using CYDAVIK.Core.V1.Frameworks.MonoMVC;

namespace CYDAVIK.Art.V1.Dots
{
    public class PlayDrawingAnimationOC : OutputCommand
    {
        public PlayDrawingAnimationOC(AnimationData animationData, int tick = 0) : base(tick)
        {
            this.animationData = animationData;
        }

        public AnimationData animationData { get; set; }
    }
}
