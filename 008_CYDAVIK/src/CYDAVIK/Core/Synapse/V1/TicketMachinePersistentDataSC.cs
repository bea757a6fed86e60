namespace CYDAVIK.Core.Synapse.V1
{
    /// <summary>
    /// Shows the ticket machine that is kept across scenes (webview activities).
    /// </summary>
    public class TicketMachinePersistentDataSC : SynapseCommand
    {
        public TicketMachinePersistentDataSC(TicketMachineData ticketMachineData)
        {
            TicketMachineData = ticketMachineData;
        }

        public TicketMachineData TicketMachineData { get; private set; }
    }
}
