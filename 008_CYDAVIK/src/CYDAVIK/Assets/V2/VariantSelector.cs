/*
 * Chooses which variant folder of a bundle to load by mixing two six-part lists of path segments.
 * One list comes from the current platform, user language, country, image resolution, detected
 * event and A/B test variant; the other holds fixed fallbacks. GetExistedMatchNamesList walks
 * through mixes of the two and returns the first whose file exists. For the three bundle sources,
 * existence is checked against an AssetInfoStorage manifest that is loaded once per source and
 * cached in a field; for PREFAB_FOR_BUNDLE_ONLY it is checked with Resources.Load.
 */
using System;
using System.Collections.Generic;
using CYDAVIK.DalneTia.UserData;
using CYDAVIK.Bundles.V2;
using CYDAVIK.WebServices.V1.Network;
using UnityEngine;
using Object = System.Object;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;

namespace CYDAVIK.Assets.V2
{
    public class VariantSelector
    {
        /// <summary>
        /// One cached manifest per bundle source. Each is null until GetOrLoadBundleInfoStorage
        /// first fills it.
        /// </summary>
        AssetInfoStorage bundleInfoStorageLocalBundles;
        AssetInfoStorage bundleInfoStorageCDN;
        AssetInfoStorage bundleInfoStorageSandbox;

        protected List<String> defaultMatch = null;  // default values for first request
        /// <summary>
        /// 32 = 2^5: the variant loop tries every on/off mix of slots 1 to 5, while slot 0 (the
        /// platform) always comes from the perfect match.
        /// </summary>
        private const int MAX_VARIANT_COUNT = 32;


        public VariantSelector()
        {
        }

        //============================================================
        // Perfect match is a list of variables that
        // will be inserted into a bundle path for loading.
        //============================================================
        public List<string> GetPerfectMatchNamesList(string bundleName, AssetSourceType assetSource)
        {
            // The slot order matters. CombinePathBinary swaps entries by index, so this list and
            // the default list must stay aligned slot by slot.
            List<string> res = new List<string>();
            if( assetSource == AssetSourceType.PREFAB_FOR_BUNDLE_ONLY) 
            {
                res.Add("AnyPlatform");
            }
            else 
            {
               res.Add(AssetPathConfig.instance.plafformFolderName); 
            }
            res.Add(UserDataManager.instance.nativeUserLanguage);
            res.Add(UserDataManager.instance.country);
            res.Add(UserDataManager.instance.imageResolution);
            res.Add(AssetEventSelector.instance.DetectEvent(bundleName));
            res.Add(UserDataManager.instance.abTestingVariant);

            return res;
        }


        //===========================================================
        // Default match is a list of variables that
        // will be inserted into a bundle path for loading.
        //===========================================================
        public List<string> GetDefaultMatchNamesList(AssetSourceType assetSource)
        {
            // Every later call returns the cached list whatever assetSource is passed, so the
            // first call's source fixes the platform slot. Callers share this object and must not
            // change it.
            if (defaultMatch != null)
            {
                return defaultMatch;
            }

            defaultMatch = new List<string>();

            if( assetSource == AssetSourceType.PREFAB_FOR_BUNDLE_ONLY) 
            {
                defaultMatch.Add("AnyPlatform");
            }
            else 
            {
                defaultMatch.Add(AssetPathConfig.instance.plafformFolderName);
            }
            defaultMatch.Add("international");
            defaultMatch.Add("AnyCountry");
            defaultMatch.Add("sdpi");
            defaultMatch.Add("NoEvent");
            defaultMatch.Add("NoRotation");

            return defaultMatch;
        }


        public List<string> GetExistedMatchNamesList(List<String> perfectMatch, List<string> defaultMatch, string bundleName, string assetName, AssetSourceType targetAsserSource) 
        {
            List<string> result = new List<string>();

            // Index 0 is the full perfect match and is tried first; higher indices swap in more
            // fallbacks, and the first variant whose file exists wins. If none of the 32 exists,
            // null is returned.
            for( int i = 0; i < MAX_VARIANT_COUNT; i ++) 
            {

                result = CombinePathBinary(perfectMatch, defaultMatch, i, targetAsserSource);

                bool isFileExist = IsBundleFileExist(result, bundleName, assetName, targetAsserSource);
                if( isFileExist ) 
                {
                    return result;
                }
            }

            return null;
        }



        public List<String> CombinePathBinary(List<String> perfectMatch, List<string> defaultMatch, int variantIndex, AssetSourceType assetSource)
        {
            if (variantIndex == 0)
            {
                return perfectMatch;
            }

            if (variantIndex == MAX_VARIANT_COUNT)
            {
                return defaultMatch;
            }


            List<String> result = new List<String>();
            for (int i = 0; (i < perfectMatch.Count); i++)
            {
                // Slot i reads bit 5 - i of variantIndex, so the last slot uses bit 0. For
                // example, 3 (binary 000011) takes defaults for slots 4 and 5 and keeps the
                // others, while 16 (010000) swaps only slot 1 to international. This is written
                // for lists of at most six entries, and defaultMatch must be at least as long as
                // perfectMatch.
                int bitMask = (variantIndex >> (5 - i)) % 2;
                bool isUse = (bitMask == 1);
                result.Add(isUse ? defaultMatch[i] : perfectMatch[i]);
            }

            return result;
        }


        /// <summary>
        /// Swaps the last countOfDefaultParts entries for defaults. With six parts and a count of
        /// 2, i = 4 and i = 5 satisfy 6 - i &lt;= 2, so the last two slots come from defaultMatch.
        /// A count of 0 returns perfectMatch itself, and a count equal to defaultMatch.Count
        /// returns defaultMatch itself.
        /// </summary>
        public List<string> ConbinePath(List<string> perfectMatch, List<string> defaultMatch, int countOfDefaultParts, AssetSourceType assetSource)
        {
            if (countOfDefaultParts == 0)
            {
                return perfectMatch;
            }

            if (countOfDefaultParts == defaultMatch.Count)
            {
                return defaultMatch;
            }

            List<string> result = new List<string>();

            for (int i = 0; (i < perfectMatch.Count); i++)
            {
                bool isDefault = (perfectMatch.Count - i <= countOfDefaultParts);
                result.Add(isDefault ? defaultMatch[i] : perfectMatch[i]);
            }

            return result;
        }

        /// <summary>
        /// Joins the parts with '/' and adds no leading or trailing slash: [A, B, C] gives A/B/C,
        /// and an empty list gives an empty string.
        /// </summary>
        public string ListToPath(List<string> list)
        {
            string seporator = "/";
            if (list.Count == 0)
            {
                return string.Empty;
            }

            string strPath = list[0];
            for (int i = 1; i < list.Count; i++)
            {
                strPath = strPath + seporator + list[i];
            }

            return strPath;
        }


        //===============================================================
        // It reads a Bundle Info Storage.
        // Holds bundle versions manifest.
        //===============================================================
        public AssetInfoStorage GetOrLoadBundleInfoStorage(AssetSourceType assetSource)
        {
            // A cache hit returns at once, so each bundle source's manifest is read at most once.
            // For any other source nothing is cached, and every call reads the file again.
            AssetInfoStorage result = GetBundleInfoStorage(assetSource);
            if( result != null) return result;

            string fullBundleInfoPath = AssetPathConfig.instance.GetFullAssetBundlePath(AssetPathConfig.instance.plafformFolderName+"/"+AssetPathConfig.instance.assetBundlesFileName, assetSource);

            string fileWithBundleNames = null;
            // The local repository is read from the file system; every other source goes through
            // the network wrapper.
            if( assetSource == AssetSourceType.BUNDLE_FROM_LOCAL_REPOSITORY)  
            {
               fileWithBundleNames = FileSystem.instance.GetFileContent( fullBundleInfoPath );
            } else {
               fileWithBundleNames = NetworkWrapper.instance.GetFileContent( fullBundleInfoPath ); 
            }

            Debug.Log("Full asset bundle path = "+fullBundleInfoPath+"\nFile with bundle names = "+fileWithBundleNames);
            AssetInfoStorage res = new AssetInfoStorage(fileWithBundleNames);
            SetBundleInfoStorage(res, assetSource);

            return res;
        }

        public void SetBundleInfoStorage(AssetInfoStorage bundleInfoStorage, AssetSourceType assetSource)
        {
            // Any source other than the three bundle sources is ignored, and every field is left
            // unchanged.
            if( assetSource == AssetSourceType.BUNDLE_FROM_LOCAL_REPOSITORY )
            {
                this.bundleInfoStorageLocalBundles = bundleInfoStorage;
            } 

            if( assetSource == AssetSourceType.BUNDLE_FROM_MY_SANDBOX )
            {
                this.bundleInfoStorageSandbox = bundleInfoStorage;
            } 

            if( assetSource == AssetSourceType.BUNDLE_FROM_CDN)
            {
                this.bundleInfoStorageCDN = bundleInfoStorage;
            } 
        }

        public AssetInfoStorage GetBundleInfoStorage(AssetSourceType assetSource)
        {
            if( assetSource == AssetSourceType.BUNDLE_FROM_LOCAL_REPOSITORY )
            {
                return this.bundleInfoStorageLocalBundles;
            } 

            if( assetSource == AssetSourceType.BUNDLE_FROM_MY_SANDBOX )
            {
                return this.bundleInfoStorageSandbox;
            } 

            if( assetSource == AssetSourceType.BUNDLE_FROM_CDN)
            {
                return this.bundleInfoStorageCDN;
            } 

            return null;
        }

        private bool IsBundleFileExist(List<string> pathParts, string keyName, string assetName, AssetSourceType targetAssetBundleSource)
        {
            // Parts [P, L, C, R, E, A] with key ShellUI give P/L/C/R/E/A/ShellUI. For
            // PREFAB_FOR_BUNDLE_ONLY, the asset name is appended as one more segment.
            string fullPath = ListToPath(pathParts) +"/"+keyName;

            if( targetAssetBundleSource == AssetSourceType.PREFAB_FOR_BUNDLE_ONLY) 
            {
                fullPath=fullPath+"/"+assetName;
            }

            bool result = IsFileExist(fullPath, targetAssetBundleSource);
            return result;
        }

        private bool IsFileExist(string fullPath, AssetSourceType targetAssetBundleSources)   
        {
            bool result = false;

            // For bundle sources, existence is a manifest lookup, which may trigger the one-time
            // manifest load. A null manifest logs an error and counts as a missing file.
            if(targetAssetBundleSources == AssetSourceType.BUNDLE_FROM_LOCAL_REPOSITORY  ||
               targetAssetBundleSources == AssetSourceType.BUNDLE_FROM_CDN ||
               targetAssetBundleSources == AssetSourceType.BUNDLE_FROM_MY_SANDBOX ) 
            {
                AssetInfoStorage curCache = GetOrLoadBundleInfoStorage(targetAssetBundleSources);
                if( curCache == null ) 
                {
                    Debug.LogError("BundleInfoStorage is null for source assetSource = "+targetAssetBundleSources+" regenarate this json file in <YourAssetsSource>/AssetBundles/!PrefabsForBundlesOnly/Android/AssetBundles.json");
                    result = false;
                } else {
                    result = curCache.IsFileExist(fullPath);
                }
            }
            else if(targetAssetBundleSources == AssetSourceType.PREFAB_FOR_BUNDLE_ONLY) 
            {
                // For prefabs, the path is resolved for the source and loaded from Resources, and
                // any non-null object counts as present. A source that matches neither branch
                // always reports false.
                Object obj = Resources.Load(AssetPathConfig.instance.GetFullAssetBundlePath(fullPath,targetAssetBundleSources));
                if( obj != null ) 
                {
                    result = true;
                }
            }
            
            return result;
        }
    }
}
