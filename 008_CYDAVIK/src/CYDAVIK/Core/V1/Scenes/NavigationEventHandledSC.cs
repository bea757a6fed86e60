using CYDAVIK.Classroom.V1;
using CYDAVIK.Core.Synapse.V1;

namespace CYDAVIK.Core.V1.Scenes
{
    /// <summary>
    /// The scene loader accepted a navigation and is about to load it.
    /// </summary>
    public class NavigationEventHandledSC : SynapseCommand
    {
        public readonly string scene;
        public readonly ActivityGroupInfo payload;
        public readonly bool eventHandledSuccessfully;

        public NavigationEventHandledSC(string scene, ActivityGroupInfo payload, bool eventHandledSuccessfully)
        {
            this.scene = scene;
            this.payload = payload;
            this.eventHandledSuccessfully = eventHandledSuccessfully;
        }
    }
}
