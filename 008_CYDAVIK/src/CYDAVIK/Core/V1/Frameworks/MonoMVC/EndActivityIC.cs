using System.Collections.Generic;

namespace CYDAVIK.Core.V1.Frameworks.MonoMVC
{
    /// <summary>
    /// Ends the activity on the active document. Not kept in history.
    /// </summary>
    public class EndActivityIC : InputCommand
    {
        public override bool IsCommandForHistory()
        {
            return false;
        }

        protected override List<OutputCommand> Execute(Model model)
        {
            var result = new List<OutputCommand>();
            result.Add(new EndActivityOC(model != null ? model.activeDocument : null));
            return result;
        }
    }
}
