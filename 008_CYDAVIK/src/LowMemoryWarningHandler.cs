/*
 * Responds to low-memory warnings by unloading unused assets in a coroutine, with a flag that
 * ignores further warnings while a cleanup runs. On Android, Start also fetches the current
 * activity and a native wrapper object, which the debug-only analytics method uses to read memory
 * usage.
 */
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using CYDAVIK.Analytics.V1;
using CYDAVIK.Core.V1.AppData;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.WebServices.V1;
using UnityEngine;
using Debug = UnityEngine.Debug;

public class LowMemoryWarningHandler : MonoBehaviour
{
    [SerializeField]
    private bool m_cleaningMemory;
    private AndroidJavaObject m_currentActivity;
    private AndroidJavaObject m_pluginObject;

    CustomAnalyticsEvent customAnalyticsEvent = new CustomAnalyticsEvent("@mobileApp:lowMemory");

    private void Awake()
    {
        m_cleaningMemory = false;
    }

    void Start()
    {
        if(Application.platform == RuntimePlatform.Android)
        {
            AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            m_currentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity");
            m_pluginObject = new AndroidJavaObject("com.cydavik.unityplugins.NativeWrapper");
        }
    }

    private IEnumerator CleanMemory()
    {
        // The flag stays set from before the unload until one frame after it completes.
        m_cleaningMemory = true;
        yield return Resources.UnloadUnusedAssets();

        yield return null;

        m_cleaningMemory = false;
    }

    public void OnMemoryWarning(string memorylowmsg)
    {
        Debug.LogError("Low Memory Warning Received");
        if (!m_cleaningMemory)
        {
            // On Android only the CRITICAL and MODERATE messages trigger a cleanup; on other
            // platforms any message does.
            if(Application.platform != RuntimePlatform.Android || memorylowmsg == "CRITICAL" || memorylowmsg == "MODERATE")
            {
                Debug.LogError("Low Memory Warning Received: Cleaning Memory");
                StartCoroutine(CleanMemory());
            }
        }
    }

    /// <summary>
    /// Calls to this method are dropped unless the DEBUG symbol is defined where it is called; it
    /// relies on the Android objects set up in Start.
    /// </summary>
    [Conditional ("DEBUG")]
    private void SendLowMemoryAnalytics()
    {
        Debug.LogError("Low Memory Warning Received: Sending analytics");
        

        string kvpString = string.Empty;
        kvpString = m_pluginObject.Call<string>("getMemoryUsage", m_currentActivity);


        customAnalyticsEvent.kvp = UtilClasses.KVPFromString(kvpString);
        AnalyticsReceiver.instance.LogEvent(customAnalyticsEvent);
    }
}
