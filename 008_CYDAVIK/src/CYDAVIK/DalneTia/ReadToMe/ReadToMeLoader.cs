/*
 * Scene loader for the read-to-me activity: it reads the content id from the navigation
 * parameters, instantiates the ReadToMeUI prefab, starts the activity on the server and plays the
 * returned video. The chain runs Start, OnGetInstantiatedGameObject, InitReadToMe, OnReceivedData,
 * DownloadOverlayImage and InitializeVideoPlayer; when playback ends, OnVideoEnd reports the
 * result through EndActivity and OnEndActivityPayload passes it to ReadToMe.StartTicketMachine.
 * The static PARAMETER id and m_bBelowThresholdPercent carry state between these callbacks, and a
 * replay command re-enters the chain at InitReadToMe.
 */
using UnityEngine;
using UnityEngine.UI;
using CYDAVIK.WebServices.V1;
using UnityEngine.Assertions;
using CYDAVIK.Assets.V2;
using CYDAVIK.Analytics.V1;
using CYDAVIK.Core.V1.Scenes;
using CYDAVIK.Core.V1.TicketMachine;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.UI.V1;
using CYDAVIK.Core.V1.Utils;
using CYDAVIK.Video.V1;
using System.Collections.Generic;
using CYDAVIK.DalneTia.Activities.V1;

namespace CYDAVIK.DalneTia.ReadToMe
{
	public class ReadToMeLoader : VideoPlayerLoader
	{
		public const string PREFAB_NAME = "ReadToMeUI";
		public const string OVERLAY_IMG_OBJ_NAME = "OverlayImage";
		/// <summary>
		/// Content id of the activity, set in Start and reused on replay and when the ticket
		/// machine starts; being static, it is shared by all instances.
		/// </summary>
		static int PARAMETER = 0;
		private const string ADDITIONAL_CONTENT_NAME = "VideoPlayer/VideoPlayerAdditionalContent";
		/// <summary>
		/// Compared with the fraction from ReadToMe.GetPercentWatched; a value at or below it
		/// counts as not watched enough.
		/// </summary>
		private const float SUCCESS_PERCENT_THRESHOLD = 0.6f;

		ReadToMePayload m_readToMePayload = null;
		ReadToMeActivityPayload m_readToMeActivityPayload = null;
		ReadToMe m_readToMe = null;
		Image m_overlayImage = null;
		ActivityApiHandler m_activityApiHandler;

		/// <summary>
		/// Set in OnVideoEnd before EndActivity is called, and read when its response arrives.
		/// </summary>
		bool m_bBelowThresholdPercent = false; // used for not giving tickets

		/// <summary>
		/// Debug overrides applied in OnVideoEnd; when both are set, the high value wins because it
		/// is applied second.
		/// </summary>
		public bool bDebug_ForcePercentToLow;
		public bool bDebug_ForcePercentToHigh;

		void Awake()
		{
			// The additional content path is set here, before Start requests the prefab.
			m_additionalContentJson = ADDITIONAL_CONTENT_NAME;
			m_activityApiHandler = new ActivityApiHandler();

			Transmitter.instance.AddListener<NativeBackButtonPressedSC>(HandleSC);
			Transmitter.instance.AddListener<PlayAgainSC>(HandleSC);
			TimeTracker.Start("LoadActivity", false);
		}

		protected override void OnDestroy()
		{
			Transmitter.instance.RemoveListener<NativeBackButtonPressedSC>(HandleSC);
			Transmitter.instance.RemoveListener<PlayAgainSC>(HandleSC);
		}

		void Start()
		{
			// The id comes from navigateParametersObject when it exists, otherwise from the cid
			// navigation parameter; with neither, no prefab is requested and nothing further
			// starts.
			if (Core.V1.Scenes.SceneLoader.instance.navigateParametersObject != null)
			{
				PARAMETER = Core.V1.Scenes.SceneLoader.instance.navigateParametersObject.id;
				Debug.Log("Read to me loaded with the following id: " + PARAMETER);
				BundleStorage.instance.GetInstantiatedGameObject(PREFAB_NAME, OnGetInstantiatedGameObject, null, this);
			}
			else if (Core.V1.Scenes.SceneLoader.instance.navigateParameters.ContainsKey("cid"))
			{
				PARAMETER = Core.V1.Scenes.SceneLoader.instance.navigateParameters["cid"].ToInt();
				Debug.Log("Read to me loaded with the following id: " + PARAMETER);
				BundleStorage.instance.GetInstantiatedGameObject(PREFAB_NAME, OnGetInstantiatedGameObject, null, this);
			}
			// The progress indicator is turned on in every case, including when no prefab was
			// requested.
			LoadingIndicatorHandler.instance.ShowProgressIndicator(true);
		}

		private void InitReadToMe()
		{
			int id = PARAMETER;
			int pathId = 0;
			string strPathId = null;
			int lessonId = 0;
			string strLessonId = null;
			if (SceneLoader.instance != null && SceneLoader.instance.navigateParameters != null)
			{
				// pathid and lessonid are optional; a missing or non-numeric value leaves them at
				// 0, since int.TryParse writes 0 on failure.
				if (SceneLoader.instance.navigateParameters.TryGetValue("pathid", out strPathId))
				{
					if (int.TryParse(strPathId, out pathId))
					{
						UnityEngine.Debug.Log("path id readToMe is " + strPathId);
					}
				}
				if (SceneLoader.instance.navigateParameters.TryGetValue("lessonid", out strLessonId))
				{
					if (int.TryParse(strLessonId, out lessonId))
					{
						UnityEngine.Debug.Log("lesson id readToMe is " + strLessonId);
					}					
				}

			}
			string activityTypeReferenceId = string.Format("native member::native activities::native {0}", "read to me");
			// The server's answer arrives in OnReceivedData.
			m_activityApiHandler.StartActivity<CYDAVIKWebServicesResponse<ReadToMeActivityPayload>>(new StartActivityArgument.StartActivityArgumentsBuilder(id, string.Empty, 0, pathId, lessonId, string.Empty, string.Empty, string.Empty, 0, activityTypeReferenceId).Build(), OnReceivedData);
		}

		public virtual void HandleSC(PlayAgainSC command)
		{
			// Starts a new activity with the same PARAMETER id; ReadToMe handles the same command
			// by removing the old ticket machine.
			InitReadToMe();
		}

		protected override void OnGetInstantiatedGameObject(bool isSuccess, GameObject obj, CYDAVIK.Assets.V2.AssetBundleRequest info)
		{
			// On a failed load the method returns before InitReadToMe, so no activity is started.
			if (!isSuccess || obj == null)
			{
				Debug.LogError("Can not load object " + (info != null ? info.bundleName : "null") + "in class " + base.name);
				return;
			}
			m_readToMe = InitControllerOfType<ReadToMe>(obj);
			InitReadToMe();
		}

		void OnReceivedData(CYDAVIKWebServicesResponse<ReadToMeActivityPayload> response)
		{
			// Both the payload and its engine info are needed; otherwise only a log is written and
			// the video never starts.
			if (response.m_payload != null && response.m_payload.m_engineInfo != null)
			{
				UnityAnalyticsHandler.LogActivityStart(response.m_payload.m_engineInfo.m_activityInfo.m_id, response.m_payload.m_gameResultId, response.m_payload.m_engineInfo.m_activityInfo.m_type);
				
				m_readToMeActivityPayload = response.m_payload;
				m_readToMePayload = response.m_payload.m_engineInfo.m_contentInfo;
				
				GameObject objOverlay;
				objOverlay = GameObject.Find(OVERLAY_IMG_OBJ_NAME);
				if (objOverlay)
				{
					m_overlayImage = objOverlay.GetComponent<Image>();
				}
				else
				{
					Debug.Log("Overlay image object not found.");
				}

				// The video starts only from the overlay download callback, so without the overlay
				// Image component it never plays.
				if (m_overlayImage != null)
				{
					DownloadOverlayImage(m_readToMePayload.m_foregroundImagePath, InitializeVideoPlayer);
				}
				else
				{
					Debug.Log("Overlay image component not found.");
				}
			}
			else
			{				
				Debug.Log(response.m_success + " Payload. The content is missing. ");
			}
		}

		private void InitializeVideoPlayer(bool isSuccess, Sprite assetLoaded, LoadWebAssetRequest<Sprite> assetLoadRequest)
		{
			// A failed download leaves the sprite unchanged, but playback still goes ahead.
			if (isSuccess)
			{
				m_overlayImage.sprite = assetLoaded;
			}

			// Playback needs a non-empty mp4 path; the ogv path is not read here.
			if (!string.IsNullOrEmpty(m_readToMePayload.m_videoPath.m_mp4))
			{
				Debug.Log("Starting Video Player...");
				if (m_readToMe != null)
				{
					m_readToMe.VideoName = m_readToMePayload.m_name;
				}
				// OnVideoEnd is passed as the end callback, which leads to the server EndActivity
				// call.
				StartVideoPlayer(m_readToMePayload.m_videoPath.m_mp4, m_readToMeActivityPayload.m_engineInfo.m_activityInfo.m_id, OnVideoEnd, null);
			}
			else
			{
				Debug.Log("Video path is missing. ");			
			}
		}

		private void OnVideoEnd()
		{
			float percentage = m_readToMe.GetPercentWatched();
			// The {0:P} format prints the fraction as a percent, so 0.5 shows as 50%.
			Debug.LogFormat("<color=green>User has watched {0:P} percent of the video</color>", percentage);

			if (bDebug_ForcePercentToLow)
			{
				percentage = 0.0f;
			}
			if (bDebug_ForcePercentToHigh)
			{
				percentage = 0.75f;
			}

			// At or below 0.6 the activity is ended with a copy of the navigation parameters whose
			// custom_Points is 0; 0.6 exactly takes this branch, while 0.75 sends the parameters
			// unchanged.
			if (percentage <= SUCCESS_PERCENT_THRESHOLD)
			{
				// A copy is made so the overrides do not change SceneLoader's own navigation
				// parameters.
				var newNavigationParameters = new Dictionary<string, string>(Core.V1.Scenes.SceneLoader.instance.navigateParameters);
				newNavigationParameters["custom_Points"] = "0";

				if (SceneLoader.instance.navigateParameters.ContainsKey("member_lesson_id")) {
					newNavigationParameters["member_lesson_id"] = SceneLoader.instance.navigateParameters["member_lesson_id"];
				}
					

				m_bBelowThresholdPercent = true;
				m_activityApiHandler.EndActivity<CYDAVIKWebServicesResponse<Activities.V1.EndActivityPayload>>(m_readToMeActivityPayload.m_gameResultId, newNavigationParameters, OnEndActivityPayload);
			}
			else
			{
				m_bBelowThresholdPercent = false;
				m_activityApiHandler.EndActivity<CYDAVIKWebServicesResponse<Activities.V1.EndActivityPayload>>(m_readToMeActivityPayload.m_gameResultId, SceneLoader.instance.navigateParameters, OnEndActivityPayload);
			}
		}

		private void OnEndActivityPayload(CYDAVIKWebServicesResponse<Activities.V1.EndActivityPayload> payload)
		{
			// The flag chosen in OnVideoEnd tells the ticket machine whether to mark the activity
			// completed and whether to skip the five-time audio.
			m_readToMe.StartTicketMachine(payload, PARAMETER, m_bBelowThresholdPercent);
		}

		public void HandleSC(NativeBackButtonPressedSC command)
		{
			// Answers the native back button by sending ChangeShellPanelSC with true.
			Transmitter.instance.Send(new ChangeShellPanelSC(true));
		}

		private void DownloadOverlayImage(string imagePath, System.Action<bool, Sprite, LoadWebAssetRequest<Sprite>> onDownloadCallback)
		{
			LoadWebAssetRequest<Sprite> loadAssetRequest = new LoadWebAssetRequest<Sprite>();
			// The payload's image path is appended to the CDN content root URL, and the result
			// reaches the given callback.
			loadAssetRequest.m_url = WebServicesWrapper.instance.GetDomainWithKey(ServicesWrapperBase.DomainKey.CdnContentRootUrl) + imagePath;
			loadAssetRequest.m_callback = onDownloadCallback;
			WebServicesWrapper.instance.GetAsset<Sprite>(loadAssetRequest);
		}

		private BaseEventLogPayload GetBaseEventLogPayload()
		{
			return null;
		}
	}
}
