using CYDAVIK.Core.Synapse.V1;

namespace CYDAVIK.DalneTia.AppInit
{
    /// <summary>
    /// The asset download begins.
    /// </summary>
    public class StartDownloadAllAssets : SynapseCommand
    {
    }
}
