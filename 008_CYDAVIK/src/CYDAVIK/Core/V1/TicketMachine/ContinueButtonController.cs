/*
 * Handles a click on the ticket machine's continue button by choosing one of three outcomes from
 * the ticket machine data and the scene loader's navigation parameters. A non-empty continue URL
 * that is not suppressed either dismisses the machine, when it equals the "ignore" sentinel, or
 * requests navigation to that URL with the data's parameters. Otherwise a native back-button event
 * is sent instead. Each outcome is sent as a message through the Transmitter after the base click
 * handling has run.
 */
using CYDAVIK.Core.V1.Scenes;
using CYDAVIK.Core.Synapse.V1;
using UnityEngine;

namespace CYDAVIK.Core.V1.TicketMachine
{
	/// <summary>
	/// Continue Button
	/// </summary>
	public class ContinueButtonController : TicketMachineButtonController
	{
		#region V3 Keys
		private const string TM_ACTIVITY_TYPE_KEY       = "";
		private const string TM_LAST_ACTIVITY_KEY       = "";
		private const string TM_CURRENT_ACTIVITY_URL_KEY= "";
		private const string TM_NEXT_ACTIVITY_URL_KEY   = "";
		#endregion // V3 Keys

		/// <summary>
		/// Sentinel continue URL that closes the ticket machine in CONTINUE mode without navigating
		/// anywhere.
		/// </summary>
		private const string TM_IGNORE_CONTINUE_URL     = "ignore";

		//----------------------------------------------------
		// Awake
		//----------------------------------------------------
		private void Awake() 
		{
			m_soundId = "continuenextactivity";
		}

		//----------------------------------------------------
		// OnPointerDidClick
		//----------------------------------------------------
		protected override void OnPointerDidClick()
		{
			base.OnPointerDidClick();
			Debug.Log("Continue Button Clicked!");

			// Only the presence of this key matters, so any value, even an empty one, disables the
			// continue URL and forces the back-button path.
			bool preventContinueOverride = SceneLoader.instance.navigateParameters.ContainsKey("prevent_continue_override");

			if(!string.IsNullOrEmpty(m_tmData.continueUrl) && !preventContinueOverride)
			{
				// Checked before navigation so that the sentinel is never sent as a scene name.
				if(m_tmData.continueUrl == TM_IGNORE_CONTINUE_URL)
				{
					Transmitter.instance.Send<TicketMachineDismissedSC>(new TicketMachineDismissedSC(TicketMachineDismissedSC.TM_Mode.CONTINUE));
					return;
				}
				Debug.Log("Loading Unity scene with synapse shortcut.");
				NavigationEventRequestedSC populateAndLaunchNavRequest = new NavigationEventRequestedSC();
				populateAndLaunchNavRequest.m_scene = m_tmData.continueUrl;
				populateAndLaunchNavRequest.m_parameters = m_tmData.parameters;
				Transmitter.instance.Send<NavigationEventRequestedSC>(populateAndLaunchNavRequest);
			}
			else
			{
				// Reached when continueUrl is null or empty, or when the override is prevented.
				Debug.Log("Unity Editor using back button instead of data!");
				Transmitter.instance.Send<NativeBackButtonPressedSC>(new NativeBackButtonPressedSC());
			}
		}

		//----------------------------------------------------
		// GetAnalyticsID
		//----------------------------------------------------
		protected override string GetAnalyticsID()
		{
			return "native ticket machine:native continue";
		}
	}
}
