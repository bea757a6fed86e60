/*
 * Adds the current activity to the user's favorites on click, then shows a confirmation popup once
 * the web service responds. The click first turns off ticket awarding, then runs the base
 * handling. It then posts an argument string built from the user id and the current activity id.
 * The response callback asks the UI layer to create a localized popup while none is cached.
 * Creation reports back through OnFavPopupCreate, which stores, registers and shows the modal.
 */
using CYDAVIK.Core.V1.UI;
using CYDAVIK.WebServices.V1;
using UnityEngine;

namespace CYDAVIK.Core.V1.TicketMachine
{
	/// <summary>
	/// Favorites Button
	/// </summary>
	public class FavoritesButtonController : TicketMachineButtonController
	{
		private const string m_favorites_endpoint = "user_add_favorite_activity";

		private FavoritesPopupModal m_favModal;

		//----------------------------------------------------
		// Awake
		//----------------------------------------------------
		private void Awake() 
		{
			m_soundId = "addtofavorites";
		}

		//----------------------------------------------------
		// OnPointerDidClick
		//----------------------------------------------------
		protected override void OnPointerDidClick()
		{
			// Ticket awarding is switched off only if a ticket machine is found; the request is
			// still sent when none exists.
			TicketMachine ticketMachine = TicketMachine.Find();
			if(ticketMachine != null)
			{
				ticketMachine.awardingTickets = false;
			}

			base.OnPointerDidClick();
			var user = CYDAVIK.DalneTia.UserData.UserDataManager.instance.GetCurrentUser();
			// For user id 42 and activity 7 this yields [42, [{"activity_id":7}]], built by plain
			// concatenation.
			string args = "[" + user.m_id + ", [{\"activity_id\":" + m_tmData.currentCid + "}]]";
			var parameters = new System.Collections.Generic.Dictionary<string, string>();
			parameters["arguments"] = args;
			
			// OnFavoriteAdded is the only handler supplied, and the popup can only appear through
			// it.
			WebServicesWrapper.instance.ApiRequestWithEndpoint<CYDAVIKWebServicesResponse<string>>(
				m_favorites_endpoint,
				parameters,
				OnFavoriteAdded,
				null,
				null
			);
		}

		private void InitializeFavoritePopup()
		{
			// Once a modal has been cached, this method creates nothing more.
			if ( m_favModal == null )
			{
				Modal.Parameters parameters = new Modal.Parameters();
				parameters.m_title = global::Core.Localization.LinguaFranca.Runtime.TranslationInterpreter.instance.LocalizeString( "Favorites" );
				parameters.m_message = global::Core.Localization.LinguaFranca.Runtime.TranslationInterpreter.instance.LocalizeString("This activity has been added to your favorites." );

				UILayer uiLayer = UILayer.Find();			
				if(uiLayer != null)
				{
					FavoritesPopupModal.Create( uiLayer, parameters, OnFavPopupCreate );
				}
				else
				{
					Debug.LogError( "Unable to initialize the Favorites Popup Modal because there is no UILayer present!" );
				}					
			}
		}

		private void OnFavPopupCreate(FavoritesPopupModal p_popup)
		{
			// Looks the layer up again rather than receiving it, then registers the modal with the
			// layer before showing it.
			UILayer uiLayer = UILayer.Find();

			m_favModal = p_popup;
			uiLayer.ShowModal(m_favModal);

			// Hide, activate, then Show, so the show starts from a hidden but active object.
			m_favModal.Hide();
			m_favModal.gameObject.SetActive(true);
			m_favModal.Show();
		}

		/// <summary>
		/// The callback when the Add Favorite API is reponded.
		/// </summary>
		/// <param name="response"> The response of the API </param>
		private void OnFavoriteAdded(CYDAVIKWebServicesResponse<string> response)
		{
			InitializeFavoritePopup();
		}

	//----------------------------------------------------
		// GetAnalyticsID
		//----------------------------------------------------
		protected override string GetAnalyticsID()
		{
			// With activityType "quiz" and currentCid 12 this ends in ":native quiz:native 12".
			return string.Format("native ticket machine:native favorite:native {0}:native {1}", m_tmData.activityType, m_tmData.currentCid);
		}
	}
}
