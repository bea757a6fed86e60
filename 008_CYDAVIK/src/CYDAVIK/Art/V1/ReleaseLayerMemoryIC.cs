/*
 * Input command that frees drawing memory. It clears the active drawing document's layers and
 * history when each exists, then has the model release its tools. It returns an empty output
 * command list.
 */
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using System.Collections.Generic;
using CYDAVIK.Core.V1.Doodle;

namespace CYDAVIK.Art.V1
{
    public class ReleaseLayerMemoryIC : InputCommand
    {
        protected override List<OutputCommand> Execute(Model model)
        {
            DrawingDocument ddoc = model.activeDocument as DrawingDocument;

            if (ddoc != null)
            {
                if (ddoc.layers != null)
                {
                    ddoc.layers.Clear();
                }

                if (ddoc.history != null)
                {
                    ddoc.history.Clear();
                }
            }

            DrawingModel dModel = model as CYDAVIK.Core.V1.Doodle.DrawingModel;
            dModel.ReleaseTools();

            return new List<OutputCommand>();
        }
    }
}
