/*
 * Builds the offline home screen from a downloaded content hierarchy and hands control back to the
 * online app when a connection returns. Start deserializes the category list and creates one app
 * icon per category under _appParentLocation, with one activity thumbnail per activity nested
 * inside that icon. The more-apps panel is filled from a lighter hierarchy the first time it is
 * shown. While enabled, the component listens on the Transmitter for video, connection, session,
 * resource-enumeration and logout messages. Two flags carry a reconnect across later messages:
 * _waitNextResourceEnumerate and _isValidatingUser.
 */
using System;
using System.Collections.Generic;
using System.IO;
using CYDAVIK.AppSession.V1;
using CYDAVIK.Core.ConnectivityManager;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.DalneTia.UserData;
using CYDAVIK.OfflineExperience.Data;
using CYDAVIK.OfflineExperience.V2.Analytics;
using CYDAVIK.ResourceEnumerate;
using CYDAVIK.UI.V1;
using CYDAVIK.WebServices.V1;
using Newtonsoft.Json;
using UnityEngine;

namespace CYDAVIK.OfflineExperience.V2
{
	public class DisplayOfflineData : MonoBehaviour
	{
		/// <summary>
		/// Template components taken from prefabs loaded in Awake or on demand; each stays null if
		/// its prefab is not found.
		/// </summary>
		private IOfflineAppDataContainer _appContainer;
		private IOfflineAppDataContainer _moreAppsContainer;
		private IOfflineActivityDataContainer _activityContainer;
		/// <summary>
		/// Set by a reconnect that finds a stored token; the next matching ValidatedSessionSC
		/// clears it.
		/// </summary>
		private bool _isValidatingUser;
		/// <summary>
		/// Set when a reconnect had to reinitialize web services; the next ResourceEnumerateSC
		/// clears it.
		/// </summary>
		private bool _waitNextResourceEnumerate;
		private OfflineExperienceTracker _tracker;
		
		private const string _appContainerPath = "!PrefabsForBundlesOnly/AnyPlatform/international/AnyCountry/sdpi/NoEvent/NoRotation/MyVideo_OfflineExperience/MyVideo_OfflineExperience";
		private const string _activityContainerPath = "!PrefabsForBundlesOnly/AnyPlatform/international/AnyCountry/sdpi/NoEvent/NoRotation/MyVideoItem_OfflineExperience/MyVideoItem_OfflineExperience";
		private const string _moreAppsContainerPath = "!PrefabsForBundlesOnly/AnyPlatform/international/AnyCountry/sdpi/NoEvent/NoRotation/AppButton_MoreApps_OfflineExperience/AppButton_MoreApps_OfflineExperience";
		
		[SerializeField] private Transform _appParentLocation;
		[SerializeField] private Transform _moreAppsParentLocation;
		/// <summary>
		/// The same dictionary instance is passed to every activity thumbnail's Init; Awake adds
		/// its single entry.
		/// </summary>
		private readonly Dictionary<int, int> _lyricColorOverrides = new Dictionary<int, int>();

		private void Awake()
		{
			// Creating a tracker here lets logout and more-apps messages use it before any video
			// has played.
			_tracker = new OfflineExperienceTracker();
			var prefabToInstantiateA = Resources.Load(_appContainerPath) as GameObject;
			if (prefabToInstantiateA != null)
			{
				_appContainer = prefabToInstantiateA.GetComponent<IOfflineAppDataContainer>();
			}
			var prefabToInstantiateB = Resources.Load(_activityContainerPath) as GameObject;
			if (prefabToInstantiateB != null)
			{
				_activityContainer = prefabToInstantiateB.GetComponent<IOfflineActivityDataContainer>();
			}
			_lyricColorOverrides.Add(0, 0xffffff);
		}

		private void OnEnable()
		{
			// Keeps the connectivity manager from showing online/offline popups while this screen
			// handles connection changes itself.
			ConnectivityManager.Instance.SuppressOnlineOfflinePopups = true;
			Transmitter.instance.AddListener<OfflineActivityVideoBeginSC>(HandleBeginVideo);
			Transmitter.instance.AddListener<NativeOfflineContentBackButtonPressedSC>(HandleVideoBackPressed);
			Transmitter.instance.AddListener<ValidatedSessionSC>(HandleSC);
			Transmitter.instance.AddListener<ResourceEnumerateSC>(HandleSC);
			Transmitter.instance.AddListener<ConnectionChangeStatusSC>(HandleSC);
            Transmitter.instance.AddListener<ResourceEnumerateSC>(HandleSC);
			Transmitter.instance.AddListener<OfflineLookingAtOtherAppsSC>(SetAppIconView);
			Transmitter.instance.AddListener<LogoutSC>(HandleSC);
		}

		/// <summary>
		/// Removes the handlers added in OnEnable, so a disabled screen no longer reacts to
		/// messages.
		/// </summary>
		private void OnDisable()
		{
			Transmitter.instance.RemoveListener<OfflineActivityVideoBeginSC>(HandleBeginVideo);
			Transmitter.instance.RemoveListener<NativeOfflineContentBackButtonPressedSC>(HandleVideoBackPressed);
			Transmitter.instance.RemoveListener<ValidatedSessionSC>(HandleSC);
			Transmitter.instance.RemoveListener<ResourceEnumerateSC>(HandleSC);
			Transmitter.instance.RemoveListener<ConnectionChangeStatusSC>(HandleSC);
			Transmitter.instance.RemoveListener<ResourceEnumerateSC>(HandleSC);
			Transmitter.instance.RemoveListener<OfflineLookingAtOtherAppsSC>(SetAppIconView);
			Transmitter.instance.RemoveListener<LogoutSC>(HandleSC);
		}
		
		private void HandleBeginVideo(OfflineActivityVideoBeginSC command)
		{	
			// Each playback gets a new Guid and tracker. The callback captures the local tracker,
			// so the end event reaches the tracker that started the activity even if a later video
			// replaces _tracker.
			Guid gameInstance = Guid.NewGuid();
			_tracker = new OfflineExperienceTracker();
			var tracker = _tracker;
			tracker.StartActivity(command.ActivityId, gameInstance);

			VideoController.Instance.PlayVideo("file://" + command.VideoPath, command.Lyrics, () =>
			{
				Debug.Log("exiting video");
				tracker.EndActivity(command.ActivityId, gameInstance);
			}, false);
		}

		private void HandleVideoBackPressed(NativeOfflineContentBackButtonPressedSC obj)
		{
			Debug.Log("back pressed");
		}

		public void HandleSC(ValidatedSessionSC command)
		{
			// Runs only after a reconnect set _isValidatingUser and a current user exists;
			// otherwise the message is ignored and the flag stays set.
			if (_isValidatingUser && UserDataManager.instance != null && UserDataManager.instance.GetCurrentUser() != null)
			{
				Transmitter.instance.Send(new NavigationEventRequestedSC(UserDataManager.instance.GetUserGoToLocation()));
				_isValidatingUser = false;
				// The shell's no-regenerate flag is cleared before Regenerate is called.
				CYDAVIK.DalneTia.Shell.Shell.instance.m_doNotRegenerate = false;
				CYDAVIK.DalneTia.Shell.Shell.instance.Regenerate();
			}
		}
		
		public void HandleSC(ResourceEnumerateSC command)
		{
			// Second half of a reconnect without a web-services payload: mark online, regenerate
			// the shell, then restore the session. This path never sets _isValidatingUser.
			if (_waitNextResourceEnumerate)
			{
				_waitNextResourceEnumerate = false;
				ConnectivityManager.Instance.m_isOffline = false;
				CYDAVIK.DalneTia.Shell.Shell.instance.m_doNotRegenerate = false;
				CYDAVIK.DalneTia.Shell.Shell.instance.Regenerate();
				Transmitter.instance.Send(new RestoreSessionSC());
			}
		}
		
		private void HandleSC(ConnectionChangeStatusSC command)
		{
			// Losing the connection only logs; the offline screen stays as it is.
			if (!command.HasConnection)
			{
				Debug.Log("DisplayOfflineData Connection Change Handler");
				return;
			}

			LoadingIndicatorHandler.instance.ShowProgressIndicator(true);

			// Marketing services are initialized only when present and without a payload; this
			// does not affect which branch runs below.
			if(MarketingServicesWrapper.instance != null && 
				   MarketingServicesWrapper.instance.resourcePayload == null)
				{
					MarketingServicesWrapper.instance.Initialize(); 
				}

			// Without a web-services payload, going online waits for the next ResourceEnumerateSC.
			// With a payload, it happens right away in the else branch.
			if(WebServicesWrapper.instance.resourcePayload == null)
			{
				WebServicesWrapper.instance.Initialize();
				//ensure that once we've gotten all resource enumerates (marketing, online etc) we regenerate the shell, so that APTP actions don't go booboo
				_waitNextResourceEnumerate = true;
			} 
			else 
			{
				ConnectivityManager.Instance.m_isOffline = false;
				CYDAVIK.DalneTia.Shell.Shell.instance.Regenerate();
				// A non-empty token makes the next validated session navigate to the user's
				// destination.
				if (!String.IsNullOrEmpty(AppSessionManager.instance.GetToken()))
				{
					_isValidatingUser = true;
				}
				Transmitter.instance.Send(new RestoreSessionSC());
			}
		}
		
		private void HandleSC(LogoutSC command)
		{
			_tracker.LogoutWhileOffline();
		}

		public void OnBackButtonClicked()
		{
			// Logs the click before ending video playback.
			CYDAVIK.Analytics.V1.AnalyticsReceiver.instance.LogClickEvent("native offline:native back button");
			VideoController.Instance.EndVideo();
		}

		void Start ()
		{
			//if there's any actions on the stack when the APP starts, clear them. in the normal plat, APTP leaves these in, but since they don't really make sense in offline version we should cull them
			ClearActionStack();

			// For example, a hierarchy with two categories of three activities each produces two
			// app icons and six thumbnails.
			var appCategories = JsonConvert.DeserializeObject<List<OfflineContentCategory>>(OfflineContentDownloader.GetHierarchy());
						
			foreach (var appCategory in appCategories)
			{
				// The main grid passes usesDeeplink false; the more-apps panel uses the default
				// true.
				var parentTransform = SetAppIcon(appCategory, _appParentLocation, _appContainer, false);
				SetActivityThumbnails(appCategory, parentTransform);
			}
		}

		private void ClearActionStack()
		{
			Transmitter.instance.Send(new ClearActionStackSC());
		}

		private Transform SetAppIcon(OfflineContentCategory appCategory, Transform parent, IOfflineAppDataContainer container, bool usesDeeplink = true)
		{
			var iconPath = appCategory.IconPath;
			var tex = GetTextureFromRawImageData(iconPath);
			var instantiatedPrefab = Instantiate(container.GetGameObject(), parent);
			var scriptAccess = instantiatedPrefab.GetComponent<IOfflineAppDataContainer>();
			scriptAccess.Init(tex, appCategory.Name, appCategory.DeeplinkPath, usesDeeplink);
			instantiatedPrefab.name = appCategory.Name;
			// Returns the container's activity parent, so that thumbnails are nested inside their
			// own app icon.
			return scriptAccess.GetActivityParentReference();
		}
		
		private void SetActivityThumbnails(OfflineContentCategory appCategory, Transform parentTransform)
		{
			foreach (var activity in appCategory.Activities)
			{
				var iconPath = activity.IconPath;
				var tex = GetTextureFromRawImageData(iconPath);
				var instantiatedPrefab = Instantiate(_activityContainer.GetGameObject(), parentTransform);
				var scriptAccess = instantiatedPrefab.GetComponent<IOfflineActivityDataContainer>();
				scriptAccess.Init(tex, activity.Name, activity.VideoPath, activity.SoundPath, activity.InfoPath, _lyricColorOverrides);
				instantiatedPrefab.name = activity.Name;
			}
		}
		
		/// <summary>
		/// The zero width and height are only initial values; LoadImage resizes the texture to the
		/// decoded image. An empty file returns null, and File.ReadAllBytes throws if the path does
		/// not exist.
		/// </summary>
		private Texture2D GetTextureFromRawImageData(string path, int width = 0, int height = 0)
		{
			var rawImageBytes = File.ReadAllBytes(path);
			if (rawImageBytes == null || rawImageBytes.Length == 0)
			{
				Debug.LogWarningFormat("No bytes were found for image at this path {0}\nMake sure this is a valid file!", path);
				return null;
			}
			var returnImage = new Texture2D(width, height, TextureFormat.ARGB32, false);
			returnImage.LoadImage(rawImageBytes);
			return returnImage;
		}

		private void SetAppIconView(OfflineLookingAtOtherAppsSC command)
		{
			// Only an open panel is tracked, but the population below runs for both values of
			// IsOtherAppsOpen.
			if (command.IsOtherAppsOpen)
			{
				_tracker.OpenMoreApps();
				
			}
			// Existing children mean the panel was already built, so icons are created only once.
			if (_moreAppsParentLocation.childCount > 0)
			{
				return;
			}
			
			// The more-apps template is loaded only when first needed and then reused.
			if (_moreAppsContainer == null)
			{
				var prefabToInstantiate = Resources.Load(_moreAppsContainerPath) as GameObject;
				if (prefabToInstantiate != null)
				{
					_moreAppsContainer = prefabToInstantiate.GetComponent<IOfflineAppDataContainer>();
				}
			}

			var appCategories = JsonConvert.DeserializeObject<List<OfflineContentCategory>>(OfflineContentDownloader.GetHierarchyLight());

			// Offline deeplinking is set up before the icons are built, and only when the
			// store-specific app list is empty.
			if(AppSessionManager.StoreSpecificEnumeratedAppList.Count == 0)
				OfflineDeeplinkingHandler.EstablishOfflineDeeplinking();
			
			foreach (var appCategory in appCategories)
			{
				SetAppIcon(appCategory, _moreAppsParentLocation, _moreAppsContainer);
				
			}
		}

	}
}
