namespace CYDAVIK.Core.Synapse.V1
{
    /// <summary>
    /// Empties the back-button history. A signal with no data.
    /// </summary>
    public class ClearActionStackSC : SynapseCommand
    {
    }
}
