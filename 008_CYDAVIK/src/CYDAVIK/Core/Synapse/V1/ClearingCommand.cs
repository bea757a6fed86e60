using System;

namespace CYDAVIK.Core.Synapse.V1
{
    /// <summary>
    /// Removes the newest action stack entries of ClearType (e.g. pending ShowMessageSC entries).
    /// It is never stacked itself, and reversing it does nothing.
    /// </summary>
    public class ClearingCommand : SynapseCommand, ISynapseReversalCommand, IClearingCommand
    {
        public ClearingCommand(Type clearType)
        {
            ClearType = clearType;
        }

        public bool ShouldClear
        {
            get { return true; }
        }

        public Type ClearType { get; private set; }

        public void ReverseThisCommand()
        {
        }
    }
}
