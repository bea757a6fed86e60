using System;
using System.Collections.Generic;

namespace CYDAVIK.Core.V1.Frameworks.MonoMVC
{
    /// <summary>
    /// Gives the model a new empty document of its recommended type and starts the activity on it.
    /// Not kept in history.
    /// </summary>
    public class CreateNewDocumentIC : InputCommand
    {
        public override bool IsCommandForHistory()
        {
            return false;
        }

        protected override List<OutputCommand> Execute(Model model)
        {
            var document = (Document)Activator.CreateInstance(model.GetRecomendedDocumentType());
            document.InitHistory();
            model.activeDocument = document;
            return new StartActivityIC().Invoke(model);
        }
    }
}
