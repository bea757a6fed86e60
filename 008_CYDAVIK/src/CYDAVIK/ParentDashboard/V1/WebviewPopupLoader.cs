/*
 * Opens a web view popup. Load stores the URL and account redirect cookie, requests a template
 * prefab from the bundle storage and sends ChangeShellPanelSC(false). When the prefab arrives it
 * is parented under this object and its back buttons are wired. The current screen orientation is
 * then recorded, landscape is forced, and a quarter second later a LoadWebviewPopupSC carries the
 * stored URL and cookie. A back press restores the recorded orientation and broadcasts
 * NativeBackButtonPressedSC. This object also listens for that command, so Cleanup then destroys
 * every child and applies the initial orientation.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

using CYDAVIK.Assets.V2;
using CYDAVIK.Analytics.V1;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Core.V1.Scenes;
using CYDAVIK.Core.V1.Settings;
using CYDAVIK.UI.V1;


namespace CYDAVIK.ParentDashboard.V1
{
    public class WebviewPopupLoader : MonoBehaviour
    {
        private readonly string DEFAULT_PREFAB_NAME = "WebviewTemplate_horizontal";
        private readonly string DEFAULT_BACK_BUTTON_NAME = "BackButton";
        private readonly string DEFAULT_BACKGROUND_NAME = "BackgroundImage";
        /// <summary>
        /// LoadWebview reads m_currentUrl and m_currentAccountRedirectCookie only when it sends. A
        /// second Load before then overwrites what the first popup will send.
        /// </summary>
        private string m_currentUrl = string.Empty;
        private string m_currentAccountRedirectCookie;
        /// <summary>
        /// Set from Screen.orientation when the prefab arrives, and used by OnBackButtonClicked to
        /// turn the screen back.
        /// </summary>
        private OrientationType m_previous_orientationType;

        #region Events

        protected virtual void Awake()
        {
            Transmitter.instance.AddListener<NativeBackButtonPressedSC>(HandleSC);
        }

        protected virtual void OnDestroy()
        {
            Transmitter.instance.RemoveListener<NativeBackButtonPressedSC>(HandleSC);
        }
        #endregion

        protected void Load(string p_prefabName, string p_url, string p_accountRedirectCookie)
        {
            // An empty URL loads no prefab, but ChangeShellPanelSC(false) is still sent below.
            if (!string.IsNullOrEmpty(p_url))
            {
                m_currentUrl = p_url;
                m_currentAccountRedirectCookie = p_accountRedirectCookie;
                if (!string.IsNullOrEmpty(p_prefabName))
                {
                    BundleStorage.instance.GetInstantiatedGameObject(p_prefabName, OnGetInstantiatedGameObject, null, this, false, false, AssetSourceType.REGULAR, false);
                }
                else
                {
                    BundleStorage.instance.GetInstantiatedGameObject(DEFAULT_PREFAB_NAME, OnGetInstantiatedGameObject, null, this, false, false, AssetSourceType.REGULAR, false);
                }
            }
            else
            {
                Debug.LogError("Url for popup webview is null or empty.");
            }
            Transmitter.instance.Send<ChangeShellPanelSC>(new ChangeShellPanelSC(false));
        }

        #region Clicks
        public void HandleSC(NativeBackButtonPressedSC command)
        {
            Cleanup();
        }

        protected virtual void Cleanup()
        {
            // Destroy takes effect at the end of the frame, so childCount does not shrink during
            // the loop and every child is visited.
            for (int i = 0; i < transform.childCount; i++)
            {
                Destroy(transform.GetChild(i).gameObject);
            }
            OrientationManager.Instance.SetInitialOrientation();
        }

        protected virtual void OnBackButtonClicked()
        {
            LoadingIndicatorHandler.instance.ShowProgressIndicator(true);

            // This object also listens for the command sent next, so that send leads to Cleanup.
            // Cleanup destroys the popup and calls SetInitialOrientation.
            OrientationManager.Instance.OrientTo(m_previous_orientationType);
            Transmitter.instance.Send<NativeBackButtonPressedSC>(new NativeBackButtonPressedSC());
        }
        #endregion

        #region Load Webview

        private void OnGetInstantiatedGameObject(bool isSuccess, GameObject obj, AssetBundleRequest info)
        {
            if (isSuccess == false || obj == null)
            {
                Debug.LogError("Can not load object " + (info != null ? info.bundleName : "null") + " in WebviewPopupLoader ");
                return;
            }

            obj.transform.SetParent(this.transform);
            SetBackButtonOnClickListener(obj);

            // LandscapeLeft and LandscapeRight map to LANDSCAPE, and Portrait and
            // PortraitUpsideDown map to PORTRAIT. Any other value, such as auto-rotation, maps to
            // DEVICE.
            if (Screen.orientation == ScreenOrientation.LandscapeLeft || Screen.orientation == ScreenOrientation.LandscapeRight)
            {
                m_previous_orientationType = OrientationType.LANDSCAPE;
            }
            else if (Screen.orientation == ScreenOrientation.Portrait || Screen.orientation == ScreenOrientation.PortraitUpsideDown)
            {
                m_previous_orientationType = OrientationType.PORTRAIT;
            }
            else
            {
                m_previous_orientationType = OrientationType.DEVICE;
            }
            OrientationManager.Instance.OrientTo(OrientationType.LANDSCAPE);
            StartCoroutine(LoadWebview());
        }

        private IEnumerator LoadWebview()
        {
            // The send happens at least a quarter second after the landscape request.
            yield return new WaitForSeconds(.25f);
            LoadWebviewPopupSC sc = new LoadWebviewPopupSC(m_currentUrl, m_currentAccountRedirectCookie);
            Transmitter.instance.Send<LoadWebviewPopupSC>(sc);
        }

        private void SetBackButtonOnClickListener(GameObject obj)
        {
            // GetComponentsInChildren includes the root and, by default, only active objects.
            // Every active object named BackButton, at any depth, gets the listener.
            Transform[] transforms = obj.transform.GetComponentsInChildren<Transform>();
            foreach (var trans in transforms)
            {
                if (trans.name == DEFAULT_BACK_BUTTON_NAME)
                {
                    trans.GetComponent<Button>().onClick.AddListener(OnBackButtonClicked);
                }
            }
        }
        #endregion
    }
}
