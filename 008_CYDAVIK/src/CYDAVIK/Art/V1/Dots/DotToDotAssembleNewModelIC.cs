/*
 * Builds a fresh DotToDotModel: InitDrawingModel does the base set-up, then the line interval is
 * set to 0.3 seconds and the line colour to black, and the model's start commands are returned.
 * Unlike DotToDotCreateNewModelIC, it assigns no level list.
 */
using System.Collections.Generic;

using UnityEngine;
using CYDAVIK.ArtActivities.UI;
using CYDAVIK.Core.V1.Doodle;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;

namespace CYDAVIK.Art.V1.Dots
{
    public class DotToDotAssembleNewModelIC : CreateNewDrawingModelArtToolboxIC
    {
        private const float DRAWING_LINE_TIME = 0.3f;

        protected override List<OutputCommand> Execute(Model oldModel)
        {
            DotToDotModel dtdModel = new DotToDotModel();

            InitDrawingModel(dtdModel);

            dtdModel.drawingLineTimeInterval = DRAWING_LINE_TIME;
            dtdModel.lineColor = Color.black;

            return dtdModel.GetStartModelCommands();
        }
    }
}
