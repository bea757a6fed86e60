/*
 * Holds the bundle names to preload on the loading screen and in the background, and falls back to
 * a built-in set when both inspector lists are empty. It serves the loading-screen list as login
 * update steps, each loaded through BundleStorage with the REGULAR source. Start asks
 * AssetBundleVariantSelector to get or load the bundle info for the current default source, unless
 * that source is PREFAB_FOR_BUNDLE_ONLY.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using CYDAVIK.Bundles.V2;
using CYDAVIK.WebServices.V1.Network;
using CYDAVIK.DalneTia.UserData;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;

namespace CYDAVIK.Assets.V2
{
    public class BundleStorageUpdater : MonoBehaviour, IUpdateAfterLogin
    {
        public List<string> preloadedBundlesInLoadingScreen;
        public List<string> preloadedBundlesInBackground;

        public static BundleStorageUpdater instance { get; private set; }


        void Awake()
        {
            instance = this;

            // The defaults replace the lists only when both are empty. If either list has entries,
            // both are kept as set, even one that is empty.
            if( 
                preloadedBundlesInLoadingScreen.Count == 0 &&
                preloadedBundlesInBackground.Count == 0
                )
            {
                InitDefault();
            }

        }

        private void InitDefault()
        {
            preloadedBundlesInLoadingScreen = new List<string>();
            preloadedBundlesInLoadingScreen.Add("ShellUI");
            preloadedBundlesInLoadingScreen.Add("Pages/StudentHomeLandingUI");

            preloadedBundlesInBackground = new List<string>();
            preloadedBundlesInBackground.Add("ZooUI");
            preloadedBundlesInBackground.Add("FarmUI");
        }
        
        void Start()
        {
            AssetSourceType defaultSource = AssetPathConfig.instance.GetCurrentDefaultSource();
            if( defaultSource != AssetSourceType.PREFAB_FOR_BUNDLE_ONLY)
                AssetBundleVariantSelector.instance.GetOrLoadBundleInfoStorage(defaultSource);
        }

        public IEnumerator PrepareUpdateAfterLogin() 
        {
            yield break;
        }

        /// <summary>
        /// Only the loading-screen list counts as login update steps; the login methods never read
        /// the background list.
        /// </summary>
        public int GetUpdatedElementAfterLoginCount() 
        {
            return preloadedBundlesInLoadingScreen.Count;
        }

        /// <summary>
        /// resIndex must be below GetUpdatedElementAfterLoginCount(). With the defaults, index 0
        /// loads ShellUI and index 1 loads Pages/StudentHomeLandingUI.
        /// </summary>
        public IEnumerator WaitForResourcesUpdateAfterLogin(int resIndex)
        {
            yield return BundleStorage.instance
                                      .WaitForGameObject(preloadedBundlesInLoadingScreen[resIndex],
                                                         null,
                                                         null,
                                                         null,
                                                         false,
                                                         false,
                                                         AssetSourceType.REGULAR);
        }

    }
}
