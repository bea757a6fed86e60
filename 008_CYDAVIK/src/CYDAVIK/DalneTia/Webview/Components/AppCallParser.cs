using UnityEngine;

namespace CYDAVIK.DalneTia.Webview.Components
{
	public abstract class AppCallParser : MonoBehaviour
    {

		/// <summary>
		/// Identifies the specific Unity call based on parsed JSON message. 
		/// </summary>
		/// <param name="rawMessage">Raw message sent from the Web browser.</param>
		public abstract void IdentifyUnityCall(string rawMessage);
		/// <summary>
		/// Takes the credentials directly, without going through a web message.
		/// </summary>
		public abstract void CallLogin(string inEmail, string inPassword);
	}
}
