/*
 * Bundle manifest exposed as IAssetManifest, adding nothing of its own.
 */
using CYDAVIK.Core.Bundles.V1B;
using CYDAVIK.Store.IOC.Interface;

namespace CYDAVIK.Shopping.V1
{
	public class AssetManifest : BundleManifest, IAssetManifest
	{
		public AssetManifest()
		{
		}

	}
}
