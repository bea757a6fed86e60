/*
 * Loads an AudioClip from a relative link through WebServicesWrapper and plays it through
 * AudioPlayerController. SetInfo must come first and replaces all settings. LoadSound sends the
 * request, and OnSoundLoaded stores the clip and plays it if playWhenLoaded is set. CanPlaySound
 * is the gate before PlaySound: it refuses while the last clip is still playing, and otherwise
 * starts or awaits the load so the sound plays on arrival.
 */
using System;
using UnityEngine;
using CYDAVIK.Pages.V1;
using CYDAVIK.WebServices.V1;
using CYDAVIK.Core.V1.Audio;

public class WebSoundInfo
{
    public bool isIndependant;
    public bool loadOnAwake;
    public bool playWhenLoaded;
    public string relativeLink;
    public Action<WebSound> OnPlayStarted;
    public Action<WebSound> OnLoaded;
    public Action<WebSound> OnLoadFailed;
    public Action OnPlayFinished;
}

public class WebSound
{
    public WebSound()
    {
    }

    #region Public Methods
    public void SetInfo(string relativeLink, bool loadOnAwake = true, bool playWhenLoaded = true, bool isIndependant = false, Action<WebSound> OnPlayStarted = null, Action<WebSound> OnLoaded = null, Action<WebSound> OnLoadFailed = null, Action OnPlayFinished = null)
    {
        webSoundInfo = new WebSoundInfo();
        webSoundInfo.isIndependant = isIndependant;
        webSoundInfo.loadOnAwake = loadOnAwake;
        webSoundInfo.playWhenLoaded = playWhenLoaded;
        webSoundInfo.relativeLink = relativeLink;
        webSoundInfo.OnPlayStarted = OnPlayStarted;
        webSoundInfo.OnLoaded = OnLoaded;
        webSoundInfo.OnLoadFailed = OnLoadFailed;
        webSoundInfo.OnPlayFinished = OnPlayFinished;
    }

    public void LoadSound()
    {
        if (webSoundInfo != null)
        {
            // Set before the request so CanPlaySound does not send a second one while this one is
            // pending.
            isRequestSent = true;
            WebServicesWrapper.instance.GetAsset(new LoadWebAssetRequest<AudioClip>() { m_url = webSoundInfo.relativeLink, m_callback = OnSoundLoaded });
        }
        else
        {
            Debug.LogError("WebSoundInfo = null");
        }
    }

    private void OnSoundLoaded(bool success, AudioClip clip, LoadWebAssetRequest<AudioClip> request)
    {
        if (!success || clip == null)
        {
            // Clearing the flag lets the next CanPlaySound call send the request again.
            isRequestSent = false;
            OnSoundLoadFailed("load failed");
            return;
        }

        // OnLoaded runs before the clip is stored and isSoundLoaded is set, so a CanPlaySound call
        // made from it still returns false.
        if (webSoundInfo.OnLoaded != null)
        {
            webSoundInfo.OnLoaded(this);
        }

        m_audioClip = clip;

        if (webSoundInfo.playWhenLoaded)
        {
            PlaySound();
        }

        isSoundLoaded = true;
    }

    private void OnSoundLoadFailed(string msg)
    {
        if (webSoundInfo.OnLoadFailed != null)
        {
            webSoundInfo.OnLoadFailed(this);
        }

        Debug.LogError("SOund not found relativeLink = " + webSoundInfo.relativeLink + "  msg = " + msg);
    }

    public bool CanPlaySound()
    {
        // timeWhenFinished is the end time of the last play: a 3 s clip started at t=10 blocks
        // calls until t=13. The initial -1 never blocks.
        if (Time.time < timeWhenFinished)
        {
            Debug.LogWarning("StartPlaySound twice is not allowed!");
            return false;
        }

        if (webSoundInfo == null)
        {
            Debug.LogError("WebSoundInfo=null");
            return false;
        }

        // Nothing has been requested yet, so this starts the load with auto-play and reports
        // false.
        if (!isRequestSent)
        {
            webSoundInfo.loadOnAwake = true;
            webSoundInfo.playWhenLoaded = true;
            LoadSound();
            return false;
        }

        // The request is already in flight, so the sound will play when it arrives.
        if (!isSoundLoaded)
        {
            webSoundInfo.playWhenLoaded = true;
            return false;
        }

        return true;
    }

    public void PlaySound(AudioClip clip = null)
    {
        // A passed clip replaces the stored one for later plays too; without one, a stored clip
        // and SetInfo must already be in place.
        if (clip != null)
        {
            m_audioClip = clip;
        }
        
        timeWhenFinished = Time.time + m_audioClip.length;

        // isIndependant picks which AudioPlayerController call plays the clip, and OnPlayFinished
        // is handed on to it. OnPlayStarted is raised here after playback is requested.
        if (webSoundInfo.isIndependant)
        {
            AudioPlayerController.instance.PlayIndependantSound(m_audioClip, webSoundInfo.OnPlayFinished);
        }
        else
        {
            AudioPlayerController.instance.PlayDependantSound(m_audioClip, webSoundInfo.OnPlayFinished);
        }
        
        if (webSoundInfo.OnPlayStarted != null)
        {
            webSoundInfo.OnPlayStarted(this);
        }
    }
    #endregion

    #region Private Variables
    private AudioClip m_audioClip;
    private float timeWhenFinished = -1;
    #endregion

    #region Properties
    private WebSoundInfo webSoundInfo
    {
        get;
        set;
    }

    private bool isRequestSent
    {
        get;
        set;
    }

    private bool isSoundLoaded
    {
        get;
        set;
    }
    #endregion
}
