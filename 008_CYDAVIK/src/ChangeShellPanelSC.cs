using CYDAVIK.Core.Synapse.V1;

/// <summary>
/// Shows or hides the shell panel (the app's navigation bar).
/// </summary>
public class ChangeShellPanelSC : SynapseCommand
{
    public readonly bool isActive;

    public ChangeShellPanelSC(bool isActive)
    {
        this.isActive = isActive;
    }
}
