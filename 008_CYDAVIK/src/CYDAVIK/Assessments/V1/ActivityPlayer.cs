/*
 * Runs one server-backed activity session from start to ticket reward. StartActivity writes the
 * cid and page detail into the shared scene navigation parameters and asks the API handler to
 * start the activity. A valid response is stored in _activityPayload and passed to the caller's
 * callback. EndActivity sends the end request; its response picks a continue URL, reduces the cid
 * to its first value and builds ticket machine data. After _ticketMachineDelay seconds that data
 * goes to the ticket machine through a Transmitter command, sent 0.1 seconds later by a coroutine.
 */
using System.Collections.Generic;
using CYDAVIK.DalneTia.Activities.V1;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Core.Utils.V2;
using CYDAVIK.Core.V1.Scenes;
using CYDAVIK.WebServices.V1;
using UnityEngine;

namespace CYDAVIK.Assessments.V1
{
	/// <summary>
	/// T is the payload type that start responses are read into; subclasses fix T and may override
	/// BuildTicketMachineData to change what the ticket machine shows.
	/// </summary>
	public class ActivityPlayer<T> where T : Payload
	{
		protected ActivityApiHandler _activityApiHandler = new ActivityApiHandler();
		/// <summary>
		/// Set only when a start response validates; subclasses read it later, e.g.
		/// AssessmentActivityPlayer takes GameResultId from it to end the activity.
		/// </summary>
		protected T _activityPayload;
		/// <summary>
		/// Holds only the latest caller: a second StartActivity before the first response replaces
		/// it, so both responses go to the newer callback.
		/// </summary>
		protected System.Action<T> _startActivityCallback;
		/// <summary>
		/// Written by EndActivityResponse and read by InvokeTicketMachine after the delay, so
		/// whichever end response was handled last is what the ticket machine shows.
		/// </summary>
		protected TicketMachineData _ticketMachineData;
		/// <summary>
		/// Seconds between handling the end response and InvokeTicketMachine;
		/// AssessmentActivityPlayer raises it to 2.
		/// </summary>
		protected float _ticketMachineDelay = 1f;
		/// <summary>
		/// When non-null, the ticket machine command is built with this parent; nothing in this
		/// class assigns it.
		/// </summary>
		protected Transform _ticketMachineParent;



		public virtual void StartActivity(int cid, System.Action<T> callback)
		{
			CYDAVIKLog.Log("Start Activity " + cid);

			// store the data to be compiled and returned later
			// NOTE: This is the only place we need to muck with the startActivity parameters
            Dictionary<string, string> parameters = SceneLoader.instance.navigateParameters;
			parameters[ "cid" ] = cid.ToString();

			parameters[ "pageDetail" ] = string.Format( "{0}::native activities:native assessment player", "native member" );
			
			_startActivityCallback = callback;

			_activityApiHandler.StartActivity<CYDAVIKWebServicesResponse<T>>( parameters, StartActivityResponse );
		}



		private void StartActivityResponse(CYDAVIKWebServicesResponse<T> response)
		{
			// When validation yields null, nothing is stored and the callback is not called, so
			// the caller gets no notice of the failure.
			T payload = WebResponseUtils.ValidateResponse( response );
			if ( payload == null )
				return;

			_activityPayload = payload;
			
			_startActivityCallback(payload);
		}



		public virtual void EndActivity(long gameId)
		{
            // Falls back to a fresh dictionary so the end request can still carry its page info
            // value when no navigation parameters exist.
            Dictionary<string, string> parameters = SceneLoader.instance.navigateParameters;
            if( parameters == null )
            {
                parameters = new Dictionary<string, string>();
            }
            parameters["page_info_value"] = string.Format( "{0}::native activities:native book player", "native member" );

			_activityApiHandler.EndActivity<CYDAVIKWebServicesResponse<EndActivityPayload>>( gameId, parameters, EndActivityResponse );
		}



		private void EndActivityResponse(CYDAVIKWebServicesResponse<EndActivityPayload> response)
		{
			CYDAVIKLog.Log("EndActvityCompleted, response = " + Newtonsoft.Json.JsonConvert.SerializeObject(response, Newtonsoft.Json.Formatting.Indented));

			// A response without a payload ends the flow here: no ticket data is built and no
			// ticket machine appears.
			if ( response.m_payload == null )
				return;

            string continueUrl = string.Empty;
            // The continue URL is chosen in priority order: the next cid in the block when
            // activityInfo holds it, then the next member lesson activity, then a non-empty
            // continueTo navigation parameter, otherwise an empty string.
            if (response.m_payload.activityInfo != null && response.m_payload.activityInfo.ContainsKey( response.m_payload.nextCidInBlock ))
            {
                continueUrl = response.m_payload.activityInfo[response.m_payload.nextCidInBlock].m_url;

                // Adds bid if not in url for activity flow
                if ( !continueUrl.Contains( "bid" ) && SceneLoader.instance.navigateParameters.ContainsKey( "bid" ) )
                {
                    // Appends with "&", so the URL must already carry a query string; e.g.
                    // "…?cid=5" with bid 12 becomes "…?cid=5&bid=12". Contains("bid") matches the
                    // text anywhere in the URL.
                    continueUrl = continueUrl + "&bid=" + SceneLoader.instance.navigateParameters["bid"];
                }
            }
            else if (response.m_payload.nextMemberLessonActivityId != 0)
            {
                // This branch runs when nextCidInBlock is not a key, and it reads activityInfo by
                // the member lesson activity id; it also sets a member_lesson_id cookie taken from
                // the navigation parameters.
                continueUrl = response.m_payload.activityInfo[response.m_payload.nextMemberLessonActivityId].m_url;
                //Add cookie for book reader state restoration
                CYDAVIK.DalneTia.Webview.UnityWebviewController.instance.m_Webview.SetCookie(
                    WebServicesWrapper.instance.GetDomainWithKey( ServicesWrapperBase.DomainKey.SiteRootUrl ),
                    "member_lesson_id", SceneLoader.instance.navigateParameters["member_lesson_id"], CYDAVIK.DalneTia.Webview.UnityWebviewController.m_primaryDomain );
            }
            else if (SceneLoader.instance.navigateParameters.ContainsKey( "continueTo" ) && !string.IsNullOrEmpty( SceneLoader.instance.navigateParameters["continueTo"] ))
            {
                continueUrl = SceneLoader.instance.navigateParameters["continueTo"];
            }
            // Defaults to "0" so BuildTicketMachineData can always parse a number. A list keeps
            // only its first entry, e.g. "123,456" becomes "123".
            string cid = "0";
            if (SceneLoader.instance.navigateParameters.ContainsKey( "cid" ))
            {
                cid = SceneLoader.instance.navigateParameters["cid"];

                if ( cid.Contains( "," ) )
                    cid = cid.Substring( 0, cid.IndexOf( "," ) );
            }
            _ticketMachineData = BuildTicketMachineData( response, continueUrl, cid );
            // The ticket machine is not shown right away; it waits _ticketMachineDelay seconds (1
            // by default).
            MovementEffects.Timing.CallDelayed( _ticketMachineDelay, InvokeTicketMachine );
		}



        /// <summary>
        /// Maps the end payload's points and meta type into ticket data; int.Parse throws if cid_
        /// is not a whole number.
        /// </summary>
        protected virtual TicketMachineData BuildTicketMachineData( CYDAVIKWebServicesResponse<EndActivityPayload> response, string continueUrl_, string cid_ )
        {
            TicketMachineData tmd = new TicketMachineData
            {
                numberOfTickets = response.m_payload.points,
                totalNumOfTickets = response.m_payload.total_points,
                continueImg = string.Empty,
                continueSound = string.Empty,
                continueUrl = continueUrl_,
                currentCid = int.Parse( cid_ ),
                activityType = response.m_payload.meta_type,
                moreImage = string.Empty,
                moreSound = string.Empty,
                moreType = response.m_payload.meta_type,
                moreText = "More " + response.m_payload.meta_type,
                moreUrl = string.Empty
            };
            return tmd;
        }



        /// <summary>
        /// The manager is created on first use, so the command sent below has a receiver even when
        /// no ticket machine existed before.
        /// </summary>
        private void InvokeTicketMachine()
		{
			// Check if TicketMachineManager was created
			if( TicketMachineManager.Instance == null)
			{
				CYDAVIKLog.Log("Creating Ticket Machine");
				TicketMachineManager.Create();
			}

            // Assemble ticket machine command data
            TicketMachineDataSC ticketMachineDataSC;
            if ( _ticketMachineParent == null )
            {
                ticketMachineDataSC = new TicketMachineDataSC( _ticketMachineData );
            }
            else
            {
                ticketMachineDataSC = new TicketMachineDataSC( _ticketMachineData );                                // for some reason required on initial call for layerToSet to be recognized correctly
                ticketMachineDataSC = new TicketMachineDataSC( _ticketMachineData, _ticketMachineParent );
            }

            // Delays call to showing ticket machine since end activity fires too early
            MovementEffects.Timing.RunCoroutine (this.CallTicketMachine(ticketMachineDataSC));
		}

        /// <summary>
        /// Waits 0.1 seconds before sending the command, then ends one frame later.
        /// </summary>
        private System.Collections.Generic.IEnumerator<float>CallTicketMachine( TicketMachineDataSC command)
        {
            yield return 0.1f;
            Transmitter.instance.Send( command );
            yield return 0f;
        }
    }
} // namespace
