namespace CYDAVIK.Core.Synapse.V1
{
    /// <summary>
    /// Closes one message window at once.
    /// </summary>
    public class HideMessageSC : SynapseCommand
    {
        public readonly Window hideThisWindow;

        public HideMessageSC(Window hideThisWindow)
        {
            this.hideThisWindow = hideThisWindow;
        }
    }
}
