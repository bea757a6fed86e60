using CYDAVIK.Core.Synapse.V1;

namespace CYDAVIK.DalneTia.AppInit
{
    /// <summary>
    /// Progress of the asset download: the kind of asset being loaded now and the loaded share of
    /// it (0 to 1).
    /// </summary>
    public class ChangeAllAssetsDownloadingProgress : SynapseCommand
    {
        public readonly DownloadedAssetType whatAssetTypeLoadedNow;
        public readonly float whatPartIsLoadedOfThisFileType;

        public ChangeAllAssetsDownloadingProgress(DownloadedAssetType whatAssetTypeLoadedNow, float whatPartIsLoadedOfThisFileType)
        {
            this.whatAssetTypeLoadedNow = whatAssetTypeLoadedNow;
            this.whatPartIsLoadedOfThisFileType = whatPartIsLoadedOfThisFileType;
        }
    }
}
