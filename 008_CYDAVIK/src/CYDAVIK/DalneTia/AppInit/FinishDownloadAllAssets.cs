using CYDAVIK.Core.Synapse.V1;

namespace CYDAVIK.DalneTia.AppInit
{
    /// <summary>
    /// Every asset has been downloaded.
    /// </summary>
    public class FinishDownloadAllAssets : SynapseCommand
    {
    }
}
