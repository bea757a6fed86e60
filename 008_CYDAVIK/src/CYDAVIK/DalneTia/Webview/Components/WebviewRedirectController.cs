/*
 * Turns a "loadscene:" message from the webview into a navigation request. A message identical to
 * the last accepted one is ignored. An assessment skill screen turns the request into a
 * back-button press.
 */
using UnityEngine;
using System.Text.RegularExpressions;

using CYDAVIK.Core.V1.Scenes;
using CYDAVIK.Core.Synapse.V1;

using CYDAVIK.DalneTia.UserData;

namespace CYDAVIK.DalneTia.Webview.Components
{
	public class WebviewRedirectController : MonoBehaviour 
	{

		public string m_prevRawMessage = string.Empty;


		public void IdentifyRedirectCall(string rawMessage, string[] rawMessageValueArray)
		{

			// m_prevRawMessage is only updated after the length check passes, so a rejected
			// message does not block a later identical one.
			if (rawMessage.Equals (m_prevRawMessage)) {
				Debug.LogWarning ("WebviewRedirectController: Received same message twice. Not following redirect on second message.");
				return;
			}

			//---------------
			// validate length of the array and should be more than 2
			if (rawMessageValueArray.Length < 3) {

				Debug.LogError ("No loadscene arguments found, in message: " + rawMessage);

				return;
			}
			m_prevRawMessage = rawMessage;

			if (SceneLoader.instance.LastSceneName == "AssessmentsMain" && SceneLoader.instance.navigateParameters.ContainsKey("SkillIndex")) {
				// Handle back press from within Assessment flow
				Transmitter.instance.Send<NativeBackButtonPressedSC>(new NativeBackButtonPressedSC());
				return;
			}
		
			// Everything up to and including "loadscene:" and any following whitespace is removed,
			// ignoring case. For example, "app:LoadScene: Home" becomes "Home".
			Transmitter.instance.Send<NavigationEventRequestedSC>(new NavigationEventRequestedSC(Regex.Replace(rawMessage, @".*loadscene:\s*", "", RegexOptions.IgnoreCase)));

		}

		public void IdentifyRedirectCallFromEditor(string rawMessage)
		{
			// Split on colons with empty parts dropped. For example, "app:loadscene:Home" yields
			// three parts and passes the length check.
			string[] args = rawMessage.Split(":".ToCharArray(),System.StringSplitOptions.RemoveEmptyEntries);
			IdentifyRedirectCall(rawMessage, args);
		}
	}
}
