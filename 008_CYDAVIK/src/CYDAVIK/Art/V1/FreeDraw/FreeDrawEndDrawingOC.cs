/*
 * Output command marking the end of a stroke; its own Execute does nothing, and
 * FreeDrawSceneController listens for it.
 */
using UnityEngine;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using CYDAVIK.Core.V1.UI;
using CYDAVIK.Core.V1.Doodle;

namespace CYDAVIK.Art.V1.FreeDraw
{
    public class FreeDrawEndDrawingOC : OutputCommand
    {
        public FreeDrawEndDrawingOC() { }

        public override string ToString()
        {
            // Prints only the type name, since the command carries no data.
            return string.Format("{0}", GetType().Name);
        }

        protected override float Execute(View view)
        {
            return 0f;
        }
    } // end of class FreeDrawEndDrawingOC

} // end of namespace CYDAVIK.Art.V1.FreeDraw
