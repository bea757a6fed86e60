/*
 * Kinds of downloaded content. _count (3) equals the number of real members.
 */
namespace CYDAVIK.DalneTia
{
	public enum DownloadedAssetType
	{
		MANIFEST_ZIP = 0,
		BUNDLES = 1,
		PERSISTENT_CONTAINER = 2,
		_count = 3,
	}
}
