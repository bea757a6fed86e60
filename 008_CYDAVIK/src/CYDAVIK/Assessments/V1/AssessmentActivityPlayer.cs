/*
 * Adapts the activity player to assessments. From construction until Dispose it listens for
 * PlayAgainSC and asks the navigation service to replay the activity. It ends the activity with
 * the game result id from the stored start payload and a 2 second ticket machine delay. Its ticket
 * data shows no "more" content or favorites button and is placed on fixed render layers.
 */
using CYDAVIK.DalneTia.Activities.V1;
using CYDAVIK.Assessments.V1.WebService.Payloads;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Core.Utils.V2;
using CYDAVIK.KrakenIoc.Core.V1;
using CYDAVIK.WebServices.V1;
using UnityEngine;

namespace CYDAVIK.Assessments.V1
{
	public class AssessmentActivityPlayer : ActivityPlayer<AssessmentActivityPayload>, IAssessmentActivityPlayer	
	{
		/// <summary>
		/// Injected by the IoC container; HandlePlayAgain depends on it being set before any
		/// PlayAgainSC arrives.
		/// </summary>
		[Inject]		private IAssessmentNavigationService _navigationService;
		public AssessmentActivityPlayer()
		{
			// The listener is added here, so Dispose must be called to remove it; otherwise the
			// Transmitter keeps calling this instance.
			Transmitter.instance.AddListener<PlayAgainSC>( HandlePlayAgain );
		}
        
		public void Dispose()
		{
			Transmitter.instance.RemoveListener<PlayAgainSC>( HandlePlayAgain );
		}



		/// <summary>
		/// StartActivity must have received a valid response first, since the game result id is
		/// read from _activityPayload.
		/// </summary>
		public void EndActivity(Transform ticketMachineParent)
		{
			CYDAVIKLog.Log(AssessmentLogCat.ASMTPlayer, "End Activity");

			// Overrides the 1 second default so the ticket machine waits 2 seconds after the end
			// response.
			_ticketMachineDelay = 2f;

			// note you cannot pass in nothing to base class. you must use the base class not a member function
			base.EndActivity( _activityPayload.GameResultId );
		}



        protected override TicketMachineData BuildTicketMachineData( CYDAVIKWebServicesResponse<EndActivityPayload> response, string continueUrl_, string cid_ )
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
                moreType = string.Empty,
                moreText = string.Empty,
                moreUrl = string.Empty,
                hasFavoritesButton = false
            };

            // These layer and sort values place the ticket machine above default content at sort
            // depth 100.
            tmd.layerToSet = "TicketMachine";
            tmd.sortLayerToSet = "Default";
            tmd.sortLayerDepthToSet = 100;

            return tmd;
        }

        private void HandlePlayAgain(PlayAgainSC command)
        {
            _navigationService.ReplayActivity();
        }
	}
} // namespace
