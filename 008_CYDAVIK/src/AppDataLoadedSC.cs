/*
 * Empty command type that AppData sends through Transmitter after a config load attempt.
 */
using CYDAVIK.Core.Synapse.V1;

public class AppDataLoadedSC : SynapseCommand
{
    public AppDataLoadedSC ()
    {
    }
}
