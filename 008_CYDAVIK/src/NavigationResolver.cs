using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;
using System.Text.RegularExpressions;
using CYDAVIK.Classroom.V1;
using CYDAVIK.Core.V1.Scenes;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.WebServices.V1;

/// <summary>
/// Navigation information returned by the BE for an activity
/// </summary>
public class NavigationInfo
{
    [JsonProperty("activity_info")]
    public ActivityGroupInfo m_activityInfo;
}

/// <summary>
/// The NavigationResolver takes a navigation link and processes it to determine how it should navigate there.
/// </summary>
public static class NavigationResolver
{
    private class versionlist
    {
        [JsonProperty("versionlist")]
        public string[] m_versions;
    }

    public delegate void CallbackDelegate(string message);
    const string ENDPOINT_KEY = "activity_location_info";
    /// <summary>
    /// Stays null until first use; RequestActivity and ProcessResponse load it from the
    /// Config/VersionsList resource.
    /// </summary>
    static List<string> m_supportedSystems = null; //array of supported exercises
    /// <summary>
    /// Maps a cid string to the text that follows the cid in the URL; entries are consumed once
    /// navigation resolves.
    /// </summary>
    static Dictionary<string, string> m_extraLocationInfo = null;

    //URLS to replace URLs coming from ems
    static readonly Dictionary<int, string> m_urlOverrides = new Dictionary<int, string>();

    /// <summary>
    /// Add new system to the list. List is loaded froming VersionsList.json
    /// </summary>
    public static void AddSupportedSystems(string[] systems)
    {
        // Duplicates are not filtered, so calling this twice with the same names lists them twice.
        if (m_supportedSystems == null)
        {
            m_supportedSystems = new List<string>();
        }

        for (int i = 0; i < systems.Length; ++i)
        {
            m_supportedSystems.Add(systems[i]);
        }
    }

    /// <summary>
    /// Load supported list of Exercises
    /// Added to have flexibility. We could have a config to load these values
    /// </summary>
    private static void RegisterSupportedSystems()
    {
        if (m_supportedSystems == null)
        {
            m_supportedSystems = new List<string>();
        }

        string path = "Config/VersionsList";

        // Throws if the resource is missing, because the text of a null asset is read.
        TextAsset txt = (TextAsset)Resources.Load(path);
        // The JSON must have a "versionlist" string array; if that array is null,
        // AddSupportedSystems throws.
        versionlist pieces = JsonConvert.DeserializeObject<versionlist>(txt.text);

        AddSupportedSystems(pieces.m_versions);
    }

    /// <summary>
    /// This function takes the provided targetUrl and processes it to determine information about how to navigate to it, and then sends
    /// a NavigationEventRequestedSC command that can be processed by any of the modules on the page.
    /// </summary>
    [Obsolete("NavigateToURL is deprecated, please use RequestActivity or ProcessResponse instead.", true)]
    public static void NavigateToURL(string targeturl)
    {
        /// Route to RequestActivity
        RequestActivity(targeturl);
    }

    /// <summary>
    /// Request the navigation information to the BE given id
    /// This function does not navigates to scene, only requests the info
    /// </summary>
    [Obsolete("GetNavigationInfo is deprecated, please use RequestActivity instead.", false)]
    public static void GetNavigationInfo(int cid)
    {
        /// Route to RequestActivity
        RequestActivity(cid);
    }

    /// <summary>
    /// Request the navigation information to the BE given ActivityGroupInfo
    /// Internally creates a ActivityGroupInfo and process it to get the navigation info
    /// This function does not navigates to scene, only requests the info
    /// </summary>
    [Obsolete("GetNavigationInfo is deprecated, please use RequestActivity instead.", false)]
    public static void GetNavigationInfo(ActivityGroupInfo payload)
    {
        /// Route to RequestActivity
        RequestActivity(payload);
    }

    /// <summary>
    /// Stores in a dictionary the additional data (if it exists) with the cid key value ["cid","data"]
    /// </summary>
    private static bool StoreExtraInformation(string cid, string extraInformation)
    {
        if (m_extraLocationInfo == null)
        {
            m_extraLocationInfo = new Dictionary<string, string>();
        }

        //Return if this element already exists in the dictionary
        if (m_extraLocationInfo.ContainsKey(cid))
        {
            return true;
        }

        m_extraLocationInfo.Add(cid, extraInformation);

        return false;
    }

    /// <summary>
    /// Checks if there is extra data associated with the URL
    /// </summary>
    private static bool ConsumeExtraInformation(string cid)
    {
        // Returns true only if an entry was removed.
        if (m_extraLocationInfo == null || !m_extraLocationInfo.ContainsKey(cid))
        {
            return false;
        }

        m_extraLocationInfo.Remove(cid);
        return true;
    }

    /// <summary>
    /// Gets the extra information of the given cid in case it exits
    /// </summary>    
    private static string GetExtraInformation(string cid)
    {
        // An empty string means no extra text, so appending it to the location changes nothing.
        if (m_extraLocationInfo == null || !m_extraLocationInfo.ContainsKey(cid))
        {
            return string.Empty;
        }

        return m_extraLocationInfo[cid];
    }

    /// <summary>
    /// Clean up the stored extra data, the dictionary
    /// </summary>
    public static void ClearExtraInformation()
    {
        if (m_extraLocationInfo != null)
        {
            m_extraLocationInfo.Clear();
        }
    }

    /// <summary>
    /// Create a Payload object to be sent to BE
    /// It parses the extra information from the URL and stores it in a Dictionary
    /// </summary>    
    private static ActivityGroupInfo CreatePayload(string targeturl)
    {
        ActivityGroupInfo info = new ActivityGroupInfo();

        // With no "cid=" in the URL, IndexOf gives -1, so the substring starts at index 3.
        string substr = targeturl.Substring(targeturl.IndexOf("cid=") + 4);

        // Splits before each & or comma but keeps the delimiter. For "x?cid=42&a=1" this gives
        // ["42", "&a=1"].
        string[] result = Regex.Split(substr, "(?=&)|(?=,)");
        string cidValue = result[0]; //Get the first parameter, the CID

        int cid;
        if (!int.TryParse(cidValue, out cid))
        {
            String errMsg = String.Format("Failed to parse cid from {0} ", targeturl);
            throw new FormatException(errMsg);
        }

        info.m_id = cid;
        info.m_url = targeturl;

        //Check if the URL contains extra data
        if (result.Length > 1)
        {
            StoreExtraInformation(cidValue, string.Join(string.Empty, result, 1, result.Length - 1));
        }

        return info;
    }

    /// <summary>
    /// Check if CYDAVIKWebServicesResponse is valid, basically if it's not null or the payload is valid
    /// </summary>
    private static bool IsDataValid(CYDAVIKWebServicesResponse<NavigationInfo> data)
    {
        //No Data
        if (data == null || data.m_payload == null || data.m_payload.m_activityInfo == null)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Get the information from the BE parsing it from the CYDAVIKWebServicesResponse
    /// </summary>
    private static void GetActivityInfo(CYDAVIKWebServicesResponse<NavigationInfo> data, out string activity_cid, out string location)
    {
        if (m_extraLocationInfo == null)
        {
            m_extraLocationInfo = new Dictionary<string, string>();
        }

        activity_cid = String.Empty;
        location = String.Empty;

        if (IsDataValid(data) == false)
        {
            Debug.LogError("NavigationResolver.GetActivityInfo: Data is not valid");
            return;
        }

        //Priority for OVERRIDEN LOCATIONS
        if (IsActivityMapped(data.m_payload.m_activityInfo, out activity_cid, out location))
        {
            ConsumeExtraInformation(activity_cid);
            return;
        }

        //Priorty for ENGINE TYPE
        bool hasEngineType = HasEngineType(data.m_payload);

        // Without an engine type the location stays empty, so only the extra text, if any, is
        // appended.
        if (hasEngineType)
        {
            activity_cid = data.m_payload.m_activityInfo.m_id.ToString();
            location = data.m_payload.m_activityInfo.m_engineType;
        }
        else
        {
            activity_cid = data.m_payload.m_activityInfo.m_id.ToString();
        }

        //Parse into the url the extra information
        location += GetExtraInformation(activity_cid);

        // Removed after use, so later requests for the same cid get no extra text.
        ConsumeExtraInformation(activity_cid);
    }

    /// <summary>
    /// Check if the ActivityInfo we got from the BE is mapped in our App
    /// </summary>
    private static bool IsActivityMapped(ActivityGroupInfo activityInfo, out string activity_cid, out string location)
    {
        activity_cid = string.Empty;
        location = string.Empty;

        if (activityInfo == null)
        {
            return false;
        }

        // The location is the activity type itself whenever SceneMapper knows that type.
        if (SceneMapper.instance.IsURLInMap(activityInfo.m_type))
        {
            activity_cid = activityInfo.m_id.ToString(); 
            location = activityInfo.m_type;
            return true;
        }

        return false;
    }

    /// <summary>
    /// Check if the ActivityInfo given the NavigationInfo model contains the engineType information
    /// </summary>
    private static bool HasEngineType(NavigationInfo payload)
    {
        if (payload == null || payload.m_activityInfo == null)
        {
            return false;
        }

        return !string.IsNullOrEmpty(payload.m_activityInfo.m_engineType);
    }

    #region RequestInformation

    /// <summary>
    /// Function to call BE passing the ActivityGroupInfo and in the given callback
    /// </summary>
    private static void EndpointCall(ActivityGroupInfo payload, Action<CYDAVIKWebServicesResponse<NavigationInfo>> onComplete)
    {
        //From time to time cidUrl is returning null, as a bandAid solution to avoid crashes saves the Url previously processed
    	//and send it again in the new NavigationEventRequestedSC
        if (string.IsNullOrEmpty(payload.m_url) == false)
        {
            // Only the first URL per cid is kept, until a response removes it; a different URL for
            // the same cid is only logged.
            if (m_urlOverrides.ContainsKey(payload.m_id) == false)
            {
                m_urlOverrides[payload.m_id] = payload.m_url;
            }
            else if (m_urlOverrides[payload.m_id] != payload.m_url)
            {
                Debug.LogErrorFormat("URL already specified for CID={0}! old URL={1}, new URL={2}", payload.m_id, m_urlOverrides[payload.m_id], payload.m_url);
            }
        }
        
        // The arguments go as a JSON array: [cid string, supported system names].
        // m_supportedSystems must already be loaded at this point.
        object[] args = { payload.m_id.ToString(), m_supportedSystems.ToArray() };
        string argsString = JsonConvert.SerializeObject(args);
        Dictionary<string, string> parameters = new Dictionary<string, string>() { { "arguments", argsString } };
        WebServicesWrapper.instance.ApiRequestWithEndpoint(ENDPOINT_KEY, parameters, onComplete);
    }

    /// <summary>
    /// Process the NavigationInfo to get its Id and then request related information
    /// </summary>
    public static void ProcessResponse(string targeturl)
    {
        ActivityGroupInfo info = CreatePayload(targeturl);
        ProcessResponse(info);
    }
    /// <summary>
    /// A cid with no URL stores no URL override, so the response URL is used as it is.
    /// </summary>
    public static void ProcessResponse(int cid)
    {
        ActivityGroupInfo info = new ActivityGroupInfo();
        info.m_id = cid;
        ProcessResponse(info);
    }
    private static void ProcessResponse(ActivityGroupInfo payload)
    {

        // The supported systems are loaded lazily, before the first call to the endpoint.
        if (m_supportedSystems == null)
        {
            RegisterSupportedSystems();
        }

        EndpointCall(payload, ProcessInfoForResponse); //Request BE passing the cid and the callback to process
    }

    /// <summary>
    /// Launch NavigationEventRequestedSC Synapse command passing the gathered information as a payload
    /// </summary>
    private static void ProcessInfoForResponse(CYDAVIKWebServicesResponse<NavigationInfo> data)
    {
        if (IsDataValid(data) == false)
        {
            Debug.LogErrorFormat("ProcessInfoForResponse: Data is invalid");
            return;
        }

        int id = data.m_payload.m_activityInfo.m_id;

        //Check if there is a URL override for this ActivityGroupInactivity
        if (m_urlOverrides.ContainsKey(id))
        {
            data.m_payload.m_activityInfo.m_url = m_urlOverrides[id];
            m_urlOverrides.Remove(id);
        }

        string activity_id;
        string location;
        // This must run after the override, because the command below carries the updated activity
        // info.
        GetActivityInfo(data, out activity_id, out location);

        NavigationEventRequestedSC command = new NavigationEventRequestedSC(location, data.m_payload.m_activityInfo);
        command.m_parameters = new Dictionary<string, string>();
        command.m_parameters["cid"] = activity_id;
        
        Transmitter.instance.Send(command);
    }

    #endregion

    #region Navigation

    //Entry Point: Pass cid and extral info
    public static void RequestActivity(int cid, string additionalInfo)
    {
        string id = cid.ToString();
        // Does nothing if extra text is already stored for this cid.
        NavigationResolver.StoreExtraInformation(id, additionalInfo);

        RequestActivity(cid);
    }

    //Entry Point
    public static void RequestActivity(string targeturl)
    {
        ActivityGroupInfo info = CreatePayload(targeturl);
        RequestActivity(info);
    }

    //Entry Point: Pass cid
    public static void RequestActivity(int cid)
    {
        ActivityGroupInfo info = new ActivityGroupInfo();
        info.m_id = cid;
        RequestActivity(info);
    }

    //Entry Point Final//Request BE passing the cid and the callback to process
    public static void RequestActivity(ActivityGroupInfo payload)
    {
        if (m_supportedSystems == null)
        {
            RegisterSupportedSystems();
        }

        EndpointCall(payload, ProcessInfoForRequest);
    }

    /// <summary>
    /// Launch NavigationEventRequestedSC passing the gathered information as a payload
    /// </summary>
    private static void ProcessInfoForRequest(CYDAVIKWebServicesResponse<NavigationInfo> data)
    {
        if (IsDataValid(data) == false)
        {
            Debug.LogErrorFormat("NavigationResolver.ProcessInfoForRequest: Request data is invalid");
            return;
        }

        int id = data.m_payload.m_activityInfo.m_id;

        //Check if there is a URL override for this ActivityGroupInactivity
        if (m_urlOverrides.ContainsKey(id))
        {
            data.m_payload.m_activityInfo.m_url = m_urlOverrides[id];
            m_urlOverrides.Remove(id);
        }

        string activity_id;
        string location;
        GetActivityInfo(data, out activity_id, out location);

        NavigationEventRequestedSC command = new NavigationEventRequestedSC(location, data.m_payload.m_activityInfo);
        command.m_parameters = new Dictionary<string, string>();
        command.m_parameters["cid"] = activity_id;

        Transmitter.instance.Send(command);
    }
    #endregion //Navigation
}
