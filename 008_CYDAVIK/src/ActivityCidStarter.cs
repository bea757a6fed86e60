/*
 * Starts an activity on the server for a content ID and, when the reply arrives, asks Transmitter
 * to navigate to a scene, passing the ID along under "cid". A single lazily created instance loads
 * a JSON map from the ScenesMap text resource on first use. Puzzle starts look the scene up in
 * that map, first by activity type and then by URL, while read-to-me and theater-video starts
 * always go to fixed scene names. Every Start method stores the ID in m_cid before the request,
 * and the callback reads it back.
 */
using CYDAVIK.DalneTia.Activities.V1;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.WebServices.V1;
using System.Collections.Generic;
using System;
using Newtonsoft.Json;
using UnityEngine;

public class ActivityCidStarter
{
    /// <summary>
    /// Built on first access; the scene map is read once at that moment and is never reloaded
    /// afterwards.
    /// </summary>
    public static ActivityCidStarter instance
    {
        get
        {
            if (m_instance == null)
            {
                m_instance = new ActivityCidStarter();
                if (m_instance != null)
                {
                    m_instance.ReadSceneMapFromFile();
                }
                else
                {
                    Debug.LogError("ActivityCidStarter can not load scene mapping file");
                }
            }

            return m_instance;
        }
    }

    /// <summary>
    /// Leaves m_scenesMap null when the resource is missing or its text is null, and then
    /// OnApiComplete skips navigation without logging anything.
    /// </summary>
    private void ReadSceneMapFromFile()
    {
        var t_res = Resources.Load("ScenesMap") as TextAsset;
        if (t_res != null && t_res.text != null)
        {
            m_scenesMap = JsonConvert.DeserializeObject<Dictionary<string, string>>(t_res.text);
        }
    }

    /// <summary>
    /// A non-empty activity type that is a map key wins; otherwise the URL is tried as a key. With
    /// the map {"jigsaw":"PuzzleScene"} and type "jigsaw", the scene is "PuzzleScene".
    /// </summary>
    private void OnApiComplete(CYDAVIKWebServicesResponse<StartPuzzleActivityPayload<JigsawLevel>> apiResponse)
    {
        if (apiResponse != null && apiResponse.m_success)
        {
            var t_sceneName = string.Empty;
            if (m_scenesMap != null)
            {
                if (!string.IsNullOrEmpty(apiResponse.m_payload.m_engineInfo.m_activityInfo.m_type) && m_scenesMap.ContainsKey(apiResponse.m_payload.m_engineInfo.m_activityInfo.m_type))
                {
                    t_sceneName = m_scenesMap[apiResponse.m_payload.m_engineInfo.m_activityInfo.m_type];
                }
                else if (m_scenesMap.ContainsKey(apiResponse.m_payload.m_engineInfo.m_activityInfo.m_url))
                {
                    t_sceneName = m_scenesMap[apiResponse.m_payload.m_engineInfo.m_activityInfo.m_url];
                }
                else
                {
                    // After this log the navigation event below is still sent, with an empty scene
                    // name.
                    Debug.LogError("Wrong response or unknown activity type=" + apiResponse.m_payload.m_engineInfo.m_activityInfo.m_type);
                }

                Dictionary<string, string> t_data = new Dictionary<string, string>();

                t_data["cid"] = m_cid;

                Transmitter.instance.Send<NavigationEventRequestedSC>(new NavigationEventRequestedSC(t_sceneName, t_data, false));
            }
        }
        else
        {
            // The log line reads no fields through apiResponse, which may be null or carry no payload.
            Debug.LogError("Wrong response or failed request for activity start");
        }
    }

    public void StartActivityByCID(string activityCID)
    {
        // Only one ID is held, so a second start before the first reply arrives makes both
        // callbacks send the newer ID.
        m_cid = activityCID;
        new ActivityApiHandler().StartActivity<CYDAVIKWebServicesResponse<StartPuzzleActivityPayload<JigsawLevel>>>(new Dictionary<string, string> { { "cid", m_cid } }, OnApiComplete);
    }

    #region ReadToMe
    public void StartReadToMeByCID(string activityCID)
    {
        m_cid = activityCID;
        new ActivityApiHandler().StartActivity<CYDAVIKWebServicesResponse<StartActivityPayload>>(new Dictionary<string, string> { { "cid", m_cid } }, OnReadToMeComplete);
    }

    /// <summary>
    /// Navigates to "readtome" whatever the response holds, because the parameter is never read.
    /// </summary>
    private void OnReadToMeComplete(CYDAVIKWebServicesResponse<StartActivityPayload> payload)
    {
        var t_sceneName = "readtome";

        Dictionary<string, string> t_data = new Dictionary<string, string>();

        t_data["cid"] = m_cid;

        Transmitter.instance.Send<NavigationEventRequestedSC>(new NavigationEventRequestedSC(t_sceneName, t_data, false));
    }
    #endregion

    #region TheaterVideo
    public void StartMovieTheaterVideoByCID(string activityCID)
    {
        m_cid = activityCID;
        new ActivityApiHandler().StartActivity<CYDAVIKWebServicesResponse<StartActivityPayload>>(new Dictionary<string, string> { { "cid", m_cid } }, OnMovieTheaterVideoComplete);
    }

    /// <summary>
    /// Like OnReadToMeComplete, ignores the response and always targets the "TheaterVideo" scene.
    /// </summary>
    private void OnMovieTheaterVideoComplete(CYDAVIKWebServicesResponse<StartActivityPayload> payload)
    {
        var t_sceneName = "TheaterVideo";

        Dictionary<string, string> t_data = new Dictionary<string, string>();

        t_data["cid"] = m_cid;

        Transmitter.instance.Send(new NavigationEventRequestedSC(t_sceneName, t_data, false));
    }
    #endregion

    String m_cid;
    /// <summary>
    /// Keys are activity types or URLs, values are scene names, as read from the resource JSON.
    /// </summary>
    Dictionary<string, string> m_scenesMap;

    static ActivityCidStarter m_instance = null;
}
