/*
 * Input command that carries the keep-aspect-ratio flag and turns it into one
 * FreeDrawScaleAndPositionOC, without reading or changing the model.
 */
using CYDAVIK.ArtActivities.UI;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using System.Collections.Generic;
using UnityEngine;
using CYDAVIK.Core.V1.Settings;

namespace CYDAVIK.Art.V1.FreeDraw
{
    public class FreeDrawScaleAndPositionIC : InputCommand
    {
        public FreeDrawScaleAndPositionIC(bool keepAspectRatio)
        {
            m_keepAspectRatio = keepAspectRatio;
        }

        public bool m_keepAspectRatio { get; set; }

        public override string ToString()
        {
            // Shows the type name and flag, e.g. FreeDrawScaleAndPositionIC:True.
            return string.Format("{0}:{1}", GetType().Name, m_keepAspectRatio);
        }

        protected override List<OutputCommand> Execute(Model modelBase)
        {
            return new List<OutputCommand>() { new FreeDrawScaleAndPositionOC(m_keepAspectRatio) };
        }
    } // end of class FreeDrawScaleAndPositionIC

} // end of namespace CYDAVIK.Art.V1.FreeDraw
