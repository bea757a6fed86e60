using CYDAVIK.Core.Synapse.V1;

namespace CYDAVIK.Core.V1.Scenes
{
    /// <summary>
    /// Asks the scene checker whether the navigation may go ahead; the answer comes back as a
    /// SceneVerifiedSC.
    /// </summary>
    public class CheckSceneSC : SynapseCommand
    {
        public readonly NavigationEventRequestedSC command;

        public CheckSceneSC(NavigationEventRequestedSC command)
        {
            this.command = command;
        }
    }
}
