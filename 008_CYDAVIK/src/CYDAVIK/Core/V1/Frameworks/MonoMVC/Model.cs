using System;
using System.Collections.Generic;

namespace CYDAVIK.Core.V1.Frameworks.MonoMVC
{
    /// <summary>
    /// The state an activity works on, with its active document. Input commands run against it
    /// through EvaluateInputCommand.
    /// </summary>
    public class Model : SerializableObject
    {
        [NoSerialization]
        public Document activeDocument { get; set; }

        /// <summary>
        /// Commands that make this model the current one; subclasses add their own set-up.
        /// </summary>
        public virtual List<OutputCommand> GetStartModelCommands()
        {
            var result = new List<OutputCommand>();
            result.Add(new UpdateModelOC(this));
            return result;
        }

        /// <summary>
        /// Commands that show a freshly started document.
        /// </summary>
        public virtual List<OutputCommand> GetStartDocumentCommands()
        {
            return new List<OutputCommand>();
        }

        public virtual Type GetRecomendedDocumentType()
        {
            return typeof(Document);
        }

        /// <summary>
        /// Records the command in the active document's history when it asks for it, then runs it.
        /// </summary>
        public virtual List<OutputCommand> EvaluateInputCommand(InputCommand command)
        {
            if (activeDocument != null && command.IsCommandForHistory())
            {
                activeDocument.AddCommandToHistory(command);
            }
            return command.Invoke(this);
        }
    }
}
