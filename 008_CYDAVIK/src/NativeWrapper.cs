/*
 * Static bridge to the Android plugin object and the current activity, used for URL scheme checks
 * and token storage. Both Java objects are created on first use and cached for later calls. The
 * token methods do nothing, or return an empty string, on platforms other than Android.
 * IsUrlSchemeValidNative has no platform check.
 */
using System;
using UnityEngine;

public class NativeWrapper
{
    static private AndroidJavaObject m_currentActivity = null;
    static private AndroidJavaObject m_pluginObject;

    static private AndroidJavaObject CurrentActivity
    {
        get
        {
            if(m_currentActivity == null)
            {
                AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                m_currentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity");
            }
            return m_currentActivity;
        }
    }

    static private AndroidJavaObject PluginObject
    {
        get
        {
            if (m_pluginObject == null)
            {
                m_pluginObject = new AndroidJavaObject("com.cydavik.unityplugins.NativeWrapper");
            }

            return m_pluginObject;
        }
    }

    static public bool IsUrlSchemeValidNative(string scheme)
    {
        // Calls the plugin's isURLSchemeValid with the activity and scheme and returns its
        // boolean.
        return PluginObject.Call<bool>("isURLSchemeValid", CurrentActivity, scheme);
    }

    static public string GetTokensNative(string[] authorities = null)
    {
        string toReturn = String.Empty;

        if (Application.platform == RuntimePlatform.Android)
        {
            if (authorities != null)
            {
                // Hands the authority array to the plugin's getTokens. A null array logs an error
                // and returns the empty string.
                toReturn = PluginObject.Call<string>("getTokens", CurrentActivity, authorities);
            }
            else
            {
                Debug.LogError("GetXauthTokens: authorities were null when requesting getTokens from native Android plugin");
            }
        }

        return toReturn;
    }


    static public void SaveTokenNative(string token)
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            // The token is passed to the plugin's saveToken together with the activity; no result
            // is returned.
            PluginObject.Call("saveToken", CurrentActivity, token);
        }
    }

    static public void DeleteTokenNative()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            PluginObject.Call("deleteToken", CurrentActivity);
        }
    }

    static public void DeleteAllTokensNative()
    {
    }
}
