using System.Collections.Generic;

namespace CYDAVIK.Core.V1.Frameworks.MonoMVC
{
    /// <summary>
    /// The data a model works on. It keeps the history of executed input commands for undo.
    /// </summary>
    public class Document : SerializableObject
    {
        [NoSerialization]
        public List<InputCommand> history { get; set; }

        /// <summary>
        /// Starts an empty history, releasing the commands of the old one.
        /// </summary>
        public void InitHistory()
        {
            ReleaseHistory();
            history = new List<InputCommand>();
        }

        public void AddCommandToHistory(InputCommand command)
        {
            if (history == null)
            {
                history = new List<InputCommand>();
            }
            history.Add(command);
        }

        /// <summary>
        /// The last command of the history, taken out of it; null when the history is empty.
        /// </summary>
        public InputCommand PopCommandFromHistory()
        {
            if (history == null || history.Count == 0)
            {
                return null;
            }
            var command = history[history.Count - 1];
            history.RemoveAt(history.Count - 1);
            return command;
        }

        public void ReleaseHistory()
        {
            if (history == null)
            {
                return;
            }
            foreach (var command in history)
            {
                command.Release();
            }
            history.Clear();
        }
    }
}
