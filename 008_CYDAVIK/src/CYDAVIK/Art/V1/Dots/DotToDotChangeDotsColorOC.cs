/*
 * Output command carrying two dot indices, plus an optional tick passed to the base OutputCommand.
 * ToString joins the type name and both indices, so new DotToDotChangeDotsColorOC(3, 4) prints
 * DotToDotChangeDotsColorOC:3:4.
 */
using CYDAVIK.Core.V1.Frameworks.MonoMVC;

namespace CYDAVIK.Art.V1.Dots
{
    public class DotToDotChangeDotsColorOC : OutputCommand
    {
        public DotToDotChangeDotsColorOC() : base() { }

        public DotToDotChangeDotsColorOC(int firstDotIndex, int secondDotIndex, int tick = 0)
            : base(tick)
        {
            this.firstDotIndex = firstDotIndex;
            this.secondDotIndex = secondDotIndex;
        }

        public int firstDotIndex { get; set; }
        public int secondDotIndex { get; set; }

        public override string ToString()
        {
            return string.Format("{0}:{1}:{2}", this.GetType().Name, firstDotIndex, secondDotIndex);
        }

        protected override float Execute(View view)
        {
            return 0f;
        }
    }
}
