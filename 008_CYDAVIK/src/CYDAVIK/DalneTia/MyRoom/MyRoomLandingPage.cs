/*
 * Starts My Room: Awake adds a MyRoomManager and begins its setup. Entry waits until that setup
 * succeeds and the welcome voice-over has loaded. If setup fails, a device-memory modal appears
 * once its message audio has loaded, and its button navigates to the student homepage. The
 * memoryAudioLoaded, setupFailed, setupSucceeded and hasEntered flags let the setup callback and
 * the sound-loaded callback arrive in either order.
 */
using CYDAVIK.DalneTia.MyRoom.UI;
using CYDAVIK.Core.V1.Settings;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Pages.V1;
using CYDAVIK.UI.V1;
using CYDAVIK.UnityAudio.V1;
using MovementEffects;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace CYDAVIK.DalneTia.MyRoom
{
	public class MyRoomLandingPage : BasePageWithParameters
	{
		private MyRoomManager myRoomManager;
		private bool hasEntered = false;
		private bool memoryAudioLoaded;
		private bool setupFailed;
		private bool setupSucceeded;
		private const string SOUND_WELCOME = "my_rooom_vo_welcome";

		private const string INSUFFICIENT_MEMORY_MESSAGE = "There is not enough memory on this device to open My Room.\nYou can explore other features of DalneTia on this device, or access My Room on another device that has more memory.";
		private const string GO_TO_HOMEPAGE_BUTTON_TEXT =  "Go to the Homepage";
		private const string DEVICE_MEMORY_ISSUE_TITLE = "Device Memory Issue";
		private const string GO_TO_HOMEPAGE_AUDIO =  "my_room_vo_go_to_the_homepage";
		private const string INSUFFICIENT_MEMORY_AUDIO =  "my_room_vo_not_enough_memory";

		protected override void Awake ()
		{
			base.Awake();

			Setup();
		}

		protected override void OnReceivedData(WebServices.V1.CYDAVIKWebServicesResponse<WebServices.V1.GetAssetsPayload> response)
		{
			base.OnReceivedData (response);
		}

		protected override void SetupPointerEventHandler(GameObject child, PointerEventHandler pointerEventHandler)
		{
			// Pointer handlers for the page's children are registered through the room manager.
			MyRoomManager.Instance.SetPointerHandler(child, pointerEventHandler);
		}

		private void Setup()
		{
			myRoomManager = gameObject.AddComponent<MyRoomManager>();
			myRoomManager.Setup(SetupComplete);

			gameObject.AddComponent<MyRoomWebServicesWrapper>();
		}

		private void SetupComplete(bool setupSuccess)
		{
			// The loading indicator is hidden whatever the outcome.
			LoadingIndicatorHandler.instance.ShowProgressIndicator(false, null);

			if (setupSuccess)
			{
				setupSucceeded = true;
				Enter ();
			}
			else if (memoryAudioLoaded)
			{
				ShowMemoryExceedeModal();	
			}
			else
			{
				// The memory audio has not loaded yet, so this flag defers the modal until
				// OnSoundLoaded sees that audio.
				setupFailed = true;
			}
		}

		private void ShowMemoryExceedeModal()
		{
			Debug.Log(" Failed Setup. Low Memory and too many items ");

			MemoryExceededModal.MemoryExceededParameters parameters = new MemoryExceededModal.MemoryExceededParameters ();
			parameters.acceptButtonText = GO_TO_HOMEPAGE_BUTTON_TEXT;
			parameters.m_title = DEVICE_MEMORY_ISSUE_TITLE;
			parameters.m_message = INSUFFICIENT_MEMORY_MESSAGE;
			parameters.messageAudioId = INSUFFICIENT_MEMORY_AUDIO;
			parameters.acceptAudioId = GO_TO_HOMEPAGE_AUDIO;	
			parameters.m_acceptCallback = OnInsufficientModalAccepted;
			parameters.m_cancelCallback = null;
			MemoryExceededModal.Create (MyRoomManager.Instance.transform as RectTransform, parameters);
		}

		private void OnInsufficientModalAccepted()
		{
			// Requests navigation to the homepage by page name, with no parameters.
			Transmitter.instance.Send(
				new NavigationEventRequestedSC (
					"StudentHomepageMain", 
					null, 
					false
				)
			);
		}

		/// <summary>
		/// Once the welcome sound loads after a successful setup, entry is attempted again.
		/// </summary>
		protected override void OnSoundLoaded(bool success, string id)
		{
			if (success)
			{
				if (id == SOUND_WELCOME)
				{
					if (setupSucceeded)
					{
						Enter();
					}
				}
				else if (id.Equals(INSUFFICIENT_MEMORY_AUDIO))
				{
					if (setupFailed)
					{
						ShowMemoryExceedeModal();
					}
					memoryAudioLoaded = true;
				}
			}
			else
			{
				Debug.LogWarning ("Failed loading: " + id);
			}
		}

		private void Enter()
		{
			Timing.RunCoroutine(EnterDelay());
		}

		private IEnumerator<float> EnterDelay()
		{
			// Waits one frame's delta time, then begins the enter sequence only if the welcome
			// sound is registered. hasEntered stops a second call, from SetupComplete or
			// OnSoundLoaded, from starting it twice.
			yield return Timing.WaitForSeconds(Timing.DeltaTime);

			if (UnityAudioPlayerController.instance.ValidateUniqueId(SOUND_WELCOME))
			{
				if (myRoomManager != null)
				{
					if (!hasEntered)
					{
						hasEntered = true;
						myRoomManager.EnterSeqBegin();
					}
				}
			}
		}
	}
}
