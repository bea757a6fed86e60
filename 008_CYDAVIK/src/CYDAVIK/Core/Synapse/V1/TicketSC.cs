namespace CYDAVIK.Core.Synapse.V1
{
    /// <summary>
    /// The user's ticket total after the ticket machine has shown an award.
    /// </summary>
    public class TicketSC : SynapseCommand
    {
        public readonly int m_points;

        public TicketSC(int points)
        {
            m_points = points;
        }
    }
}
