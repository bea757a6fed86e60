/*
 * Output command that carries the keep-aspect-ratio flag to views; its Execute does nothing, and
 * FreeDrawScaleAndPosition listens for it.
 */
using CYDAVIK.Core.V1.Frameworks.MonoMVC;

namespace CYDAVIK.Art.V1.FreeDraw
{
    public class FreeDrawScaleAndPositionOC : OutputCommand
    {
        public FreeDrawScaleAndPositionOC()
        {
        }

        /// <summary>
        /// tick goes to the base OutputCommand and defaults to 0.
        /// </summary>
        public FreeDrawScaleAndPositionOC(bool keepAspectRatio, int tick = 0) : base(tick)
        {
            m_keepAspectRatio = keepAspectRatio;
        }
        
        public bool m_keepAspectRatio { get; set; }

        public override string ToString()
        {
            return string.Format("{0}:{1}", GetType().Name, m_keepAspectRatio);
        }

        protected override float Execute(View view)
        {
            return 0f;
        }
    } // end of class FreeDrawScaleAndPositionOC

} // end of namespace CYDAVIK.Art.V1.FreeDraw
