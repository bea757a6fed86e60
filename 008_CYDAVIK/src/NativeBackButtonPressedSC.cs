using CYDAVIK.Core.Synapse.V1;

/// <summary>
/// The device back button (Escape) was pressed. The top window or the action stack acts on it.
/// </summary>
public class NativeBackButtonPressedSC : SynapseCommand
{
}
