/*
 * Builds a password-recovery popup whose visible content is a prefab attached under this window
 * when it is shown, not authored into it. InitAndShowWidow picks a source, either Resources or an
 * asset bundle, and starts a coroutine that waits on m_prefabWasInstantiated before it calls the
 * subclass's InitComponents and then the base window setup. Subclasses supply the two prefab paths
 * and the component wiring. Analytics ids kept in m_popUpContent get their {area} and {prefix}
 * placeholders filled in place, and any navigation request closes the popup.
 */
using UnityEngine.SceneManagement;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Analytics.V1;
using System.Collections;
using UnityEngine;
using System;
using System.Collections.Generic;

namespace CYDAVIK.DalneTia.Popups
{
    public abstract class BaseForgotPasswordPopup : ELAWindow
    {
        private readonly string m_webviewSceneName = "GenericEmptyWebview";
        private readonly string m_bundleName = "Popups/Password";
        private readonly string m_outsidePaywallName = "native login";
        private readonly string m_insidePaywallName = "native parents";

        protected abstract string PrefabPathUnity { get;}
        protected abstract string PrefabPathWebView { get;}
        protected abstract void InitComponents();

        private bool m_prefabWasInstantiated = false;

        private bool IsWebViewScene
        {
            get
            {
                return SceneManager.GetActiveScene().name == m_webviewSceneName;
            }
        }

		protected override void Awake()
		{
			base.Awake();
			// The listener stays subscribed for the window's whole life, so any navigation request
			// closes this popup; OnDestroy removes the same handler so the Transmitter keeps no
			// reference to a destroyed window.
			Transmitter.instance.AddListener<NavigationEventRequestedSC>(HandleSC);
		}
		protected override void OnDestroy()
		{
			base.OnDestroy();
			Transmitter.instance.RemoveListener<NavigationEventRequestedSC>(HandleSC);
		}

		public override void StartAnalyticsView()
		{
			AnalyticsReportView();
		}

		/// <summary>
		/// Fills the {area} placeholder with the recent page area and writes the result back into
		/// m_popUpContent, so later calls find no placeholder left; the base receives true whatever
		/// argument arrives here.
		/// </summary>
		public override void SendCustomEvent(bool p_hasCustomEvent)
		{
			if(m_popUpContent.m_customEvent != null)
			{
				string appearEvent = m_popUpContent.m_customEvent.m_appearEvent;
				if (appearEvent.Contains("{area}"))
                {
					appearEvent = appearEvent.Replace("{area}", MonoBehaviourSingleton<AnalyticsTranslator>.instance.GetRecentPageArea());
					m_popUpContent.m_customEvent.m_appearEvent = appearEvent;
				}
			}
			base.SendCustomEvent(true);
		}

        public virtual void SelectCustomEvent(string p_custom)
        {
			// A non-empty value replaces the appear event before sending, which needs
			// m_customEvent to be set; null or empty keeps the configured event.
			if(!string.IsNullOrEmpty(p_custom))
			{
				m_popUpContent.m_customEvent.m_appearEvent = p_custom;
			}
			SendCustomEvent(true);
        }

        public override void InitAndShowWidow(string title, string message, string windowsStyle, Action<string> externalCallBack, List<string> lables, List<Texture2D> images, bool blockClose = true)
        {
            // A webview scene, or an account type other than NONE, selects PrefabPathWebView;
            // otherwise the subclass's PrefabPathUnity is loaded from Resources.
            if (IsWebViewScene || IsInsidePayWall())
            {
                InitPrefabBySceneType();
            }
            else
            {
                InitPrefabByDeviceType();
            }
            StartCoroutine(WaitForInstantiatedPrefab(title, ChangeMessage(message), windowsStyle, externalCallBack, lables, images, blockClose));
        }

        public virtual string ChangeMessage(string p_label)
        {
            return p_label;
        }

        private IEnumerator WaitForInstantiatedPrefab(string title, string message, string windowsStyle, Action<string> externalCallBack, List<string> lables, List<Texture2D> images, bool blockClose)
        {
            // Checked each frame; if the bundle load fails the flag stays false, and
            // InitComponents and the base setup do not run.
            yield return new WaitUntil(() => m_prefabWasInstantiated);
            InitComponents();
            base.InitAndShowWidow(title, message, windowsStyle, externalCallBack, lables, images, blockClose);
        }

        protected bool IsInsidePayWall()
        {
            // With no UserDataManager the user counts as outside the paywall.
            if(UserData.UserDataManager.instance == null)
            {
                return false;
            }
            return UserData.UserDataManager.instance.GetUserAccountType() != Models.UserDataPayload.AccountType.NONE;
        }

        private void InitPrefabByDeviceType()
        {
            string prefabPathUnity = PrefabPathUnity;
            InstantiatePrefab(prefabPathUnity);
        }

        public void HandleSC(NavigationEventRequestedSC command)
        {
            // Broadcasts AllPopupsDestroyedSC and then closes immediately, for every navigation
            // request whatever its target.
            Transmitter.instance.Send<AllPopupsDestroyedSC>(new AllPopupsDestroyedSC());
            CloseWindowImediately();
        }

        private void InitPrefabBySceneType()
        {
            string prefabPathWebView =  PrefabPathWebView;
            string warningSymbol = "!";
            // Paths starting with '!' go to Resources.Load as they are; any other path is
            // requested from the Popups/Password bundle and attached in OnInitPrefabByScene.
            if (prefabPathWebView.StartsWith(warningSymbol))
            {
                InstantiatePrefab(prefabPathWebView);
            }
            else
            {
                Assets.V2.BundleStorage.instance.GetInstantiatedGameObject(m_bundleName, OnInitPrefabByScene, prefabPathWebView, null, false, false, Assets.V2.AssetSourceType.REGULAR, false);
            }
        }

        private void OnInitPrefabByScene(bool isSuccess, GameObject assetLoaded, Assets.V2.AssetBundleRequest request)
        {
            if (!isSuccess)
            {
                Debug.LogErrorFormat("The prefab: {0} wasn't found/loaded by the bundle: {1}", PrefabPathWebView, m_bundleName);
                return;
            }

            // The bundle returns an object that is already instantiated, so it is only reparented
            // here before the flag releases the waiting coroutine.
            assetLoaded.transform.SetParent(transform);
            m_prefabWasInstantiated = true;
        }

        private void InstantiatePrefab(string prefabName)
        {
            Debug.LogFormat("Instantiating ForgotPasswordPopup: {0}", prefabName);

            Transform loadedPrefab = Resources.Load<Transform>(prefabName);
            Transform instantiatedPrefab = Instantiate(loadedPrefab);

            // The flag is set only after the copy is parented under this window, so InitComponents
            // can find its children through GetComponentsInChildren.
            instantiatedPrefab.SetParent(transform);

            m_prefabWasInstantiated = true;
        }

		public override void AnalyticsReportClick(string p_button)
		{
			string analyticsId;
			m_popUpContent.m_buttons.TryGetValue(p_button, out analyticsId);
			if(analyticsId == null)
			{
				Debug.LogErrorFormat("Could not get analyticsId for key '{0}'", p_button);
			}
			else
			{
				if(analyticsId.Contains("{prefix}"))
				{
					// A token equal to string.Empty selects "native login", and any other value,
					// null included, selects "native parents"; the replaced id is stored back, so
					// the substitution happens once per button.
					m_popUpContent.m_buttons[p_button] = analyticsId.Replace("{prefix}", AppSession.V1.AppSessionManager.instance.GetToken() == string.Empty ? m_outsidePaywallName : m_insidePaywallName);
				}
			}
			
			base.AnalyticsReportClick(p_button);
		}
    }
}
