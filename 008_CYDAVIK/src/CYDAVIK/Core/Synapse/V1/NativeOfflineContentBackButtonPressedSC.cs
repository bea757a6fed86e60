namespace CYDAVIK.Core.Synapse.V1
{
    /// <summary>
    /// The device back button pressed on the offline content scene, sent instead of
    /// NativeBackButtonPressedSC there.
    /// </summary>
    public class NativeOfflineContentBackButtonPressedSC : SynapseCommand
    {
    }
}
