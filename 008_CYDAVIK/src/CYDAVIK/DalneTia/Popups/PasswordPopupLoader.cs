/*
 * Loads a password popup's visual prefab before the base window is initialised. InitAndShowWidow
 * picks the source by scene, and a coroutine waits for m_prefabWasInstantiated before calling the
 * subclass's InitComponents and then the base InitAndShowWidow. In the "GenericEmptyWebview" scene
 * the prefab comes from the "Popups/Password" bundle unless its path starts with "!". In other
 * scenes it comes from Resources. While the window exists, any NavigationEventRequestedSC closes
 * it immediately.
 */
using CYDAVIK.Assets.V2;
using CYDAVIK.Core.Synapse.V1;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace CYDAVIK.DalneTia.Popups
{
    public abstract class PasswordPopupLoader : ELAWindow
    {
        private const string WEBVIEW_SCENE_NAME = "GenericEmptyWebview";
        private const string BUNDLE_NAME = "Popups/Password";
        /// <summary>
        /// Gate for WaitForInstantiatedPrefab; it is set only after a prefab has been parented
        /// under this window.
        /// </summary>
        private bool m_prefabWasInstantiated = false;
        /// <summary>
        /// Checked on each read, so it follows the scene active at the time of the call.
        /// </summary>
        private bool IsWebViewScene { get { return SceneManager.GetActiveScene().name == WEBVIEW_SCENE_NAME; } }
        protected abstract string PrefabPathUnity { get; }
        protected abstract string PrefabPathWebView { get; }
        protected abstract void InitComponents();

        protected override void Awake()
        {
            base.Awake();
            Transmitter.instance.AddListener<NavigationEventRequestedSC>(HandleSC);
        }

        protected override void OnDestroy()
        {
            base.OnDestroy();
            Transmitter.instance.RemoveListener<NavigationEventRequestedSC>(HandleSC);
        }

        public override void InitAndShowWidow(string title, string message, string windowsStyle, Action<string> externalCallBack, List<string> lables,
            List<Texture2D> images, bool blockClose = true)
        {
            if (IsWebViewScene)
            {
                InitPrefabBySceneType();
            }
            else
            {
                InitPrefabByDeviceType();
            }

            // Setup is deferred because the bundle load can finish in a later frame.
            StartCoroutine(WaitForInstantiatedPrefab(title, message, windowsStyle, externalCallBack, lables, images, blockClose));
        }

        private IEnumerator WaitForInstantiatedPrefab(string title, string message, string windowsStyle, Action<string> externalCallBack, List<string> lables,
            List<Texture2D> images, bool blockClose)
        {
            // WaitUntil re-checks the flag every frame; if the flag never becomes true,
            // InitComponents never runs.
            yield return new WaitUntil(() => m_prefabWasInstantiated);
            InitComponents();
            base.InitAndShowWidow(title, message, windowsStyle, externalCallBack, lables, images, blockClose);
        }

        private void InitPrefabByDeviceType()
        {
            string prefabName = PrefabPathUnity;
            InstantiatePrefab(prefabName);
        }

        private void InitPrefabBySceneType()
        {
            string prefabName = PrefabPathWebView;
            string bundleShitButton = "!";
            // A path starting with "!" is loaded from Resources even in the web view scene.
            if (prefabName.StartsWith(bundleShitButton))
            {
                InstantiatePrefab(prefabName);
            }
            else
            {
                BundleStorage.instance.GetInstantiatedGameObject(BUNDLE_NAME, OnInitPrefabByScene, prefabName, null, false, false, AssetSourceType.REGULAR, false);
            }
        }

        private void OnInitPrefabByScene(bool isSuccess, GameObject assetLoaded, AssetBundleRequest request)
        {
            // On failure the flag stays false, so the waiting coroutine does not continue.
            if (!isSuccess)
            {
                Debug.LogErrorFormat("The prefab: {0} wasn't found/loaded by the bundle: {1}", BUNDLE_NAME, PrefabPathWebView);
                return;
            }

            m_prefabWasInstantiated = true;
            // Parenting under this window lets InitComponents find the prefab's children through
            // FindELAChild on this GameObject.
            assetLoaded.transform.SetParent(transform);
        }

        public void HandleSC(NavigationEventRequestedSC command)
        {
            // Broadcasts that all popups are gone before this window closes itself.
            Transmitter.instance.Send(new AllPopupsDestroyedSC());
            CloseWindowImediately();
        }

        private void InstantiatePrefab(string prefabName)
        {
            // Resources.Load is synchronous, so the flag is set in the same frame as the
            // InitAndShowWidow call.
            Transform loadedPrefab = Resources.Load<Transform>(prefabName);
            var pwdPopUpPrefab = UnityEngine.Object.Instantiate(loadedPrefab);
            pwdPopUpPrefab.SetParent(transform);
            m_prefabWasInstantiated = true;
        }
    }
}
