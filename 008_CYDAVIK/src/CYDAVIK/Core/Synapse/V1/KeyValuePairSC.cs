namespace CYDAVIK.Core.Synapse.V1
{
    /// <summary>
    /// Ticket machine subscription signal; its listeners read no data from it.
    /// </summary>
    public class KeyValuePairSC : SynapseCommand
    {
    }
}
