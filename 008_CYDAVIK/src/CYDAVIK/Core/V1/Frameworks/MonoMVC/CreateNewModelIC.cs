using System.Collections.Generic;

namespace CYDAVIK.Core.V1.Frameworks.MonoMVC
{
    /// <summary>
    /// Replaces the current model with a new one; subclasses build their own model type. Not kept
    /// in history.
    /// </summary>
    public class CreateNewModelIC : InputCommand
    {
        public override bool IsCommandForHistory()
        {
            return false;
        }

        protected override List<OutputCommand> Execute(Model modelOld)
        {
            return new Model().GetStartModelCommands();
        }
    }
}
