namespace CYDAVIK.Core.Synapse.V1
{
    /// <summary>
    /// Base of every Synapse command (…SC). A command is a plain message object: the Transmitter
    /// hands it to the listeners registered for its exact runtime type.
    /// </summary>
    public class SynapseCommand
    {
    }
}
