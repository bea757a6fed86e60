/*
 * Enums describing an asset's lifetime, where it is loaded from, and what kind of asset it is.
 * Every member has an explicit integer value.
 */
namespace CYDAVIK.DalneTia.AssetLoader
{
	public enum AssetLifeCycleType
	{
		REGULAR = 0,
		PERSISTENT = 1,
		PERMANENT = 2,
	}

	public enum AssetSource
	{
		REGULAR = 0,
		BUNDLE_FROM_LOCAL_REPOSITORY = 1,
		BUNDLE_FROM_CDN = 2,
		BUNDLE_FROM_MY_SANDBOX = 3,
		BUNDLE_FROM_PUBLIC_HTML = 4,
		PREFAB_FOR_BUNDLE_ONLY = 5,
		RESOURCES_ALWAYS_IN_BUILD = 6,
		LOAD_FROM_WEB = 7,
	}

	public enum AssetType
	{
		IMAGE = 0,
		SPRITE = 1,
		TEXT = 2,
		AUDIO = 3,
		GAME_OBJECT = 4,
	}
}
