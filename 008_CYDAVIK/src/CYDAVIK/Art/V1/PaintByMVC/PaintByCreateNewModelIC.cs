/*
 * Input command that builds a new PaintByModel, ignoring the old one. The new model gets a cap of
 * 50 layers, beginner difficulty and a toolbox whose only container, id 0, holds one BucketTool
 * with id 0. The command returns the new model's start commands.
 */
using CYDAVIK.Core.V1.Doodle;
using UnityEngine;
using System.Collections.Generic;
using CYDAVIK.DalneTia.Activities.V1;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;

namespace CYDAVIK.Art.V1.PaintByMVC
{
    public class PaintByCreateNewModelIC : CreateNewDrawingModelIC
    {
        public PaintByCreateNewModelIC()
        {
        }

        protected override List<OutputCommand> Execute(Model oldModel)
        {
            var paintByModel = new PaintByModel();
            paintByModel.maxLayerNumber = 50;
            InitDefaultTool(paintByModel);
            
            paintByModel.difficulty = LevelDifficulty.BEGINER;
            
            return paintByModel.GetStartModelCommands();
        }

        public override void InitDefaultTool(DrawingModel model)
        {
            model.toolbox = new ToolBox();
            ToolContainer tools = new ToolContainer();
            tools.id = 0;
            BucketTool tool = new BucketTool();
            tool.id = 0;
            tools.Add(tool);
            model.toolbox.Add(tools);
            // Must match the id given to the container above, or no container is selected.
            model.toolbox.selectedToolContainerId = 0;
        }
    }
}
