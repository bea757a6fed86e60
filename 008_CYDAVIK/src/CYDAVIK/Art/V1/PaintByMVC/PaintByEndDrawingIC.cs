/*
 * Input command run when a drawing gesture ends on a layer. It does nothing for the layer with the
 * highest id or for a layer already painted correctly. If the current color equals the level's
 * correct color for that layer, it fills the layer and plays that color's audio. Otherwise it
 * recolors the layer only when the level allows incorrect fills. Nested commands are invoked at
 * once, and their output commands are appended.
 */
using CYDAVIK.Core.V1.Doodle;
using System.Collections.Generic;
using CYDAVIK.DalneTia.Activities.V1;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using UnityEngine;

namespace CYDAVIK.Art.V1.PaintByMVC
{
    public class PaintByEndDrawingIC : InputCommand
    {
        public PaintByEndDrawingIC()
        {
        }

        public PaintByEndDrawingIC(int targetLayerId)
        {
            this.targetLayerId = targetLayerId;
        }

        public int targetLayerId { get; set; }

        protected override List<OutputCommand> Execute(Model model)
        {
            var doc = model.activeDocument as PaintByDocument;
            var ocs = new List<OutputCommand>();
            var levelInfo = doc.GetCurrentLevel();
            if (targetLayerId == doc.layers.GetMaxId())
            {
                return ocs;
            }
            var layer = doc.layers.GetById(targetLayerId);
            var correctColor = levelInfo.GetLayerCorrectColor(targetLayerId);
            if (layer.isPaintedCorrectly)
            {
                return ocs;
            }
            if (correctColor == doc.primaryColor)
            {
                // The fill comes before the audio, so their output commands keep that order in the
                // list.
                ocs.AddRange(new ChangeLayerByColorFillingIC(targetLayerId, doc.primaryColor).Invoke(model));
                ocs.AddRange(new PaintByPlayColorAudioIC(correctColor).Invoke(model));
            }
            else if (levelInfo.allowIncorrect)
            {
                // With allowIncorrect false, a wrong color leaves the layer untouched and the list
                // empty.
                ocs.AddRange(new ChangeLayerColorIC(targetLayerId, doc.primaryColor).Invoke(model));
            }

            return ocs;
        }
    }
}
