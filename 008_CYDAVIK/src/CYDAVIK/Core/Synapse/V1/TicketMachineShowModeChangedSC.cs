namespace CYDAVIK.Core.Synapse.V1
{
    /// <summary>
    /// The ticket machine is about to show, has shown or has hidden.
    /// </summary>
    public class TicketMachineShowModeChangedSC : SynapseCommand
    {
        public enum ShowModeEnum
        {
            BeforeShow,
            Show,
            Hide
        }

        public readonly ShowModeEnum showMode;

        public TicketMachineShowModeChangedSC(ShowModeEnum showMode)
        {
            this.showMode = showMode;
        }
    }
}
