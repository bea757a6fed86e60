/*
 * Command carrying the navigation request that needs a password, so a handler receives the
 * original request.
 */
using CYDAVIK.Core.Synapse.V1;

namespace CYDAVIK.Core.V1.Scenes
{
    public class LoadSceneRequiresPasswordSC : SynapseCommand
    {
        public NavigationEventRequestedSC m_navigationEventRequestedSC;

        public LoadSceneRequiresPasswordSC(NavigationEventRequestedSC command) { m_navigationEventRequestedSC = command; }
    }
}
