using System.Collections.Generic;
using System.Reflection;

namespace CYDAVIK.Core.V1.Frameworks.MonoMVC
{
    /// <summary>
    /// A request to change the model. Invoke runs it against the model and returns the output
    /// commands the view plays; commands kept in the document history can be undone.
    /// </summary>
    public class InputCommand
    {
        private CommandState m_state = CommandState.NOT_EXECUTED_YET;

        public CommandState state
        {
            get { return m_state; }
        }

        /// <summary>
        /// Runs the command against the model; never returns null.
        /// </summary>
        public List<OutputCommand> Invoke(Model model)
        {
            var result = Execute(model) ?? new List<OutputCommand>();
            m_state = CommandState.EXECUTED;
            return result;
        }

        /// <summary>
        /// Undoes the command; never returns null.
        /// </summary>
        public List<OutputCommand> UnInvoke(Model model)
        {
            var result = UnExecute(model) ?? new List<OutputCommand>();
            m_state = CommandState.UNEXECUTED;
            return result;
        }

        /// <summary>
        /// Commands are recorded in the document history unless they say otherwise.
        /// </summary>
        public virtual bool IsCommandForHistory()
        {
            return true;
        }

        /// <summary>
        /// Lets go of the command for good: engine objects it kept only for undo (executed) or
        /// only for redo (undone) are destroyed.
        /// </summary>
        public void Release()
        {
            if (m_state == CommandState.EXECUTED)
            {
                DestroyMarked(typeof(DestroyImmediateIfCommandReleaseExecuted));
            }
            else if (m_state == CommandState.UNEXECUTED)
            {
                DestroyMarked(typeof(DestroyImmediateIfCommandReleaseUnExecuted));
            }
            m_state = CommandState.RELEASED;
        }

        private void DestroyMarked(System.Type attributeType)
        {
            const BindingFlags flags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;
            foreach (var field in GetType().GetFields(flags))
            {
                if (field.IsDefined(attributeType, true))
                {
                    DestroyValue(field.GetValue(this));
                }
            }
            foreach (var property in GetType().GetProperties(flags))
            {
                if (property.IsDefined(attributeType, true) && property.CanRead)
                {
                    DestroyValue(property.GetValue(this, null));
                }
            }
        }

        private static void DestroyValue(object value)
        {
            var engineObject = value as UnityEngine.Object;
            if (engineObject != null)
            {
                UnityEngine.Object.DestroyImmediate(engineObject);
            }
        }

        protected virtual List<OutputCommand> Execute(Model model)
        {
            return new List<OutputCommand>();
        }

        protected virtual List<OutputCommand> UnExecute(Model model)
        {
            return new List<OutputCommand>();
        }

        public override string ToString()
        {
            return GetType().Name;
        }
    }
}
