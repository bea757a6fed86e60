namespace CYDAVIK.Core.Synapse.V1
{
    /// <summary>
    /// Closes every open message window except exceptThisWindow (and the windows under it), when
    /// one is given.
    /// </summary>
    public class HideAllMessageWindowsSC : SynapseCommand
    {
        public readonly Window exceptThisWindow;

        public HideAllMessageWindowsSC(Window exceptThisWindow = null)
        {
            this.exceptThisWindow = exceptThisWindow;
        }
    }
}
