namespace CYDAVIK.Core.Synapse.V1
{
    /// <summary>
    /// Sent by the Transmitter after every command that can be reversed, so the action stack can
    /// record it for the back button.
    /// </summary>
    public class HandleReversableCommandSC : SynapseCommand
    {
        public readonly ISynapseReversalCommand reversableCommand;

        public HandleReversableCommandSC(ISynapseReversalCommand reversableCommand)
        {
            this.reversableCommand = reversableCommand;
        }
    }
}
