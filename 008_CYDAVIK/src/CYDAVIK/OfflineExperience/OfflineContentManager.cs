/*
 * Coordinates the offline content page. In Awake it loads the platform's bundled app list and
 * feeds it to AppSessionManager as a successful response. It then subscribes to session, resource,
 * logout, connection and back-button messages. A connection regain arms a flag, and the next
 * resource enumeration clears offline mode, regenerates the Shell and requests a session restore.
 * The class also toggles between the activity view and the reorder view. Every listener added in
 * Awake is removed in OnDestroy.
 */
using System.Collections;
using System.Collections.Generic;
using CYDAVIK.DalneTia.Shell;
using CYDAVIK.DalneTia.UserData;
using CYDAVIK.AppSession.V1;
using CYDAVIK.Core.ConnectivityManager;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.ResourceEnumerate;
using CYDAVIK.WebServices.V1;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityEngine.UI;


namespace CYDAVIK.OfflineExperience
{
	public class OfflineContentManager : MonoBehaviour
	{
		#region config variables
		[SerializeField] GameObject m_activityView;
		[SerializeField] GameObject m_reorderView;
		[SerializeField] Button m_BackButton;
		[SerializeField] GameObject m_contentParent;
		#endregion

		#region enums

		public enum NavigationSections
		{
			MY_DOWNLOADS,
			DOWNLOAD_MORE,
			MY_FAVORITES,
			MY_LESSONS,
			RELATED_ACTIVITIES,
			MANAGE_STORAGE
		}

		#endregion

		#region cached members
		/// <summary>
		/// Set once in InitDeeplinking; DeeplinkManager reads it through GetConstelationApps.
		/// </summary>
		private AppSession.V1.ConstellationAppEnumerateApps m_apps;

		private NavigationSections m_currentSection = NavigationSections.MY_DOWNLOADS;
		private NavigationSections m_previousSection = NavigationSections.MY_DOWNLOADS;

		/// <summary>
		/// Armed by a connection regain and consumed by the next ResourceEnumerateSC, so a
		/// reconnect triggers at most one return to online mode.
		/// </summary>
		private bool m_waitNextResourceEnumarate = false;
		private bool m_isValidating = false;
		/// <summary>
		/// True while the reorder view is showing. It flips on each ToggleReorderView call.
		/// </summary>
		private bool m_toggleStatus = false;
		#endregion

		#region functions
		private void Awake()
		{
			InitDeeplinking();

			Transmitter.instance.AddListener<ValidatedSessionSC>(HandleSC);
			Transmitter.instance.AddListener<ResourceEnumerateSC>(HandleSC);
			Transmitter.instance.AddListener<LogoutSC>(HanldeSC);
			Transmitter.instance.AddListener<ConnectionChangeStatusSC>(ChangedStatus);
			Transmitter.instance.AddListener<NativeOfflineContentBackButtonPressedSC>(BackPressed);
		}

		private void OnDestroy()
		{
			Transmitter.instance.RemoveListener<ValidatedSessionSC>(HandleSC);
			Transmitter.instance.RemoveListener<ResourceEnumerateSC>(HandleSC);
			Transmitter.instance.RemoveListener<LogoutSC>(HanldeSC);
			Transmitter.instance.RemoveListener<ConnectionChangeStatusSC>(ChangedStatus);
			Transmitter.instance.RemoveListener<NativeOfflineContentBackButtonPressedSC>(BackPressed);
		}

		private void BackPressed(NativeOfflineContentBackButtonPressedSC obj)
		{
		}

		private void ChangedStatus(ConnectionChangeStatusSC obj)
		{
			if (obj.HasConnection)
			{
				// Losing the connection does not clear the flag, so a reconnect followed by a drop
				// still acts on the next enumeration.
				m_waitNextResourceEnumarate = true;
			}
		}

		void Start()
		{
		}

		void OnEnable()
		{
			SceneManager.sceneLoaded += OnSceneLoaded;
		}

		void OnDisable()
		{
			SceneManager.sceneLoaded -= OnSceneLoaded;
		}

		void OnSceneLoaded(Scene scene, LoadSceneMode mode)
		{
		}

		public void Init()
		{
		}

		void InitDeeplinking()
		{
			TextAsset _appText = null;
			
			// Every non-Android platform, the editor included, loads the iOS list, and the chosen
			// resource must exist or reading its text fails.
			if (Application.platform == RuntimePlatform.Android)
			{
				_appText = Resources.Load<TextAsset>("Data/apps_android");
			}
			else
			{
				_appText = Resources.Load<TextAsset>("Data/apps_ios");
			}

			m_apps = JsonConvert.DeserializeObject<AppSession.V1.ConstellationAppEnumerateApps>(_appText.text);
			// Wrapping the local data as a successful web response lets AppSessionManager take it
			// through the same handler it uses for server data, without a network call.
			CYDAVIKWebServicesResponse<AppSession.V1.ConstellationAppEnumerateApps> response = new CYDAVIKWebServicesResponse<AppSession.V1.ConstellationAppEnumerateApps>();
			response.m_success = true;
			response.m_payload = m_apps;
			AppSessionManager.instance.OnStoreSpecificConstellationGetAppInfo(response);
		}

		public AppSession.V1.ConstellationAppEnumerateApps GetConstelationApps()
		{
			return m_apps;
		}

		/// <summary>
		/// The page's mode toggle (both its events): the reorder view with the apps in place of the
		/// activity view, and back once their order is saved on the server (or queued offline).
		/// </summary>
		public void ToggleReorderView()
		{
			// The flag flips before the save finishes, while the views switch back only inside the
			// save callback. If that callback never runs, the reorder view stays visible even
			// though the next toggle will open it again.
			m_toggleStatus = !m_toggleStatus;
			RearrangeView reorderView = m_reorderView.GetComponent<RearrangeView>();
			if (m_toggleStatus)
			{
				m_activityView.SetActive(false);
				m_reorderView.SetActive(true);
				reorderView.SetUpReorderView(RearrangeView.ItemType.APPS);
				return;
			}
			reorderView.SaveOrderToServer(() =>
			{
				m_reorderView.SetActive(false);
				m_activityView.SetActive(true);
			});
		}

		public bool IsActivityVideo(string p_type)
		{
			// A substring test, so a type such as "video_story" or "navigation" counts, and p_type
			// must be non-null.
			return p_type.Contains("video") || p_type.Contains("animation") || p_type.Contains("nav");
		}

		private IEnumerator PageLoadingIndicatorCoroutine()
		{
			yield return new WaitForEndOfFrame();
		}


		public void HandleSC(CYDAVIK.ResourceEnumerate.ResourceEnumerateSC command)
		{
			// Resetting the flag first means a second enumeration message does not regenerate the
			// Shell again.
			if (m_waitNextResourceEnumarate)
			{
				m_waitNextResourceEnumarate = false;

				ConnectivityManager.Instance.m_isOffline = false;
				Shell.instance.m_doNotRegenerate = false;
				Shell.instance.Regenerate();

				Transmitter.instance.Send(new RestoreSessionSC());
			}
		}

		public void HandleSC(ValidatedSessionSC command)
		{
			// An expired subscription stops all further handling of this session message.
			if (OfflineExperienceWebServices.instance.CheckForExpiredSubscription(command.userDataPayload))
			{
				return;
			}

			// Navigation and regeneration happen only when a validation is in progress and a
			// current user exists, and the flag is cleared so this runs once per validation.
			if (m_isValidating)
			{
				if (UserDataManager.instance != null)
				{
					if (UserDataManager.instance.GetCurrentUser() != null)
					{
						// read the users goToLocation to determine if to navigate back to Play Space
						Transmitter.instance.Send(new NavigationEventRequestedSC(UserDataManager.instance.GetUserGoToLocation()));

						m_isValidating = false;

						Shell.instance.m_doNotRegenerate = false;
						Shell.instance.Regenerate();
					}
				}
			}
		}

		public void HanldeSC(LogoutSC command)
		{
			// Only when offline does logout navigate here to the login page, and the online path
			// is left to other handlers.
			if (!ConnectivityManager.Instance.IsNetworkConnected())
			{
				Transmitter.instance.Send(new NavigationEventRequestedSC("LoginPage"));
			}
		}
		#endregion
    }
}
