using System.Collections.Generic;

namespace CYDAVIK.Core.V1.Frameworks.MonoMVC
{
    /// <summary>
    /// Undoes the last command of the active document's history and releases it; nothing happens
    /// when the history is empty.
    /// </summary>
    public class UndoIC : InputCommand
    {
        public override bool IsCommandForHistory()
        {
            return false;
        }

        protected override List<OutputCommand> Execute(Model model)
        {
            var command = model.activeDocument != null ? model.activeDocument.PopCommandFromHistory() : null;
            if (command == null)
            {
                return new List<OutputCommand>();
            }
            var result = command.UnInvoke(model);
            command.Release();
            return result;
        }
    }
}
