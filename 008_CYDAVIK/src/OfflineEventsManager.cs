using Newtonsoft.Json;
using System.Collections.Generic;
using UnityEngine;

using CYDAVIK.OfflineExperience.Data;
using CYDAVIK.Core.ConnectivityManager;

/// <summary>
/// Singleton holding the pending offline changes. Every change regenerates the whole event string
/// from the in-memory lists and stores it in the PlayerPrefs value in place of this session's previous one.
/// </summary>
public class OfflineEventsManager: MonoBehaviour
{
    /// <summary>
    /// Set in Awake with no duplicate check, so the last instance to wake replaces any earlier one.
    /// </summary>
    public static OfflineEventsManager instance { get; private set; }
    // PlayerPref key used to store offline events string
    private readonly string OFFLINE_EVENTS_KEY = "OfflineEventsJson";
    // Separetor used for multiple events
    private readonly string MULTI_EVENTS_SEPARATOR = "|";
    // Names of offline events
    private readonly string ADD_DOWNLOAD_EVENT = "add_download";
    private readonly string DELETE_DOWNLOAD_EVENT = "delete_download";
    private readonly string ADD_FAVORITE_EVENT = "add_favorite";
    private readonly string DELETE_FAVORITE_EVENT = "delete_favorite";
    private readonly string SET_APP_ORDER_EVENT = "set_apps_order";
    private readonly string SET_FAVORITES_ORDER_EVENT = "set_favorites_order";
    // OS names
    private readonly string IOS_PLATFORM = "ios";
    private readonly string ANDROID_PLATFORM = "android";
    // Lists that store events
    // Favorites
    private List<AddFavorite> m_favoritesToAdd = new List<AddFavorite>();
    private List<DeleteFavorite> m_favoritesToDelete = new List<DeleteFavorite>();
    // Downloads
    private List<AddDownload> m_downloadsToAdd = new List<AddDownload>();
    private List<DeleteDownload> m_downloadsToDelete = new List<DeleteDownload>();
    // Apps and activities sequences
    private List<string> m_appsOrder = new List<string>();
    /// <summary>
    /// Order lists hold the caller's list reference. They are replaced by each Send*Order call, not
    /// added to.
    /// </summary>
    private List<int> m_favoritesOrder = new List<int>();
    // Json string that will store generated events
    private string m_eventsString = string.Empty;
    // Stores previously generated events
    private string m_persistentEventsString = string.Empty;
    // Last batch saved in this session, replaced by the next one
    private string m_savedEventsString = string.Empty;

    private void Awake()
    {
        instance = this;
    }

    private void Start()
    {
        // Load previously generated events
        if (PlayerPrefs.HasKey(OFFLINE_EVENTS_KEY) && !string.IsNullOrEmpty(PlayerPrefs.GetString(OFFLINE_EVENTS_KEY)))
        {
            // Loaded here but never read. Sending reads PlayerPrefs directly.
            m_persistentEventsString = PlayerPrefs.GetString(OFFLINE_EVENTS_KEY);
        }
        // When connection is available send all offline events to the server
        if (ConnectivityManager.Instance.IsNetworkConnected())
        {
            // Runs before GenerateOfflineEvents below, so the stored events are sent and cleared
            // before the current lists are appended again.
            SendOfflineEvents();
        }
        // Generate offline events
        GenerateOfflineEvents();
    }

    // Generate offline events based on insetructor actions
    private void GenerateOfflineEvents()
    {
        // Cleared first so that, if serialization returns empty, no earlier batch stays in the
        // field to be saved twice.
        m_eventsString = string.Empty;
        m_eventsString = SerializeEvents();
        // Stores the full current snapshot in place of this session's previous one, so three changes
        // in a row leave one batch.
        SaveOfflineEvents();
    }

    // Send offline events to the server
    public void SendOfflineEvents()
    {
        Debug.Log("Sending offline events...");
        // Stores the current snapshot before reading storage, so the newest batch is both
        // stored and held in m_eventsString.
        GenerateOfflineEvents();
        // Send previously saved events
        if (PlayerPrefs.HasKey(OFFLINE_EVENTS_KEY) && !string.IsNullOrEmpty(PlayerPrefs.GetString(OFFLINE_EVENTS_KEY)))
        {
            string eventsString = PlayerPrefs.GetString(OFFLINE_EVENTS_KEY);
            // Split the event string into its stored batches, a single batch gives one part
            if (!string.IsNullOrEmpty(eventsString))
            {
                // Split on '|'. This depends on no event JSON containing that character.
                string[] events = eventsString.Split(MULTI_EVENTS_SEPARATOR.ToCharArray());
                foreach (string e in events)
                {// Check to avoid sending same event twice
                    // Skips the segment equal to the latest batch, which is sent once below
                    // instead of once per match.
                    if (e != m_eventsString)
                    {
                        // Send event
                        OfflineExperienceWebServices.instance.ProcessOffline(e, null);
                        // Clearing here also empties m_eventsString. After the first sent segment
                        // the equality check and the final send both see an empty string.
                        ClearPersistentOfflineEvents();
                    }
                }
            }
        }
        // Send latest events
        if (!string.IsNullOrEmpty(m_eventsString))
        {
            // Send event
            OfflineExperienceWebServices.instance.ProcessOffline(m_eventsString, null);
            // The pending lists are emptied with the stored events, so the next generation holds
            // only new changes.
            ClearPersistentOfflineEvents();
        }
    }

    // Save events locally using PlayerPref
    private void SaveOfflineEvents()
    {
        // Check if any events have been generated
        if (!string.IsNullOrEmpty(m_eventsString))
        {
            // Combine old events with the new ones
            if (PlayerPrefs.HasKey(OFFLINE_EVENTS_KEY) && !string.IsNullOrEmpty(PlayerPrefs.GetString(OFFLINE_EVENTS_KEY)) && PlayerPrefs.GetString(OFFLINE_EVENTS_KEY) != m_savedEventsString)
            {
                string eventsString = PlayerPrefs.GetString(OFFLINE_EVENTS_KEY);
                // The batch saved earlier in this session is dropped, the new one already holds its changes
                string savedSuffix = MULTI_EVENTS_SEPARATOR + m_savedEventsString;
                if (!string.IsNullOrEmpty(m_savedEventsString) && eventsString.EndsWith(savedSuffix, System.StringComparison.Ordinal))
                {
                    eventsString = eventsString.Substring(0, eventsString.Length - savedSuffix.Length);
                }
                // Example: stored "A" plus new "B" becomes "A|B".
                eventsString = eventsString + MULTI_EVENTS_SEPARATOR + m_eventsString;
                PlayerPrefs.SetString(OFFLINE_EVENTS_KEY, eventsString);
            }
            else
            {
                PlayerPrefs.SetString(OFFLINE_EVENTS_KEY, m_eventsString);
            }
            m_savedEventsString = m_eventsString;
            // Save
            PlayerPrefs.Save();
        }
    }

    // Clears all local saved events and all events that are currently loaded into string
    private void ClearPersistentOfflineEvents()
    {
        m_eventsString = string.Empty;
        m_persistentEventsString = string.Empty;
        m_savedEventsString = string.Empty;
        m_favoritesToAdd = new List<AddFavorite>();
        m_favoritesToDelete = new List<DeleteFavorite>();
        m_downloadsToAdd = new List<AddDownload>();
        m_downloadsToDelete = new List<DeleteDownload>();
        m_appsOrder = new List<string>();
        m_favoritesOrder = new List<int>();
        PlayerPrefs.DeleteKey(OFFLINE_EVENTS_KEY);
        PlayerPrefs.Save();
    }

    // Parse events data into json string
    private string SerializeEvents()
    {
        OfflineEventsJson offlineEventsJson = new OfflineEventsJson();
        offlineEventsJson.m_events = new List<OfflineEvent>();
        // When every list is empty nothing is sent, and the method returns an empty string.
        bool anyEvents = false;
        // Check favotires to add array
        if (m_favoritesToAdd.Count > 0)
        {
            AddFavoriteOfflineEvent offlineEvent = new AddFavoriteOfflineEvent();
            // Each event references the live list rather than a copy. Later additions are still
            // included when the next snapshot is serialized.
            offlineEvent.m_favoritesToAdd = m_favoritesToAdd;
            offlineEvent.m_eventType = ADD_FAVORITE_EVENT;
            offlineEvent.m_masterId = GetMasterId();
            offlineEvent.m_memberId = GetMemberId();
            offlineEventsJson.m_events.Add(offlineEvent);
            anyEvents = true;
        }
        // Check favotires to delete array
        if (m_favoritesToDelete.Count > 0)
        {
            DeleteFavoriteOfflineEvent offlineEvent = new DeleteFavoriteOfflineEvent();
            offlineEvent.m_favoritesToDelete = m_favoritesToDelete;
            offlineEvent.m_eventType = DELETE_FAVORITE_EVENT;
            offlineEvent.m_masterId = GetMasterId();
            offlineEvent.m_memberId = GetMemberId();
            offlineEventsJson.m_events.Add(offlineEvent);
            anyEvents = true;
        }
        // Check downloads to add array
        if (m_downloadsToAdd.Count > 0)
        {
            AddDownloadOfflineEvent offlineEvent = new AddDownloadOfflineEvent();
            offlineEvent.m_downloadsToAdd = m_downloadsToAdd;
            offlineEvent.m_eventType = ADD_DOWNLOAD_EVENT;
            offlineEvent.m_masterId = GetMasterId();
            offlineEvent.m_memberId = GetMemberId();
            offlineEventsJson.m_events.Add(offlineEvent);
            anyEvents = true;
        }
        // Check downloads to delete array
        if (m_downloadsToDelete.Count > 0)
        {
            DeleteDownloadOfflineEvent offlineEvent = new DeleteDownloadOfflineEvent();
            offlineEvent.m_downloadsToDelete = m_downloadsToDelete;
            offlineEvent.m_eventType = DELETE_DOWNLOAD_EVENT;
            offlineEvent.m_masterId = GetMasterId();
            offlineEvent.m_memberId = GetMemberId();
            offlineEventsJson.m_events.Add(offlineEvent);
            anyEvents = true;
        }
        // Check favorites order array
        if (m_favoritesOrder.Count > 0)
        {
            SetFavoritesOrderOfflineEvent offlineEvent = new SetFavoritesOrderOfflineEvent();
            offlineEvent.m_activitiesSequence = m_favoritesOrder;
            offlineEvent.m_eventType = SET_FAVORITES_ORDER_EVENT;
            offlineEvent.m_masterId = GetMasterId();
            offlineEvent.m_memberId = GetMemberId();
            offlineEventsJson.m_events.Add(offlineEvent);
            anyEvents = true;
        }
        // Check apps order array
        if (m_appsOrder.Count > 0)
        {
            SetAppsOrderOfflineEvent offlineEvent = new SetAppsOrderOfflineEvent();
            offlineEvent.m_appsOrder = m_appsOrder;
            offlineEvent.m_eventType = SET_APP_ORDER_EVENT;
            offlineEvent.m_masterId = GetMasterId();
            offlineEvent.m_memberId = GetMemberId();
            offlineEventsJson.m_events.Add(offlineEvent);
            anyEvents = true;
        }
        // Check if any events were added
        if (anyEvents)
        {
            // Serialize data and return
            string eventsJson = JsonConvert.SerializeObject(offlineEventsJson);
            string metaDataJson = string.Empty;
            // Add on what platform the events were sent
            if (Application.platform == RuntimePlatform.Android)
            {
                metaDataJson = ANDROID_PLATFORM;
            }
            else
            {
                // Every platform other than Android, including the editor and desktop, is reported
                // as iOS.
                metaDataJson = IOS_PLATFORM;
            }
            string finalJson = "[" + eventsJson + ",\"" + metaDataJson + "\"" + "]";
            return finalJson;
        }
        return string.Empty;
    }

    #region Favorites
    // Add add favorite event 
    public void SendAddFavoriteEvent(int p_id, string p_url = "", string p_imagePath = "")
    {
        // Check if drawing favorite
        if (!string.IsNullOrEmpty(p_url) && !string.IsNullOrEmpty(p_imagePath))
        {
            AddDrawingFavorite addDrawingFavorite = new AddDrawingFavorite();
            addDrawingFavorite.m_activityId = p_id;
            addDrawingFavorite.m_activityUrl = p_url;
            addDrawingFavorite.m_imagePath = p_imagePath;
            m_favoritesToAdd.Add(addDrawingFavorite);
        }
        else
        {
            AddFavorite addFavorite = new AddFavorite();
            addFavorite.m_activityId = p_id;
            m_favoritesToAdd.Add(addFavorite);
        }
        GenerateOfflineEvents();
    }


    // Add delete favorite event 
    public void SendDeleteFavoriteEvent(int p_id)
    {
        DeleteFavorite deleteFavorite = new DeleteFavorite();
        deleteFavorite.m_activityId = p_id;
        // GetTimestamp returns a string. long.Parse throws if it is not a whole number.
        deleteFavorite.m_timestamp = long.Parse(GetTimestamp());
        m_favoritesToDelete.Add(deleteFavorite);
        GenerateOfflineEvents();
    }
    #endregion

    #region Downloads
    // Add add download event 
    public void SendAddDownloadEvent(int p_id)
    {
        AddDownload addDownload = new AddDownload();
        addDownload.m_activityId = p_id;
        // Downloads record the member id of whoever added them. Deletions carry only the id and a
        // timestamp.
        addDownload.m_downloadedById = GetMemberId();
        addDownload.m_timestamp = long.Parse(GetTimestamp());
        m_downloadsToAdd.Add(addDownload);
        GenerateOfflineEvents();
    }

    // Add delete event 
    public void SendDeleteDownloadEvent(int p_id)
    {
        DeleteDownload deleteDownload = new DeleteDownload();
        deleteDownload.m_activityId = p_id;
        deleteDownload.m_timestamp = long.Parse(GetTimestamp());
        m_downloadsToDelete.Add(deleteDownload);
        GenerateOfflineEvents();
    }
    #endregion

    #region Order
    // Set app order event - sends order of apps in a specific app group
    public void SendSetAppOrder(List<string> p_appOrder)
    {
        // Stores the caller's list, so later changes to it by the caller show up in the next
        // serialization.
        m_appsOrder = p_appOrder;
        GenerateOfflineEvents();
    }

    // Set favorites event - sends order of activities added to favorites
    public void SendSetFavoritesOrder(List<int> p_activitiesOrder)
    {
        m_favoritesOrder = p_activitiesOrder;
        GenerateOfflineEvents();
    }
    #endregion

    #region Helper Functions
    // Gets timestamp for current moment
    private string GetTimestamp()
    {
        // The timestamp value comes from the web services singleton. It must exist before any
        // event is recorded.
        return OfflineExperienceWebServices.instance.GetTimestamp().ToString();
    }

    // Gets member id of the current instructor
    private string GetMemberId()
    {
        return OfflineExperienceWebServices.instance.GetMemberId();
    }

    // Gets master id of the current instructor
    private string GetMasterId()
    {
        return OfflineExperienceWebServices.instance.GetMasterId();
    }
    #endregion
}
