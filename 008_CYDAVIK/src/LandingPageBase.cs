using System;
using CYDAVIK.Analytics.V1;
using CYDAVIK.Core.V1.Audio;
using UnityEngine;

public class LandingPageBase : MonoBehaviour, ITrackableItem
{
    //If the page have been completely loaded  before. Ie, sounds, textures, background video, etc.
    private bool wasAlreadyLoaded;

    /// <summary>
    /// Turns true on the first OnEnable and never goes back to false.
    /// </summary>
    public bool WasAlreadyLoaded()
    {
        return wasAlreadyLoaded;
    }

    // Use this for initialization
    protected virtual void Start()
    {
    }

    /// <summary>
    /// Subclasses should call base at the end, so their own code sees the previous state of the
    /// flag.
    /// </summary>
    protected virtual void OnEnable()
    {
        wasAlreadyLoaded = true; //ALWAYS ON THE LAST LINE OF THE METHOD
    }
    /// <summary>
    /// Loads and instantiates a new audio.
    /// </summary>
    /// <param name="snd">Snd.</param>
    /// <param name="url">URL.</param>
    /// <param name="type">Type.</param>
    /// <param name="loadImmediately">If set to <c>true</c> load immediately.</param>
    /// <param name="playOnLoad">If set to <c>true</c> play on load.</param>
    /// <param name="loop">If set to <c>true</c> loop.</param>
    /// <param name="callbackOnReady">Callback on ready, returns the audioId that need to be used for playing media Ex: RUN_{url}</param>
    public void LoadSoundAndPlay(ref Sound snd, string url, string type, bool loadImmediately, bool playOnLoad, bool loop, Action<string> callbackOnReady)
    {
        // A Sound is created only when the ref is null. An existing one keeps its first callback
        // and flags, and the new arguments are ignored.
        if (snd == null)
        {
            snd = new Sound(loadedAudioId => OnPlaySound(loadedAudioId, playOnLoad, callbackOnReady), url, type, playOnLoad, loop);
        }
        if (loadImmediately)
        {
            AudioPlayerController.instance.AddAudio(snd);
        }
    }

    private void OnPlaySound(string loadedAudioId, bool playOnLoad, Action<string> callbackOnReady)
    {
        // Null or empty ids count as failure. Neither playback nor the callback happens.
        if (loadedAudioId != null && loadedAudioId != string.Empty)
        {
            // Playback is skipped when the page is inactive, but the callback still gets the id.
            if (playOnLoad && gameObject.activeInHierarchy)
            {
                AudioPlayerController.instance.PlayAudio(loadedAudioId);
            }
            if (callbackOnReady != null)
            {
                callbackOnReady(loadedAudioId);
            }
        }
    }

    public virtual void Track()
    {
    }

    public AnalyticsEventTypeEnum eventType
    {
        get;
        set;
    }
}
