/*
 * Input command that emits one PaintByPlayColorAudioOC carrying the given color; its UnExecute
 * returns an empty list, so undoing it emits nothing.
 */
using System.Collections.Generic;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using CYDAVIK.Core.V1.Doodle;
using CYDAVIK.DalneTia.Activities.V1;
using UnityEngine;

namespace CYDAVIK.Art.V1.PaintByMVC
{
    public class PaintByPlayColorAudioIC : InputCommand
    {
        protected Color m_color;

		public PaintByPlayColorAudioIC ()
		{
		}

		public PaintByPlayColorAudioIC(UnityEngine.Color color)
        {
            m_color = color;
        }

        protected override List<OutputCommand> Execute(Model modelBase)
        {
            return new List<OutputCommand> ()
            {
                new PaintByPlayColorAudioOC(m_color)
            };
        }

        /// <summary>
        /// Playing audio has nothing to reverse, so undo yields no output commands.
        /// </summary>
        protected override List<OutputCommand> UnExecute(Model modelBase)
        {
            var oc = new List<OutputCommand>();
            return oc;
        }
    }
}
