/*
 * A Synapse command with one flag, set when it is built: whether other apps are open.
 */
namespace CYDAVIK.Core.Synapse.V1
{
    public class OfflineLookingAtOtherAppsSC : SynapseCommand
    {
        public bool IsOtherAppsOpen;
        
        public OfflineLookingAtOtherAppsSC(bool isOtherAppOpen)
        {
            IsOtherAppsOpen = isOtherAppOpen;
        }
    }
}
