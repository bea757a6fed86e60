namespace CYDAVIK.Core.Synapse.V1
{
    /// <summary>
    /// The ticket machine's Play Again button: the running activity restarts.
    /// </summary>
    public class PlayAgainSC : SynapseCommand
    {
    }
}
