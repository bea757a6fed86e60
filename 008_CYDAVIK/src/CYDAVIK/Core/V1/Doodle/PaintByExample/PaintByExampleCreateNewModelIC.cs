/*
 * Creates a fresh numbered-painting model from code, with a 100-layer limit, beginner difficulty
 * and a built-in toolbox, and returns the new model's start commands. The toolbox has four
 * containers with ids 0 to 3. Each holds the same ten tools with ids 0 to 9 in the same order, so
 * a tool id picks the same kind of tool in every container.
 */
using System.Collections.Generic;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;

namespace CYDAVIK.Core.V1.Doodle.PaintByExample
{
    public class PaintByExampleCreateNewModelIC : CreateNewDrawingModelIC
    {
        public PaintByExampleCreateNewModelIC()
        {
        }

        /// <summary>
        /// oldModel is ignored; everything returned comes from the new model.
        /// </summary>
        protected override List<OutputCommand> Execute(Model oldModel)
        {
            var model = new PaintByExampleModel();
            model.maxLayerNumber = 100;
            InitDefaultTool(model);
            model.difficulty = LevelDifficulty.BEGINER;
            return model.GetStartModelCommands();
        }

        public override void InitDefaultTool(DrawingModel model)
        {
            // Assigning a new ToolBox discards any containers the model already had.
            model.toolbox = new ToolBox();
            
            {
                var tools = new ToolContainer();
                tools.id = 0;
                model.toolbox.Add(tools);
                tools.Add(new PencilTool(0, 1));
                tools.Add(new CircleBrushTool(1, 30, 0.5f, false));
                tools.Add(new EraserTool(2, 32, 0.5f));
                tools.Add(new CircleBrushTool(3, 50, 1f, true));
                tools.Add(new LineTool(4, 5, 1f));
                tools.Add(new RectTool(5, 2));
                // Bucket (id 6) and stamp (id 7) settings are identical in every container; id 6
                // is the tool PaintByExampleModel selects at document start.
                tools.Add(new BucketTool(6, true, 32));
                tools.Add(new StampTool(7, 32));
                tools.Add(new DropperTool(8, 2));
                // Only the sixth star argument varies between containers, rising 3, 4, 5, 6 with
                // the container id.
                tools.Add(new StarTool(9, 5, 0.31415927f, false, false, 3, 0.4f, 1f));
            }
            
            {
                var tools = new ToolContainer();
                tools.id = 1;
                model.toolbox.Add(tools);
                tools.Add(new PencilTool(0, 3));
                tools.Add(new CircleBrushTool(1, 60, 0.75f, false));
                tools.Add(new EraserTool(2, 64, 0.5f));
                tools.Add(new CircleBrushTool(3, 100, 1f, true));
                tools.Add(new LineTool(4, 10, 1f));
                tools.Add(new RectTool(5, 8));
                tools.Add(new BucketTool(6, true, 32));
                tools.Add(new StampTool(7, 32));
                tools.Add(new DropperTool(8, 32));
                tools.Add(new StarTool(9, 5, 0.31415927f, false, false, 4, 0.4f, 1f));
            }
            {
                var tools = new ToolContainer();
                tools.id = 2;
                model.toolbox.Add(tools);
                tools.Add(new PencilTool(0, 3));
                tools.Add(new CircleBrushTool(1, 15, 0.75f, false));
                tools.Add(new EraserTool(2, 16, 0.5f));
                tools.Add(new CircleBrushTool(3, 100, 1f, true));
                tools.Add(new LineTool(4, 2, 1f));
                tools.Add(new RectTool(5, 8));
                tools.Add(new BucketTool(6, true, 32));
                tools.Add(new StampTool(7, 32));
                tools.Add(new DropperTool(8, 32));
                tools.Add(new StarTool(9, 5, 0.31415927f, false, false, 5, 0.4f, 1f));
            }
            {
                var tools = new ToolContainer();
                tools.id = 3;
                model.toolbox.Add(tools);
                tools.Add(new PencilTool(0, 3));
                tools.Add(new CircleBrushTool(1, 5, 1.75f, false));
                tools.Add(new EraserTool(2, 8, 0.5f));
                tools.Add(new CircleBrushTool(3, 100, 1f, true));
                tools.Add(new LineTool(4, 1, 1f));
                tools.Add(new RectTool(5, 1));
                tools.Add(new BucketTool(6, true, 32));
                tools.Add(new StampTool(7, 32));
                tools.Add(new DropperTool(8, 1));
                tools.Add(new StarTool(9, 5, 0.31415927f, false, false, 6, 0.4f, 1f));
            }
        }
    }
}
