/*
 * Video player for a read-to-me activity that shows an overlay image once the first video frame is
 * ready, and turns the end-of-activity result into ticket machine data. The loader calls
 * GetPercentWatched when the video ends and StartTicketMachine once the server answers.
 * StartTicketMachine combines the response, the navigation parameters and the below-threshold flag
 * into a TicketMachineData and sends it over the Transmitter. On a replay command the base player
 * handles it first, then any existing ticket machine object is destroyed.
 */
using CYDAVIK.Analytics.V1;
using CYDAVIK.Video.V1;
using UnityEngine;
using UnityEngine.UI;
using CYDAVIK.DalneTia.UserData;
using UnityEngine.Assertions;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Assets.V2;
using CYDAVIK.WebServices.V1;
using CYDAVIK.Core.V1.TicketMachine;
using CYDAVIK.Core.V1.Scenes;
using CYDAVIK.DalneTia.Activities.V1;
using CYDAVIK.UI.V1;
using System.Collections.Generic;

namespace CYDAVIK.DalneTia.ReadToMe
{
	public class ReadToMe : VideoPlayer
	{
		private Image m_overlayImage;
		private readonly string OVERLAY_IMG_OBJ_NAME = "OverlayImage";

		protected override void Awake()
		{
			base.Awake();
			// The first-frame event drives OnReadToMeVideoReady, which relies on m_overlayImage
			// having been found in Start.
			m_mediaPlayerController.ApplyRectRatioFix = true;
			m_mediaPlayerController.OnVideoFirstFrameReady += OnReadToMeVideoReady;
			Transmitter.instance.AddListener<PlayAgainSC>(HandleSC);
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
			// Removes the replay listener added in Awake so a destroyed player no longer receives
			// the command.
			Transmitter.instance.RemoveListener<PlayAgainSC>(HandleSC);
		}

		protected override void Start()
		{
			GameObject objOverlay;
			// The overlay is looked up by its scene object name; if it is absent, m_overlayImage
			// stays null.
			objOverlay = GameObject.Find(OVERLAY_IMG_OBJ_NAME);
			if (objOverlay)
			{
				m_overlayImage = objOverlay.GetComponent<Image>();
			}
			else
			{
				Debug.Log("Image overlay object not found");
			}
		}

		public override void HandleSC(PlayAgainSC command)
		{
			base.HandleSC(command);

			// Removes a ticket machine left over from the previous play so the replay starts
			// without it; nothing happens when none exists.
			CYDAVIK.Core.V1.TicketMachine.TicketMachine tm = CYDAVIK.Core.V1.TicketMachine.TicketMachine.Find();
			if (tm != null)
			{
				GameObject.Destroy(tm.gameObject);
			}
		}

		void OnReadToMeVideoReady()
		{
			// Keeps the overlay's RGB values and only sets alpha to 1, making it fully visible
			// once the video has a frame.
			m_overlayImage.color = new Color(m_overlayImage.color.r, m_overlayImage.color.g, m_overlayImage.color.b, 1.0f);
		}

		public float GetPercentWatched()
		{
			Debug.LogFormat("Time watched: {0}, Duration: {1}", m_timeWatched, m_mediaPlayerController.GetDuration());
			// Scales m_timeWatched by 1000 before dividing by the duration, giving a fraction
			// rather than a percent: 30 against a duration of 60000 gives 0.5, which the loader
			// compares with its 0.6 threshold. A zero duration yields infinity or NaN under float
			// division.
			return (m_timeWatched * 1000.0f) / m_mediaPlayerController.GetDuration();
		}

		public void StartTicketMachine(CYDAVIKWebServicesResponse<Activities.V1.EndActivityPayload> response, int nCID, bool bBelowThresholdPercent)
		{
			int numOfTickets = 0;
			// The total comes from the server's total_points on success, otherwise from the
			// current user's stored points.
			if (response != null && response.m_success)
			{
				numOfTickets = response.m_payload.total_points;
			}
			else
			{
				numOfTickets = UserDataManager.instance.GetCurrentUser().m_points.Value;
			}

			string continueUrl = string.Empty;
			// An explicit continueTo navigation parameter wins; otherwise the URL of the payload's
			// next activity in the block is used, and continueUrl stays empty when neither is set.
			if (SceneLoader.instance.navigateParameters.ContainsKey("continueTo")
				&& !string.IsNullOrEmpty(SceneLoader.instance.navigateParameters["continueTo"]))
			{
				continueUrl = SceneLoader.instance.navigateParameters["continueTo"];
			}
			else if (response != null && response.m_payload != null
				&& response.m_payload.activityInfo != null
				&& response.m_payload.activityInfo[response.m_payload.nextCidInBlock] != null
				&& !string.IsNullOrEmpty(response.m_payload.activityInfo[response.m_payload.nextCidInBlock].m_url))
			{
				continueUrl = response.m_payload.activityInfo[response.m_payload.nextCidInBlock].m_url;
			}

			int newTicketGiven = 0;
			string moreText = string.Empty;
			string moreType = string.Empty;
			// A response with a payload is read even when m_success is false.
			if (response != null && response.m_payload != null)
			{
				newTicketGiven = response.m_payload.points;
				moreText = "More " + response.m_payload.meta_type;
				moreType = response.m_payload.meta_type;
			}

			Debug.LogFormat("Ticket Machine is giving out {0} tickets", newTicketGiven);

			// The activity counts as completed when tickets were given or the video was watched
			// past the threshold, and the five-time audio is skipped exactly when the threshold
			// was missed. With points 0 and bBelowThresholdPercent true, activityCompleted is
			// false.
			TicketMachineData data = new TicketMachineData
			{
				numberOfTickets = newTicketGiven,
				totalNumOfTickets = numOfTickets,
				continueImg = string.Empty,
				continueSound = string.Empty,
				continueUrl = continueUrl,
				currentCid = nCID,
				moreImage = "books",
				moreSound = string.Empty,
				moreText = moreText,
				moreType = moreType,
				moreUrl = string.Empty,
				activityCompleted = (newTicketGiven > 0 || !bBelowThresholdPercent),
				doNotPlayFiveTimeAudio = bBelowThresholdPercent
			};

			// Forwards the zone navigation parameter to the ticket machine only when it is
			// present.
			if (SceneLoader.instance.navigateParameters.ContainsKey("zone"))
			{
				data.parameters = new Dictionary<string, string>{{ "zone", SceneLoader.instance.navigateParameters["zone"] }};
			}				

			var sc = new TicketMachineDataSC(data);
			Transmitter.instance.Send(sc);
		}
			
		void SubtractTicket(int newTicketGiven, ref int numOfTickets, ref Activities.V1.EndActivityPayload response, ref int totalTickets)
		{
			// Caps numOfTickets at newTicketGiven and removes the surplus from the total: with
			// numOfTickets 5, newTicketGiven 2 and totalTickets 10, difference is 3, so
			// numOfTickets becomes 2, response.points 2 and totalTickets 7.
			int difference = numOfTickets - newTicketGiven;			
			numOfTickets = newTicketGiven;
			response.points = newTicketGiven;
			totalTickets -= difference;
		}
	}
}
