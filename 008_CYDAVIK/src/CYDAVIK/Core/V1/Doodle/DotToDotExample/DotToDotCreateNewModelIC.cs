/*
 * Creates a new DotToDotExampleModel and ignores the passed model. It initialises the new model
 * through the base class and returns that model's start commands.
 */
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using System.Collections.Generic;

namespace CYDAVIK.Core.V1.Doodle.DotToDotExample {
    public class DotToDotCreateNewModelIC : CreateNewDrawingModelIC {
        protected override List<OutputCommand> Execute(Model oldModel) {
            DotToDotExampleModel dotToDotModel = new DotToDotExampleModel();
            InitDrawingModel(dotToDotModel);

            return dotToDotModel.GetStartModelCommands();
        }
    } 
}
