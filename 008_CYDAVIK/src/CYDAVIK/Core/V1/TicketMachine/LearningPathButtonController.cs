/*
 * Sends the user to a configured learning-path route when clicked, and hides the button when that
 * route is blacklisted. The route is a serialized field, so a value set in the inspector replaces
 * the default. The blacklist check runs while the button connects to the ticket machine, after the
 * base connection.
 */
using CYDAVIK.Core.V1.Scenes;
using CYDAVIK.Core.Synapse.V1;
using UnityEngine;
using System.Collections.Generic;

namespace CYDAVIK.Core.V1.TicketMachine
{
	/// <summary>
	/// Stay On Learning Path Button.
	/// </summary>
	public class LearningPathButtonController : TicketMachineButtonController
	{		
		[SerializeField]
		private string m_learningPath = "/html5/abc/path_section";

		//----------------------------------------------------
		// Awake
		//----------------------------------------------------
		private void Awake() 
		{
			m_soundId = "stayonlearningpath";
		}

		//----------------------------------------------------
		// OnPointerDidClick
		//----------------------------------------------------
		protected override void OnPointerDidClick()
		{
            base.OnPointerDidClick();
			// Sends an empty parameter map, unlike the continue button, which forwards the ticket
			// machine's parameters.
			NavigationEventRequestedSC navRequest = new NavigationEventRequestedSC(m_learningPath, new Dictionary<string, string>(), false);
			Transmitter.instance.Send<NavigationEventRequestedSC>(navRequest);
		}

		protected override string GetAnalyticsID()
		{
			return "native ticket machine:native learning path";
		}

		/// <summary>
		/// Connects to ticketmachine controller.
		/// </summary>
		protected override void ConnectToTM()
		{
			base.ConnectToTM();
			// A deactivated button cannot be clicked, so a blacklisted route is never requested
			// from here.
			if(SceneChecker.instance.IsBlacklisted(m_learningPath) )
			{
				gameObject.SetActive(false);
			}
		}

	}
}
