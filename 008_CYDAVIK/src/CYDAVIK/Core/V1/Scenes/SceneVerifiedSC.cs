using CYDAVIK.Core.Synapse.V1;

namespace CYDAVIK.Core.V1.Scenes
{
    /// <summary>
    /// The scene checker's answer for a navigation: the command it checked and whether it passed.
    /// </summary>
    public class SceneVerifiedSC : SynapseCommand
    {
        public readonly NavigationEventRequestedSC command;
        public readonly bool isVerified;

        public SceneVerifiedSC(NavigationEventRequestedSC command, bool isVerified)
        {
            this.command = command;
            this.isVerified = isVerified;
        }
    }
}
