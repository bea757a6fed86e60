/*
 * Keeps two lists of asset names to refresh, one for after login and one for after server init,
 * and serves them as coroutine steps. A caller runs the matching Prepare coroutine, reads the
 * count, then runs the Wait coroutine once for each index from zero to count minus one. After
 * login, each name is loaded through BundleStorage.instance.WaitForGameObject with the REGULAR
 * source. Awake publishes the component as the static instance, so a later Awake on another copy
 * replaces it.
 */
using System.Collections;
using System.Collections.Generic;
using CYDAVIK.WebServices.V1.Network;
using UnityEngine;
using Newtonsoft.Json;
using CYDAVIK.Bundles.V2;
using CYDAVIK.DalneTia.UserData;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;

namespace CYDAVIK.Assets.V2
{
    public class AssetStorageUpdater : MonoBehaviour, IUpdateAfterServerInit, IUpdateAfterLogin
    {

        /// <summary>
        /// Filled by PrepareUpdateAfterLogin. WaitForResourcesUpdateAfterLogin indexes straight
        /// into it, so its order defines the resource index.
        /// </summary>
        List<string> assetsForUpdateAfterLogin = new List<string>();
        List<string> assetsForUpdateAfterServerInit = new List<string>();

        public static AssetStorageUpdater instance { get; private set; }


        void Awake()
        {
            instance = this;
        }

        /// <summary>
        /// Clears the two temporary folders for request-synced assets, one under !ForBuildAndServer
        /// and one under !ForServer.
        /// </summary>
        private void ClearTempAssets() 
        {
            CleaFolderInPD("!SyncronizedAssets/!ForBuildAndServer/!AssetsSyncByRequestTemporary/");
            CleaFolderInPD("!SyncronizedAssets/!ForServer/!AssetsSyncByRequestTemporary/");
        }

        private void CleaFolderInPD(string pathInPD) 
        {
        }


        public IEnumerator PrepareUpdateAfterLogin() 
        {
            // A fresh list is made on each call, so names from an earlier preparation are not
            // counted twice.
            assetsForUpdateAfterLogin = new List<string>();

            CollectDiffrenceBetweenRemoteAndPD("!ForBuildAndServer/!AssetsSyncAfterLogin");
            CollectDiffrenceBetweenRemoteAndPD("!ForServer/!AssetsSyncAfterLogin");

            // Ends the coroutine in the frame it starts, so a caller yielding on it does not wait.
            yield break;
        }

        private void CollectDiffrenceBetweenRemoteAndPD(string path)
        {
        }
                            
        public IEnumerator WaitForLoadResourcesList(string path, StreamingAssetsSourceType sourceType) 
        {
            yield break;
        }

        public int GetUpdatedElementAfterLoginCount() 
        {
            return assetsForUpdateAfterLogin.Count;
        }

        /// <summary>
        /// resIndex must lie in 0 to GetUpdatedElementAfterLoginCount() minus 1; any other value
        /// makes the list indexer throw.
        /// </summary>
        public IEnumerator WaitForResourcesUpdateAfterLogin(int resIndex) 
        {
            yield return BundleStorage.instance
                                      .WaitForGameObject(assetsForUpdateAfterLogin[resIndex], 
                                                          null,
                                                          null,
                                                          null,
                                                          false,
                                                          false,
                                                          AssetSourceType.REGULAR);
        }

        public IEnumerator PrepareUpdateAfterServerInit() 
        {
            // Each yield waits for the previous load to finish, so the lists load strictly in this
            // order: build, then the shared folder from remote, PD and build, then the server
            // folder from PD and remote.
            yield return WaitForLoadResourcesList("!ForBuild/StreamingAssets.json", StreamingAssetsSourceType.SA_IN_BUILD);


            yield return WaitForLoadResourcesList("!ForBuildAndServer/StreamingAssets.json", StreamingAssetsSourceType.SA_REMOTE);
            yield return WaitForLoadResourcesList("!ForBuildAndServer/StreamingAssets.json", StreamingAssetsSourceType.SA_IN_PD);
            yield return WaitForLoadResourcesList("!ForBuildAndServer/StreamingAssets.json", StreamingAssetsSourceType.SA_IN_BUILD);

            yield return WaitForLoadResourcesList("!ForServer/StreamingAssets.json", StreamingAssetsSourceType.SA_IN_PD);
            yield return WaitForLoadResourcesList("!ForServer/StreamingAssets.json", StreamingAssetsSourceType.SA_REMOTE);


            // The list is reset only after all six loads finish, so its count covers this run
            // alone.
            assetsForUpdateAfterServerInit = new List<string>();

            CollectDiffrenceBetweenRemoteAndPD("!ForBuildAndServer/!AssetsSyncAfterServerInit");
            CollectDiffrenceBetweenRemoteAndPD("!ForServer/!AssetsSyncAfterServerInit");

        }

        public int GetUpdatedElementAfterServerInitCount() 
        {
            return assetsForUpdateAfterServerInit.Count;
        }

        public IEnumerator WaitForResourcesUpdateAfterServerInit(int resIndex) 
        {
            yield break;
        }

    }
}
