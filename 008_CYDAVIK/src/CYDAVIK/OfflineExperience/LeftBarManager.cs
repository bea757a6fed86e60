/*
 * Drives the left bar in the offline experience. It wires the hamburger and offline-indicator
 * buttons, follows connection changes through animator triggers, and opens the parent menu. On
 * Android, tapping the offline indicator opens the device Wi-Fi settings. Connection state arrives
 * as Transmitter messages, and the bar is hidden at start when the network is already up.
 */
using CYDAVIK.Core.ConnectivityManager;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.OfflineExperience.Buttons;
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.OfflineExperience
{
	public class LeftBarManager : MonoBehaviour
	{
		#region members
		[SerializeField] GameObject m_back = null;
		[SerializeField] GameObject m_hamburger = null;
		[SerializeField] GameObject m_offlineIndicator = null;
		[SerializeField] GameObject m_parentMenu = null;
		[SerializeField] GameObject m_leftBarContent = null;

		/// <summary>
		/// Starts false, so AnimateLeftBar called before any connection message plays the
		/// enter-offline animation.
		/// </summary>
		private bool hasConnection = false;
		private readonly string ANIM_HAMBURGER_OPEN = "Open";
		private readonly string ANIM_HAMBURGER_CLOSE = "ButtonUp";
		#endregion

		#region functions

		private void Start()
		{
			HamburgerButton _button = m_hamburger.GetComponentInChildren<HamburgerButton>();
			_button.m_onClick = OnHamburgerButtonClick;
			_button.m_onExit = OnHamburgerButtonExit;

			ConnectivityButton _connectivityButton = m_offlineIndicator.GetComponentInChildren<ConnectivityButton>();
			_connectivityButton.m_onClick = OnOfflineIndicatorClicked;

			Transmitter.instance.AddListener<ConnectionChangeStatusSC>(ConnectionChangedCallback);

			// The listener only hears later changes, so the state at start is checked directly.
			// Being offline at start leaves the animator in its default state.
			if (ConnectivityManager.Instance.IsNetworkConnected())
			{
				HideLeftBar();
			}
		}

		private void OnDestroy()
		{
			Transmitter.instance.RemoveListener<ConnectionChangeStatusSC>(ConnectionChangedCallback);
		}

		private void ConnectionChangedCallback(ConnectionChangeStatusSC obj)
		{
			this.hasConnection = obj.HasConnection;

			ChangedConnection();
		}

		private void ChangedConnection()
		{
			AnimateLeftBar();
		}

		/// <summary>
		/// Public so other code can replay the bar animation for the last known connection state. A
		/// missing Animator is silently ignored.
		/// </summary>
		public void AnimateLeftBar()
		{
			Animator _animator = this.gameObject.GetComponent<Animator>();

			if (_animator != null)
			{
				if (this.hasConnection)
				{
					_animator.SetTrigger("ExitOffline");
				}
				else
				{
					_animator.SetTrigger("EnterOffline");
				}
			}
		}

		public void HideLeftBar()
		{
			Animator _animator = this.gameObject.GetComponent<Animator>();

			if (_animator != null)
			{
				_animator.SetTrigger("ExitOffline");
			}
		}

		public void ShowComponents(bool p_show)
		{
			m_leftBarContent.SetActive(p_show);
		}

		void OnHamburgerButtonClick()
		{
			m_parentMenu.GetComponent<Animator>().SetTrigger(ANIM_HAMBURGER_OPEN);
		}

		void OnHamburgerButtonExit()
		{
			m_hamburger.GetComponentInChildren<Animator>().SetTrigger(ANIM_HAMBURGER_CLOSE);
		}

		void OnOfflineIndicatorClicked()
		{
			// Starts the system Wi-Fi settings screen through an Android intent from Unity's
			// current activity. The using blocks dispose the Java proxies once the intent has been
			// sent.
			using (AndroidJavaClass unity = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
			using (AndroidJavaObject currentActivity = unity.GetStatic<AndroidJavaObject>("currentActivity"))
			using (AndroidJavaObject intentObject = new AndroidJavaObject("android.content.Intent", "android.settings.WIFI_SETTINGS"))
			{
				intentObject.Call<AndroidJavaObject>("addCategory", "android.intent.category.DEFAULT");
				intentObject.Call<AndroidJavaObject>("setFlags", 0x10000000);
				currentActivity.Call("startActivity", intentObject);
			}
		}

		void OnBackClicked()
		{
		}

		#endregion
	}
}
