/*
 * Builds requests to the backend's user and activity endpoints, and checks, when there is no
 * network, whether the stored subscription has lapsed. Each request packs its arguments into a
 * JSON array string under the "arguments" key and passes it to WebServicesWrapper with a callback;
 * most requests fall back to a private handler that only logs success or failure when the caller
 * gives none. The member and master IDs sent by most requests are written by Init from
 * UserDataManager when the network is up, and by OnValidateSession from the session payload. A
 * regained connection reinitializes the wrapper. Offline, Init instead checks the subscription,
 * and an expired one brings up a popup that reappears every few seconds for as long as the device
 * stays offline.
 */
using CYDAVIK;
using CYDAVIK.DalneTia;
using CYDAVIK.DalneTia.Models.UserDataPayload;
using CYDAVIK.DalneTia.Shell;
using CYDAVIK.DalneTia.UserData;
using CYDAVIK.Core;
using CYDAVIK.Core.ConnectivityManager;
using CYDAVIK.Core.Platforms.V1;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Core.V1.AppData;
using CYDAVIK.OfflineExperience;
using CYDAVIK.OfflineExperience.Data;
using CYDAVIK.UI.V1;
using CYDAVIK.WebServices.V1;

using Constellation;
using Constellation.Popups.V1;

using System;
using System.Collections.Generic;
using System.Collections;

using UnityEngine;
using UnityEngine.UI;

using Newtonsoft.Json;

/// <summary>
/// Awake publishes each new component as the static instance, so if several exist, the last one to
/// awake is the one other code reaches.
/// </summary>
public class OfflineExperienceWebServices : MonoBehaviour
{

	#region Classes
	/// <summary>
	/// Unlike the other response types, this one does not derive from WebServicesResponse and maps
	/// only the payload field.
	/// </summary>
	public class LoginResponse
	{
		[JsonProperty("payload")]
		public LoginPayload m_payload;
	}

	/// <summary>
	/// Each response type pairs a success flag with a typed payload, and the JsonProperty
	/// attributes bind them to the JSON field names "success" and "payload".
	/// </summary>
	public class GetDownloadsResponse : WebServicesResponse
	{
		[JsonProperty("success")]
		public bool success;

		[JsonProperty("payload")]
		public DownloadedActivitiesJson m_payload;
	}

	public class GetAvailableDownloadsResponse : WebServicesResponse
	{
		[JsonProperty("success")]
		public bool success;

		[JsonProperty("payload")]
		public List<OfflineActivityData> m_payload;
	}

	public class GetFavoritesResponse : WebServicesResponse
	{
		[JsonProperty("success")]
		public bool success;

		[JsonProperty("payload")]
		public FavoriteActivitiesJson m_payload;
	}

	public class GetLessonsResponse : WebServicesResponse
	{
		[JsonProperty("success")]
		public bool success;

		[JsonProperty("payload")]
		public LessonActivitiesJson m_payload;
	}

	public class GetRelatedActivitiesResponse : WebServicesResponse
	{
		[JsonProperty("success")]
		public bool success;

		[JsonProperty("payload")]
		public RelatedActivitiesInfoJson m_payload;
	}

	public class GetAppsOrderResponse : WebServicesResponse
	{
		[JsonProperty("success")]
		public bool success;

		[JsonProperty("payload")]
		public AppOrderJson m_payload;
	}

	/// <summary>
	/// Besides the success flag, the server's reply to offline event processing carries both layout
	/// and payload as arrays of strings.
	/// </summary>
	public class OfflineProcessingResponse : WebServicesResponse
	{
		[JsonProperty("success")]
		public bool success;

		[JsonProperty("layout")]
		public string[] layout;

		[JsonProperty("payload")]
		public string[] payload;
	}

	#endregion

	/// <summary>
	/// Holds the retry coroutine started after the expired popup closes, so
	/// ClearSubscriptionCoroutine can stop it; it is null when none is running.
	/// </summary>
	IEnumerator m_subscriptionExpiredCoroutine = null;
	/// <summary>
	/// Grace period in days after the subscription end timestamp before offline use counts as
	/// expired.
	/// </summary>
	private const int subscriptionBufferDays = 7;

	public static OfflineExperienceWebServices instance { get; private set; }

	readonly string USER = string.Empty;
	readonly string PASSWORD = string.Empty;
	/// <summary>
	/// Current user's id; Init sets it from UserDataManager when online, and OnValidateSession sets
	/// it from the validated session.
	/// </summary>
	string MEMBER_ID = string.Empty;
	/// <summary>
	/// Account master id, sent instead of the member id by the account-level requests such as the
	/// app order calls.
	/// </summary>
	string MASTER_ID = string.Empty;
	string MEMBER_ID2 = string.Empty;

	/// <summary>
	/// Key under which every request stores its serialized argument array in the parameter
	/// dictionary.
	/// </summary>
	readonly string ARGUMENTS 			= "arguments";
	readonly string ACTIVITY_ID 		= "activity_id";

	/// <summary>
	/// Endpoint names handed to ApiRequestWithEndpoint, one per request method below.
	/// </summary>
	readonly string GET_DOWNLOADS_ENDPOINT			= "user_get_download_info";
	readonly string GET_AVAILABLE_DOWNLOADS_ENDPOINT = "activity_get_available_downloads";
	readonly string ADD_DOWNLOAD 		= "user_add_download";
	readonly string DELETE_DOWNLOAD		= "user_delete_download";
	readonly string GET_FAVORITES_ENDPOINT			= "user_get_favorite_activity_info";
	readonly string GET_MY_LESSONS_ENDPOINT 		= "user_get_my_lesson_activities";
	readonly string GET_RELATED_ACTIVITIES_ENDPOINT = "user_get_related_activities";
	readonly string GET_APPS_ORDER_ENDPOINT 		= "user_get_mobile_app_order";
	readonly string SET_FAVORITES_ORDER_ENDPOINT    = "user_set_favorite_activity_order";
	readonly string SET_APPS_ORDER_ENDPOINT			= "user_set_mobile_app_order";
	readonly string ADD_FAVORITE_ENDPOINT 			= "user_add_favorite_activity";
	readonly string DELETE_FAVORITE_ENDPOINT 		= "user_delete_favorite_activity";
	readonly string PROCESS_OFFLINE_ENDPOINT		= "event_offline";

	bool m_validated = false;
	/// <summary>
	/// Setting the instance in Awake makes it available to other components' Start methods, which
	/// run after every Awake.
	/// </summary>
	private void Awake()
	{
		instance = this;
	}

	/// <summary>
	/// Subscribes to connectivity and session-validation messages, then runs Init once against
	/// whatever connectivity exists at startup.
	/// </summary>
	private void Start()
	{
		Transmitter.instance.AddListener<ConnectionChangeStatusSC>(OnConnectionChangedSC);
		Transmitter.instance.AddListener<ValidatedSessionSC>(OnValidateSession);
		Init();
	}

	/// <summary>
	/// Takes the ids from the validated session and flushes queued offline events before rerunning
	/// Init. When online, Init then overwrites both ids with UserDataManager's values.
	/// </summary>
	private void OnValidateSession(ValidatedSessionSC obj)
	{
		MEMBER_ID = obj.userDataPayload.m_userID;
		MASTER_ID = obj.userDataPayload.m_masterID;
		OfflineEventsManager.instance.SendOfflineEvents();
		if (!m_validated)
		{
			m_validated = true;
		}
		Init();
	}

	/// <summary>
	/// Only a regained connection is handled: it shows the loader, clears the validated flag and
	/// reinitializes the wrapper. Losing the connection does nothing here.
	/// </summary>
	private void OnConnectionChangedSC(ConnectionChangeStatusSC obj)
	{
		if(obj.HasConnection)
		{
			LoadingIndicatorHandler.instance.ShowProgressIndicator(true);
			m_validated = false;
			WebServicesWrapper.instance.Initialize();
		}
	}

	void OnDestroy()
	{
		Transmitter.instance.RemoveListener<ConnectionChangeStatusSC>(OnConnectionChangedSC);
		Transmitter.instance.RemoveListener<ValidatedSessionSC>(OnValidateSession);
	}

	/// <summary>
	/// Online, it reads the ids and turns the loader on without hiding it. Offline, it runs the
	/// subscription check and hides the loader. In both cases, any OfflineContentManager found in
	/// the scene is then reinitialized.
	/// </summary>
	public void Init()
	{
		AppData.LoadLocalConfigFile ();

		if (ConnectivityManager.Instance.IsNetworkConnected())
		{
			MASTER_ID = UserDataManager.instance.GetAccountMasterID();
		    MEMBER_ID = UserDataManager.instance.GetCurrentUser().m_id;
			LoadingIndicatorHandler.instance.ShowProgressIndicator(true);
			
		}
		else //no Internet, offline log in
		{			
			// Offline, the subscription is checked against the loaded user data (the last login's).
			CheckForExpiredSubscription(UserDataManager.instance.GetUserDataModel());
			LoadingIndicatorHandler.instance.ShowProgressIndicator(false);
		}

		// FindObjectOfType searches the loaded scene, so the manager is reinitialized on every
		// Init call: at startup and after each session validation.
		OfflineContentManager offlineContentManager = FindObjectOfType<OfflineContentManager>();
		if(offlineContentManager != null)
		{
			offlineContentManager.Init();
		}
	}

	public string GetMemberId()
	{
		return MEMBER_ID;
	}

	public string GetMasterId()
	{
		return MASTER_ID;
	}
    
    /// <summary>
    /// Shows the expired popup (repeated while offline) when the subscription ended more than
    /// subscriptionBufferDays ago.
    /// </summary>
    public bool CheckForExpiredSubscription(UserDataModel userData)
    {
      // Stopping any pending retry first keeps two popup loops from running at once. If one was
      // running, this also hides its loader.
      ClearSubscriptionCoroutine();
      if (!HasOfflineSubscriptionExpired(userData))
      {
        return false;
      }
      // Returns true only when the popup was shown; its close handler decides whether the popup
      // recurs.
      PopUpUtils.ShowSubscriptionExpiredPopUp(OnSubscriptionExpiredPopUpClosed);
      return true;
    }

    private void ClearSubscriptionCoroutine()
    {
        if(m_subscriptionExpiredCoroutine != null)
        {
            StopCoroutine(m_subscriptionExpiredCoroutine);
            m_subscriptionExpiredCoroutine = null;
            LoadingIndicatorHandler.instance.ShowProgressIndicator(false);
        }
    }

    /// <summary>
    /// userData and its m_subscription must not be null, because they are read before the try. The
    /// end timestamp is converted, pushed forward by subscriptionBufferDays, and compared with
    /// local DateTime.Now. For example, a subscription ending on day 10 counts as expired from just
    /// after day 17. If the conversion throws, the exception is logged and the method returns
    /// false, so a bad timestamp never triggers the popup.
    /// </summary>
    public bool HasOfflineSubscriptionExpired(UserDataModel userData)
    {
        double timestamp = userData.m_subscription.current_subscription_ends_timestamp;                
        try
        {
            DateTime subscriptionEndDate = timestamp.ToDateTime();
            DateTime subscriptionEndDateWithBufferTime = subscriptionEndDate.Add(TimeSpan.FromDays(subscriptionBufferDays));
            return DateTime.Now > subscriptionEndDateWithBufferTime;
        }
        catch(Exception e)
        {
            Debug.LogException(e);
        }

        return false;
    }

    /// <summary>
    /// The button result is not consulted. With a network, the account-deactivation check in Shell
    /// takes over. Without one, a loader runs for up to four seconds before the popup may return.
    /// </summary>
    private void OnSubscriptionExpiredPopUpClosed(bool buttonClicked)
    {
        if (ConnectivityManager.Instance.IsNetworkConnected())
        {
			Shell.instance.IsDeactivatedAccount();
            return;
        }

        LoadingIndicatorHandler.instance.ShowProgressIndicator(true);
        // The IEnumerator is stored before starting it, so that ClearSubscriptionCoroutine can
        // stop this exact instance.
        m_subscriptionExpiredCoroutine = ShowSubscriptionLoaderForDelay(4f);
        StartCoroutine(m_subscriptionExpiredCoroutine);
    }

    private IEnumerator ShowSubscriptionLoaderForDelay(float deltaTime)
    {
        // Each frame subtracts Time.deltaTime from the remaining delay, so the wait ends after
        // about four seconds (roughly 240 frames at 60 fps) or as soon as the network connects,
        // whichever comes first.
        yield return new WaitWhile(() => ((deltaTime -= Time.deltaTime) > 0) && !ConnectivityManager.Instance.IsNetworkConnected());

        LoadingIndicatorHandler.instance.ShowProgressIndicator(false);
        if (!ConnectivityManager.Instance.IsNetworkConnected())
        {
            // Still offline, so the popup is shown again; its close handler starts another wait,
            // repeating the cycle until a connection appears.
            PopUpUtils.ShowSubscriptionExpiredPopUp(OnSubscriptionExpiredPopUpClosed);
        }

        // Clearing the field marks that no retry is running, so a later ClearSubscriptionCoroutine
        // leaves the loader alone.
        m_subscriptionExpiredCoroutine = null;
    }

	#region Web Service API Requests
	//------------------------------------------------------------------------------------------
	// Web Service API Requests
	//
	//

	public void GetDownloads(Action<GetDownloadsResponse> p_onComplete = null)
	{
		Dictionary<string, string> parameters = new Dictionary<string, string>();

		// JsonConvert turns the list into a JSON string array, so member "7" and master "5" are
		// sent as ["7","5"].
		List<string> args = new List<string>();
		args.Add (MEMBER_ID);
		args.Add(MASTER_ID);
		parameters.Add(ARGUMENTS, JsonConvert.SerializeObject (args));

		// The fallback handler has an empty body, so without a callback the reply is ignored.
		if(p_onComplete == null)
		{
			p_onComplete = OnGetDownloads;
		}

		WebServicesWrapper.instance.ApiRequestWithEndpoint<GetDownloadsResponse>(GET_DOWNLOADS_ENDPOINT, parameters, p_onComplete);
	}

    private void OnGetDownloads(GetDownloadsResponse response)
    {
	}

	/// <summary>
	/// Arguments are the platform string and then the app id. There is no fallback handler, and the
	/// failure callback is passed through to the wrapper.
	/// </summary>
	public void GetAvailableDownloads(string p_appId, Action<GetAvailableDownloadsResponse> p_onComplete = null, Action p_onFailure = null)
	{
		Dictionary<string, string> parameters = new Dictionary<string, string>();

		List<string> args = new List<string>();
		args.Add(PlatformInfo.GetPlatformAsString());
		args.Add(p_appId);
		parameters.Add(ARGUMENTS, JsonConvert.SerializeObject(args));

		WebServicesWrapper.instance.ApiRequestWithEndpoint<GetAvailableDownloadsResponse>(GET_AVAILABLE_DOWNLOADS_ENDPOINT, parameters, onComplete: p_onComplete, onFailure: p_onFailure);
	}

    public void AddDownload(string p_appId, Action<GetAvailableDownloadsResponse> p_onComplete = null)
    {
        Dictionary<string, string> parameters = new Dictionary<string, string>();

        // Built by concatenation, so the master, activity and member ids appear unquoted while the
        // platform is quoted. For example, master "5", app "9", member "7" and timestamp T give
        // [5,[{"activity_id": 9,"downloaded_by_id": 7,"timestamp": T}],"<platform>"].
        parameters.Add(ARGUMENTS, "[" + MASTER_ID + ",[{\"activity_id\": " + p_appId + ",\"downloaded_by_id\": " + MEMBER_ID + ",\"timestamp\": " + GetTimestamp() + "}],\"" + PlatformInfo.GetPlatformAsString() + "\"]");

        WebServicesWrapper.instance.ApiRequestWithEndpoint<GetAvailableDownloadsResponse>(ADD_DOWNLOAD, parameters, p_onComplete);
    }

    public void RemoveDownload(string p_appId, Action<GetAvailableDownloadsResponse> p_onComplete = null)
    {
        Dictionary<string, string> parameters = new Dictionary<string, string>();

        // Same argument string as AddDownload; only the endpoint differs.
        parameters.Add(ARGUMENTS, "[" + MASTER_ID + ",[{\"activity_id\": " + p_appId + ",\"downloaded_by_id\": " + MEMBER_ID + ",\"timestamp\": " + GetTimestamp() + "}],\"" + PlatformInfo.GetPlatformAsString() + "\"]");

        WebServicesWrapper.instance.ApiRequestWithEndpoint<GetAvailableDownloadsResponse>(DELETE_DOWNLOAD, parameters, p_onComplete);
	}

	public void GetFavorites(Action<GetFavoritesResponse> p_onComplete = null)
	{
		Dictionary<string, string> parameters = new Dictionary<string, string>();

		// Favorites, lessons and related activities all send [member id, platform] and differ only
		// in endpoint and response type.
		List<string> args = new List<string>();
		args.Add(MEMBER_ID);
		args.Add(PlatformInfo.GetPlatformAsString());
		parameters.Add(ARGUMENTS, JsonConvert.SerializeObject(args));

		if (p_onComplete == null)
		{
			p_onComplete = OnGetFavorites;
		}

		WebServicesWrapper.instance.ApiRequestWithEndpoint<GetFavoritesResponse>(GET_FAVORITES_ENDPOINT, parameters, p_onComplete);
	}

	/// <summary>
	/// The fallback handlers for the getters and setters below only log the success flag and leave
	/// the payload unused.
	/// </summary>
	private void OnGetFavorites(GetFavoritesResponse response)
	{
		if (response.success)
		{
			Debug.Log("Get favorites SUCCESS!");
		}
		else
		{
			Debug.Log("Get favorites FAILED!");
		}
	}


	public void GetLessons(Action<GetLessonsResponse> p_onComplete = null)
	{
		Dictionary<string, string> parameters = new Dictionary<string, string>();

		List<string> args = new List<string>();
		args.Add(MEMBER_ID);
		args.Add(PlatformInfo.GetPlatformAsString());
		parameters.Add(ARGUMENTS, JsonConvert.SerializeObject(args));

		if (p_onComplete == null)
		{
			p_onComplete = OnGetLessons;
		}

		WebServicesWrapper.instance.ApiRequestWithEndpoint<GetLessonsResponse>(GET_MY_LESSONS_ENDPOINT, parameters, p_onComplete);
	}

	private void OnGetLessons(GetLessonsResponse response)
	{
		if (response.success)
		{
			Debug.Log("Get lessons SUCCESS!");
		}
		else
		{
			Debug.Log("Get lessons FAILED!");
		}
	}

	public void GetRelatedActivities(Action<GetRelatedActivitiesResponse> p_onComplete = null)
	{
		Dictionary<string, string> parameters = new Dictionary<string, string>();

		List<string> args = new List<string>();
		args.Add(MEMBER_ID);
		args.Add(PlatformInfo.GetPlatformAsString());
		parameters.Add(ARGUMENTS, JsonConvert.SerializeObject(args));

		if (p_onComplete == null)
		{
			p_onComplete = OnGetRelatedActivities;
		}

		WebServicesWrapper.instance.ApiRequestWithEndpoint<GetRelatedActivitiesResponse>(GET_RELATED_ACTIVITIES_ENDPOINT, parameters, p_onComplete);
	}

	private void OnGetRelatedActivities(GetRelatedActivitiesResponse response)
	{
		if (response.success)
		{
			Debug.Log("Get related activities SUCCESS!");
		}
		else
		{
			Debug.Log("Get related activities FAILED!");
		}
	}


	public void GetAppsOrder(Action<GetAppsOrderResponse> p_onComplete = null)
	{
		Dictionary<string, string> parameters = new Dictionary<string, string>();

		List<string> args = new List<string>();
		// App order is looked up per account, so only the master id is sent.
		args.Add(MASTER_ID);
		parameters.Add(ARGUMENTS, JsonConvert.SerializeObject(args));

		if (p_onComplete == null)
		{
			p_onComplete = OnGetAppsOrder;
		}

		WebServicesWrapper.instance.ApiRequestWithEndpoint<GetAppsOrderResponse>(GET_APPS_ORDER_ENDPOINT, parameters, p_onComplete);
	}

	private void OnGetAppsOrder(GetAppsOrderResponse response)
	{
		if (response.success)
		{
			Debug.Log("Get app order SUCCESS!");
		}
		else
		{
			Debug.Log("Get app order FAILED!");
		}
	}


	public void SetFavoritesOrder(List<int> p_order, Action<CYDAVIKWebServicesResponse<Payload>> p_onComplete = null)
	{
		Dictionary<string, string> parameters = new Dictionary<string, string>();
		// Member id is inserted unquoted and the order is serialized as an int array, so member
		// "7" with order 3, 1, 2 becomes [7, [3,1,2]].
		parameters.Add(ARGUMENTS, "[" + MEMBER_ID + ", " + JsonConvert.SerializeObject(p_order.ToArray()) + "]");

		if (p_onComplete == null)
		{
			p_onComplete = OnSetFavoritesOrder;
		}

		WebServicesWrapper.instance.ApiRequestWithEndpoint<CYDAVIKWebServicesResponse<Payload>>(SET_FAVORITES_ORDER_ENDPOINT, parameters, p_onComplete);
	}

	private void OnSetFavoritesOrder(CYDAVIKWebServicesResponse<Payload> response)
	{
		if (response.m_success)
		{
			Debug.Log("Setting favorite activities order SUCCESS!");
		}
		else
		{
			Debug.Log("Set favorite activities order FAILED!");
		}
	}

	public void SetAppsOrder(List<string> p_order, Action<CYDAVIKWebServicesResponse<Payload>> p_onComplete = null)
	{
		Dictionary<string, string> parameters = new Dictionary<string, string>();
		// Order entries are strings, so master "5" with ids "a" and "b" becomes [5, ["a","b"]].
		parameters.Add(ARGUMENTS, "[" + MASTER_ID + ", " + JsonConvert.SerializeObject(p_order.ToArray()) + "]");

		if (p_onComplete == null)
		{
			p_onComplete = OnSetAppsOrder;
		}

		WebServicesWrapper.instance.ApiRequestWithEndpoint<CYDAVIKWebServicesResponse<Payload>>(SET_APPS_ORDER_ENDPOINT, parameters, p_onComplete);
	}

	private void OnSetAppsOrder(CYDAVIKWebServicesResponse<Payload> response)
	{
		if (response.m_success)
		{
			Debug.Log("Setting apps order SUCCESS!");
		}
		else
		{
			Debug.Log("Set apps order FAILED!");
		}
	}


	public void AddFavorite(int p_id, Action<CYDAVIKWebServicesResponse<Payload>> p_onComplete = null)
	{
		Dictionary<string, string> parameters = new Dictionary<string, string>();
		// Produces, for member "7" and id 42, the string [7, [{"activity_id":42}]]; DeleteFavorite
		// builds the same shape.
		parameters.Add(ARGUMENTS, "[" + MEMBER_ID + ", [{\"" + ACTIVITY_ID + "\":" + p_id + "}]]");

		if (p_onComplete == null)
		{
			p_onComplete = OnAddFavorite;
		}

		WebServicesWrapper.instance.ApiRequestWithEndpoint<CYDAVIKWebServicesResponse<Payload>>(ADD_FAVORITE_ENDPOINT, parameters, p_onComplete);
	}

	private void OnAddFavorite(CYDAVIKWebServicesResponse<Payload> response)
	{
		if (response.m_success)
		{
			Debug.Log("Adding favorite SUCCESS!");
		}
		else
		{
			Debug.Log("Adding favorite FAILED!");
		}
	}

	public void DeleteFavorite(int p_id, Action<CYDAVIKWebServicesResponse<Payload>> p_onComplete = null)
	{
		Dictionary<string, string> parameters = new Dictionary<string, string>();
		parameters.Add(ARGUMENTS, "[" + MEMBER_ID + ", [{\"" + ACTIVITY_ID + "\":" + p_id + "}]]");

		if (p_onComplete == null)
		{
			p_onComplete = OnDeleteFavorite;
		}

		WebServicesWrapper.instance.ApiRequestWithEndpoint<CYDAVIKWebServicesResponse<Payload>>(DELETE_FAVORITE_ENDPOINT, parameters, p_onComplete);
	}

	private void OnDeleteFavorite(CYDAVIKWebServicesResponse<Payload> response)
	{
		if (response.m_success)
		{
			Debug.Log("Removing favorite SUCCESS!");
		}
		else
		{
			Debug.Log("Removing favorite FAILED!");
		}
	}

	public void ProcessOffline(string p_offlineEvents, Action<OfflineProcessingResponse> p_onComplete = null)
	{
		Debug.Log("Processing offline: " + p_offlineEvents);
		Dictionary<string, string> parameters = new Dictionary<string, string>();
		// The caller's string is logged in full and sent as the arguments value exactly as given,
		// unlike the other requests, which build their own array.
		parameters.Add(ARGUMENTS, p_offlineEvents);

		if (p_onComplete == null)
		{
			p_onComplete = OnProcessOffline;
		}

		WebServicesWrapper.instance.ApiRequestWithEndpoint<OfflineProcessingResponse>(PROCESS_OFFLINE_ENDPOINT, parameters, p_onComplete);
	}

	private void OnProcessOffline(OfflineProcessingResponse response)
	{
		if (response.success)
		{
			Debug.Log("Offline events processing SUCCESS!");
		}
		else
		{
			Debug.Log("Offline events processing FAILED!");
		}
	}

	public int GetTimestamp()
	{
		// Whole seconds elapsed since the Unix epoch, taken from UtcNow; the int cast drops the
		// fraction, so 90.7 seconds becomes 90.
		return (int)(DateTime.UtcNow - new DateTime(1970,1,1)).TotalSeconds;
	}

	public string GetCdnContentRootUrl()
    {
        // Resolves the CDN root through the wrapper's domain lookup under the key
        // "cdn_content_root_url".
        return WebServicesWrapper.instance.GetDomainWithKey("cdn_content_root_url");
    }

	//
	//
	// END Web Service API Requests
	//------------------------------------------------------------------------------------------

	#endregion
}
