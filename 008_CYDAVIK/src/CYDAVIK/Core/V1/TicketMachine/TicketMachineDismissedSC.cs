using CYDAVIK.Core.Synapse.V1;

namespace CYDAVIK.Core.V1.TicketMachine
{
    /// <summary>
    /// The ticket machine was closed, and by which button.
    /// </summary>
    public class TicketMachineDismissedSC : SynapseCommand
    {
        public enum TM_Mode
        {
            CONTINUE
        }

        public readonly TM_Mode mode;

        public TicketMachineDismissedSC(TM_Mode mode)
        {
            this.mode = mode;
        }
    }
}
