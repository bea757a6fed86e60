/*
 * Output command carrying a board texture; DotToPaintingPagesConverter handles it by starting the
 * change to painting pages, and its own Execute returns 0 without view work.
 */
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using UnityEngine;

namespace CYDAVIK.Art.V1.Dots
{
    public class PrepareToChangeActivityTypeOC : OutputCommand
    {
        public PrepareToChangeActivityTypeOC() { }

        public PrepareToChangeActivityTypeOC(Texture2D boardTexture, int tick = 0)
            : base(tick)
        {
            this.boardTexture = boardTexture;
        }

        public Texture2D boardTexture
        {
            get; set;
        }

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
