/*
 * Swaps the drawer's caption between an online and an offline message whenever a connection-change
 * message arrives on the Transmitter. It subscribes in Start and unsubscribes in OnDestroy.
 */
using CYDAVIK.Core.ConnectivityManager;
using CYDAVIK.Core.Synapse.V1;
using TMPro;
using UnityEngine;

namespace CYDAVIK.OfflineExperience
{
	public class DrawerConnectivityManager : MonoBehaviour
	{
		[SerializeField] private TextMeshProUGUI m_drawerText = null;

		private const string OFFLINE_TEXT = "Download these FREE apps when you are back online!";
		private const string ONLINE_TEXT = "Download these FREE apps!";

		private void Start()
		{
			// Until the first connection event arrives, the caption keeps whatever text the prefab
			// holds.
			Transmitter.instance.AddListener<ConnectionChangeStatusSC>(ConnectionChangedCallback);
		}

		private void OnDestroy()
		{
			Transmitter.instance.RemoveListener<ConnectionChangeStatusSC>(ConnectionChangedCallback);
		}

		private void ConnectionChangedCallback(ConnectionChangeStatusSC obj)
		{
			string text = string.Empty;

			if (obj.HasConnection)
			{
				text = ONLINE_TEXT;
			}
			else
			{
				text = OFFLINE_TEXT;
			}

			// The null check lets the callback run safely when no text component is assigned.
			if (this.m_drawerText)
			{
				this.m_drawerText.text = text;
			}
		}
	}
}
