using UnityEngine;

namespace CYDAVIK.Core.Synapse.V1
{
    /// <summary>
    /// Shows the ticket machine of the current scene with the given data.
    /// </summary>
    public class TicketMachineDataSC : SynapseCommand
    {
        public TicketMachineDataSC(TicketMachineData ticketMachineData, Transform ticketMachineRoot = null)
        {
            TicketMachineData = ticketMachineData;
            this.ticketMachineRoot = ticketMachineRoot;
        }

        public TicketMachineData TicketMachineData { get; private set; }

        /// <summary>
        /// When set, the machine is placed on the manager's own canvas.
        /// </summary>
        public readonly Transform ticketMachineRoot;
    }
}
