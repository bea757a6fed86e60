/*
 * Replaces the model with a new TableModel, ignoring the old one, and returns the new model's
 * start commands.
 */
using System.Collections.Generic;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;

namespace CYDAVIK.Core.V1.TableFromsExamples
{
    public class TableCreateNewModelIC : CYDAVIK.Core.V1.Frameworks.MonoMVC.CreateNewModelIC
    {
        public TableCreateNewModelIC()
        {
        }

        protected override List<OutputCommand> Execute(Model modelOld)
        {
            var model = new TableModel();
            return model.GetStartModelCommands();
        }
    }
}
