using System.Collections.Generic;

namespace CYDAVIK.Core.V1.Frameworks.MonoMVC
{
    /// <summary>
    /// Starts the activity on the active document: StartActivityOC first, then the model's start
    /// commands for the document. Not kept in history.
    /// </summary>
    public class StartActivityIC : InputCommand
    {
        public override bool IsCommandForHistory()
        {
            return false;
        }

        protected override List<OutputCommand> Execute(Model model)
        {
            var result = new List<OutputCommand>();
            result.Add(new StartActivityOC(model.activeDocument));
            result.AddRange(model.GetStartDocumentCommands());
            return result;
        }
    }
}
