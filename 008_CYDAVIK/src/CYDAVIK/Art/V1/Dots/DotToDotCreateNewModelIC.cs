/*
 * Creates and initialises a DotToDotModel, gives it a fixed level list, sets a 0.3-second line
 * interval and black lines, and returns the model's start commands. LevelInfoLoad builds a new
 * container on each call, with indices 0 to 3 covering each true/false combination of LevelInfo's
 * two flags.
 */
using System.Collections.Generic;

using UnityEngine;
using CYDAVIK.ArtActivities.UI;
using CYDAVIK.Core.V1.Doodle;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;

namespace CYDAVIK.Art.V1.Dots
{
    public class DotToDotCreateNewModelIC : CreateNewDrawingModelArtToolboxIC
    {

        private const float DRAWING_LINE_TIME = 0.3f;

        protected override List<OutputCommand> Execute(Model oldModel)
        {
            DotToDotModel dtdModel = new DotToDotModel();

            InitDrawingModel(dtdModel);
            dtdModel.levels = LevelInfoLoad();
            
            dtdModel.drawingLineTimeInterval = DRAWING_LINE_TIME;
            dtdModel.lineColor = Color.black;

            return dtdModel.GetStartModelCommands();
        }

        public LevelInfoContainer LevelInfoLoad()
        {
            //Mock data
            LevelInfoContainer levelInfos = new LevelInfoContainer();
            levelInfos.Add(new LevelInfo(0, true, true));
            levelInfos.Add(new LevelInfo(1, true, false));
            levelInfos.Add(new LevelInfo(2, false, true));
            levelInfos.Add(new LevelInfo(3, false, false));
            return levelInfos;
        }
    }
}
