using System.Collections.Generic;

namespace CYDAVIK.Core.V1.Frameworks.MonoMVC
{
    /// <summary>
    /// Empties the active document's history, so nothing done so far can be undone.
    /// </summary>
    public class ClearHistoryIC : InputCommand
    {
        public override bool IsCommandForHistory()
        {
            return false;
        }

        protected override List<OutputCommand> Execute(Model model)
        {
            if (model.activeDocument != null)
            {
                model.activeDocument.ReleaseHistory();
            }
            return new List<OutputCommand>();
        }
    }
}
