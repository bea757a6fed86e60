using UnityEngine;

using CYDAVIK.Error.V1;

namespace CYDAVIK.Assets.V2
{
    public class AssetPathConfig
    {
        public const string PREFABS_FOR_BUILD_ONLY_PATH = "!PrefabsForBuildOnly/";

        static AssetPathConfig m_instance = null;

        //change to BundleLocal when  want rebuild local bundles and reimport to local asset bundle repository
        public AssetSourceType defaultAssetBundleSourceEditor = AssetSourceType.PREFAB_FOR_BUNDLE_ONLY;
        //change to BundleCDN before send this to testers for final testing it
        public AssetSourceType defaultAssetBundleSource = AssetSourceType.PREFAB_FOR_BUNDLE_ONLY;

        public string repositoryName = "unity_ela";

        public string sandboxName = "http://assets.example/";
        public string sandboxBranch = "PURE-971-bundle_system_cleanup";

        public string cdnName = "http://assets.example/";
        public string cdnBranch = "PURE-971-bundle_system_cleanup";

        public string assetBundlesFileName = "AssetBundles.json";
        public string yourGoogleDocAppLinkForErrorWithRes = "https://script.google.com/macros/s/YOUR_SCRIPT_ID/exec";

        private AssetPathConfig()
        {
            if (!Application.isEditor && defaultAssetBundleSource == AssetSourceType.BUNDLE_FROM_LOCAL_REPOSITORY)
            {
                ErrorHandler.TrackError(
                    ErrorCategory.ERROR,
                    "IncorrectBuildSetting",
                    "BUNDLE_FROM_LOCAL_REPOSITORY",
                    "You try launch mobile app with setting BUNDLE_FROM_LOCAL_REPOSITORY - it is incorrect because no repository in mobile platform - this option avalable ionly in editor mode ",
                    (string)null);
            }
        }

        public string plafformFolderName
        {
            get
            {
                return "Android";
            }
        }
        
        public string BranchInfoToString()
        {
            return "AssetPathConfig.BranchInfo: \n " +
              "defaultAssetBundleSourceEditor = " + defaultAssetBundleSourceEditor + "\n " +
              "defaultAssetBundleSource = " + defaultAssetBundleSource + "\n " +
              "sandboxName = " + sandboxName + "\n " +
              "sandboxBranch = " + sandboxBranch + "\n " +
              "cdnName = " + cdnName + "\n " +
              "cdnBranch = " + cdnBranch + "\n " +
              "plafformFolderName = " + plafformFolderName+ "\n " +
              "isEditor = " + (UnityEngine.Application.isEditor);
        }

        public static AssetPathConfig instance
        {
            get
            {
                if (m_instance == null)
                    m_instance = new AssetPathConfig();

                return AssetPathConfig.m_instance;
            }
        }

        public void SetCurrentDefaultSource(AssetSourceType newSource)
        {
            if (Application.isEditor)
            {
                defaultAssetBundleSourceEditor = newSource;
            }
            else
            {
                defaultAssetBundleSource = newSource;
            }
        }
        
        public AssetSourceType DetectTargetAssetsSource(AssetSourceType recomendedSource)
        {
            //1) If we do not use recomendedSource we need to return defaultAssetBundleSource
            //2) If recomendedAssetBundleSource is defined we may proceed detect Target source only if we are not on devices
            //3) If we are devices will need to detect target again for local repository source on devices to replace them by cdn or my sandbox

            if (recomendedSource == AssetSourceType.REGULAR)
            {
                return GetCurrentDefaultSource();
            }
            else
            {
                if (Application.isEditor)
                {
                    return recomendedSource;
                }
                else
                {
                    if (recomendedSource == AssetSourceType.BUNDLE_FROM_LOCAL_REPOSITORY)
                    {
                        Debug.LogError("AssetBundleSource BUNDLE_FROM_LOCAL_REPOSITORY support only for drvices  will we replaced to cdn");
                        return AssetSourceType.BUNDLE_FROM_CDN;
                    }
                    else
                    {
                        return recomendedSource;
                    }
                }
            }
        }

        public bool IsUnityEditor()
        {
            bool IS_UNITY_EDITOR = false;
            #if UNITY_EDITOR
            IS_UNITY_EDITOR = true;
            #endif
            return IS_UNITY_EDITOR;
        }

        public string GetFullAssetBundlePath(string resName, AssetSourceType targetAssetBundleSource = AssetSourceType.REGULAR)
        {
            if (targetAssetBundleSource == AssetSourceType.REGULAR)
                targetAssetBundleSource = GetCurrentDefaultSource();
            if (targetAssetBundleSource == AssetSourceType.PREFAB_FOR_BUNDLE_ONLY)
            {
                return "!PrefabsForBundlesOnly/" + resName;
            }
            else if (targetAssetBundleSource == AssetSourceType.BUNDLE_FROM_LOCAL_REPOSITORY)
            {
                return Application.dataPath + "/../AssetBundles/!PrefabsForBundlesOnly/" + resName;
            }
            else if (targetAssetBundleSource == AssetSourceType.BUNDLE_FROM_MY_SANDBOX)
            {
                return sandboxName + sandboxBranch + "/AssetBundles/!PrefabsForBundlesOnly/" + resName;
            }
            else if (targetAssetBundleSource == AssetSourceType.BUNDLE_FROM_CDN)
            {
                return cdnName + cdnBranch + "/AssetBundles/!PrefabsForBundlesOnly/" + resName;
            }
            else if (targetAssetBundleSource == AssetSourceType.RESOURCES_ALWAYS_IN_BUILD)
            {
                return PREFABS_FOR_BUILD_ONLY_PATH + resName;
            }
            else
            {
                Debug.LogError("No BundleInfoStorage for this type of assetSource = " + targetAssetBundleSource + " recomendedSource = " + targetAssetBundleSource);
                return null;
            }
        }

        public AssetSourceType GetCurrentDefaultSource()
        {
            return (Application.isEditor) ? defaultAssetBundleSourceEditor : defaultAssetBundleSource;
        }
    }
}
