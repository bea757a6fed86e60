/*
 * Output command naming one dot by index, plus an optional tick passed to the base constructor;
 * for index 5, ToString yields DotToDotChangeSingleDotColorOC:5.
 */
using CYDAVIK.Core.V1.Frameworks.MonoMVC;

namespace CYDAVIK.Art.V1.Dots
{
    public class DotToDotChangeSingleDotColorOC : OutputCommand
    {
        public DotToDotChangeSingleDotColorOC() : base() { }

        public DotToDotChangeSingleDotColorOC(int dotIndex, int tick = 0)
            : base(tick)
        {
            this.dotIndex = dotIndex;
        }

        public int dotIndex { get; set; }
     
        public override string ToString()
        {
            return string.Format("{0}:{1}", this.GetType().Name, dotIndex);
        }

        protected override float Execute(View view)
        {
            return 0f;
        }
    }
}
