/*
 * Tracks whether the device has a network connection and shows an offline or online popup when
 * that state changes. On Android, Awake builds a native plugin object. CheckConnection polls it
 * when the app regains focus or after a retry delay, and the plugin can also push changes into
 * OnConnectivityEvent. Both paths update the shared _hasConnection flag and broadcast a
 * ConnectionChangeStatusSC only when the value differs. This same object listens for that message
 * to show the matching popup. Polling stays off until a ResourceEnumerateSC has arrived.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

using CYDAVIK.UI.V1;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.ResourceEnumerate;

namespace CYDAVIK.Core.ConnectivityManager
{

	public class ConnectivityManager : MonoBehaviour
	{
		private AndroidJavaObject m_currentActivity;
		private AndroidJavaObject m_pluginObject;
        private const float RETRY_SECONDS = 3.0f;
        private string m_serverURL;
        private const string TEST_URL = "http://www.learningsite.example";
		/// <summary>
		/// Set in Awake to the most recently awakened instance and not cleared on destroy.
		/// </summary>
		public static ConnectivityManager Instance;
        /// <summary>
        /// One-shot switch: when true, the next connection-change message skips its popup and
        /// clears the flag, so it must be set again for each event to be silenced.
        /// </summary>
        public bool SuppressOnlineOfflinePopups = false;
        bool _isEnumerated = false;
        
        public bool m_isOffline = false;
        [SerializeField]
        bool _hasConnection = true;

        protected virtual void Awake()
		{
            Instance = this;
            // Native objects are created only on Android; elsewhere m_pluginObject stays null and
            // CheckConnection never queries the device.
            if(Application.platform == RuntimePlatform.Android)
            {
				AndroidJavaClass UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
				m_currentActivity = UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
				m_pluginObject = new AndroidJavaObject("com.cydavik.unityplugins.NativeWrapper");
            }

            Transmitter.instance.AddListener<ConnectionChangeStatusSC>(HandleSC);
            //The app will not try to determine the offline / online state of the app until after the enumerateStep event is dispached
            Transmitter.instance.AddListener<ResourceEnumerateSC>(HandleSC);
        }

        void OnDestroy()
        {
            Transmitter.instance.RemoveListener<ConnectionChangeStatusSC>(HandleSC);
            Transmitter.instance.RemoveListener<ResourceEnumerateSC>(HandleSC);
        }

        /// <summary>
        /// Before enumeration, returns the cached flag without querying. After enumeration, it asks
        /// the plugin, and only on a change stores and broadcasts the new value. With no plugin,
        /// the cached value is returned unchanged.
        /// </summary>
        bool CheckConnection()
		{
            if (_isEnumerated == false)
            {
                return _hasConnection;
            }
			{
                bool hasConnection = _hasConnection;
                if (m_pluginObject != null)
                {
                    hasConnection = m_pluginObject.Call<bool>("isNetworkConnected", m_currentActivity);
                }
                if (hasConnection != _hasConnection)
                {
                    _hasConnection = hasConnection;
                    Transmitter.instance.Send<ConnectionChangeStatusSC>(new ConnectionChangeStatusSC() { HasConnection = hasConnection });
                }
                return _hasConnection;
			}
		}

       public bool IsNetworkConnected()
       {
           return _hasConnection;
       }
         
       // This is used by Native Android to detect connection status changes - it is an asyc callback
       public void OnConnectivityEvent(string value)
		{
            bool hasConnection =_hasConnection;
            if (!string.IsNullOrEmpty(value))
            {
                // The comparison is exact and case-sensitive, so "True" or "1" count as
                // disconnected; a null or empty value keeps the current state.
                hasConnection = value.Equals("true");
            }
            if (hasConnection != _hasConnection)
            {
                _hasConnection = hasConnection;
                Transmitter.instance.Send<ConnectionChangeStatusSC>(new ConnectionChangeStatusSC() { HasConnection = hasConnection });
            }
		}

		protected IEnumerator OnApplicationFocus(bool hasFocus)
		{
			if (!hasFocus) yield break;

			// Waits one frame after regaining focus before polling.
			yield return null;

            CheckConnection();
		}
        public void HandleSC(ResourceEnumerateSC command)
        {
            _isEnumerated = true;
        }
		public virtual void HandleSC(ConnectionChangeStatusSC command)
		{
            try
            {
                if (LoadingIndicatorHandler.instance == null)
                {
                    Debug.LogError("LoadingIndicatorHandler.instance is null");
                    return;
                }
                // Hides any spinner left by Retry before a popup may open.
                LoadingIndicatorHandler.instance.ShowProgressIndicator(false);
                if (!SuppressOnlineOfflinePopups)
                {
                    if (!IsNetworkConnected())
                    {
                        OpenPopup("POPUP_OFFLINE_WARNING");
                    }
                    else
                    {
                        Debug.Log("Popping up Online Warning");
                        OpenPopup("POPUP_ONLINE_WARNING");
                    }
                }
                else
                {
                    // Reset the flag to ensure subsequent calls (when not explicitly instructed to ignore) will trigger the popup
                    SuppressOnlineOfflinePopups = false;
                }
            }
            catch (System.Exception e)
            {
                Debug.LogException(e);
            }
		}

		public void RetryConnection()
		{
			StartCoroutine(Retry());
		}

		IEnumerator Retry()
		{
			LoadingIndicatorHandler.instance.ShowProgressIndicator(true);
			yield return new WaitForSeconds(RETRY_SECONDS);

            // The offline popup shows only when the check fails, and suppression is not cleared on
            // this path.
            if (!CheckConnection() && !SuppressOnlineOfflinePopups)
            {
                OpenPopup("POPUP_OFFLINE_WARNING");
            }
			
            LoadingIndicatorHandler.instance.ShowProgressIndicator(false);

		}

		void OpenPopup(string p_popup)
		{
            Transmitter.instance.Send<HideAllMessageWindowsSC>(new HideAllMessageWindowsSC());
            Transmitter.instance.Send<CYDAVIK.DalneTia.Popups.OpenPopupSC>(new CYDAVIK.DalneTia.Popups.OpenPopupSC(p_popup));
		}
	}
}
