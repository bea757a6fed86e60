/*
 * Wraps one AudioSource on its own game object. Create builds the object and copies a
 * SoundConfigParamObject into the source and fields, leaving the source disabled. Start enables it
 * and plays if the sound was configured to play on load or on awake. A Play call made before Start
 * is recorded and carried out then; otherwise the sound plays at once or after the configured
 * delay. Update watches for playback ending without a Pause or Stop, fires the finished callback
 * and can destroy the object. OnDestroy raises a static event, and Pause with
 * ResumeAfterScenePause remember whether a scene pause cut playback.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

namespace CYDAVIK.UnityAudio.V1
{
    public class Sound2D : MonoBehaviour
    {
        #region Delegates

        public delegate void SoundDownloadProgress(float progress);
        public delegate void SoundStartedDelayed(string soundUniqueID);
        public delegate void SoundStartedPlaying(string soundUniqueID);
        public delegate void SoundFinishedPlaying(string soundUniqueID);
        public delegate void SoundStoppedPlaying(string soundUniqueID);
        public delegate void SoundPausedPlaying(string soundUniqueID);

        #endregion

        #region Public Members

        /// <summary>
        /// The finished and stopped callbacks come from the config. The started callback is stored
        /// when Play is called before Start, and used there.
        /// </summary>
        internal SoundFinishedPlaying m_finishedPlayingCallback;
        internal SoundStartedPlaying m_startedPlayingCallback;
        internal SoundStoppedPlaying m_stoppedPlayingCallback;
        internal SoundStoppedPlaying m_pausedPlayingCallback;

        /// <summary>
        /// Static, so one subscriber list is shared by every instance. It is raised from each
        /// instance's OnDestroy.
        /// </summary>
        internal static Action<Sound2D> OnSoundDestroying;
        #endregion

        #region Get Set Members

        /// <summary>
        /// When true, doPlay restarts a source that is already playing instead of leaving it
        /// running.
        /// </summary>
        public bool ignoreDuplication { get; set; }
        
        #endregion

        #region Get Set Members

        internal SoundFinishedPlaying finishedPlayingCallback
        {
            set
            {
                m_finishedPlayingCallback = value;
            }
        }

        internal float delay
        {
            get { return m_delay; }
        }

        internal int timeAsSample
        {
            get { return m_audioSrc != null ? m_audioSrc.timeSamples : 0; }
        }

        internal float timeAsSeconds
        {
            get { return m_audioSrc != null ? m_audioSrc.time : 0f; }
            set
            {
                if(m_audioSrc != null)
                {
                    m_audioSrc.time = value;
                }
            }
        }

        internal AudioDataLoadState loadState
        {
            // Reports Failed when there is no source or no clip, so callers see no separate
            // unknown state.
            get { return (m_audioSrc != null && m_audioSrc.clip != null) ? m_audioSrc.clip.loadState : AudioDataLoadState.Failed; }
        }

        internal string soundName
        {
            get { return m_soundName; }
        }

        internal float volume
        {
            get { return m_audioSrc != null ? m_audioSrc.volume : 0f; }
            set
            {
                if (m_audioSrc != null)
                {
                    m_audioSrc.volume = value;
                }
            }
        }

        internal bool shouldDestroyAfterPlayed
        {
            get { return m_shouldDestroyAfterPlayed; }
            set { m_shouldDestroyAfterPlayed = value; }
        }

        internal float pitch
        {
            get { return m_audioSrc != null ? m_audioSrc.pitch : 0f; }
            set
            {
                if (m_audioSrc != null)
                {
                    m_audioSrc.pitch = value;
                }
            }
        }

        internal float reverbZoneMix
        {
            get { return m_audioSrc != null ? m_audioSrc.reverbZoneMix : 0f; }
            set
            {
                if (m_audioSrc != null)
                {
                    m_audioSrc.reverbZoneMix = value;
                }
            }
        }

        internal float duration
        {
            // The clip test uses UnityEngine.Object's implicit bool conversion, so a destroyed
            // clip also yields 0.
            get { return m_audioSrc != null && m_audioSrc.clip? m_audioSrc.clip.length : 0f; }
        }

        internal float panStereo
        {
            get { return m_audioSrc != null ? m_audioSrc.panStereo : 0f; }
            set
            {
                if (m_audioSrc != null)
                {
                    m_audioSrc.panStereo = value;
                }
            }
        }

        internal float samplingRate
        {
            // Returns -1 as a marker when there is no source or clip.
            get { return m_audioSrc != null && m_audioSrc.clip ? m_audioSrc.clip.frequency : -1f; }
        }

        internal int priority
        {
            get { return m_audioSrc != null ? m_audioSrc.priority : 0; }
            set
            {
                if (m_audioSrc != null)
                {
                    m_audioSrc.priority = value;
                }
            }
        }

        internal bool isLooped
        {
            get { return m_audioSrc != null ? m_audioSrc.loop : false; }
            set 
            {
                if (m_audioSrc != null)
                {
                    m_audioSrc.loop = value;
                }
            }
        }

        internal bool isMute
        {
            get { return m_audioSrc != null ? m_audioSrc.mute : false; }
        }

        internal bool isPaused
        {
            // True whenever the source is not playing, including after Stop or a natural end. It
            // does not read m_isPaused.
            get { return m_audioSrc != null ? !m_audioSrc.isPlaying : false; }
        }

        internal bool isPlaying
        {
            get { return m_audioSrc != null ? m_audioSrc.isPlaying : false; }
        }

        internal bool isPlayedOnAwake { get; private set; }

        /// <summary>
        /// Reads m_playOnStart, which AudioSourcePlay and Stop clear, so this is only true while a
        /// play-on-load is still pending.
        /// </summary>
        internal bool isPlayedOnLoad
        {
            get { return m_playOnStart; }
        }

        internal bool isKeptAlive { get; private set; }

        internal AudioGroupType audioGroupType { get; private set; }

        internal bool isPlayedThroughSceneLoad { get; private set; }

        /// <summary>
        /// Keeps the pitch from the config even after the pitch property is changed.
        /// </summary>
        internal float configuredPitch { get; private set; }

        /// <summary>
        /// Hash of the clip's path string from the config, set only when a clip was given.
        /// </summary>
        internal int clipKey { get; private set; }

        internal AudioClip audioClip
        {
            get { return m_audioSrc != null ? m_audioSrc.clip : null; }
        }

        #endregion

        #region Unity Methods

        private void Start()
        {
            // The source was left disabled by InitialConfiguration. Enabling it here lets later
            // Play calls take the immediate or delayed path instead of being deferred.
            m_audioSrc.enabled = true;

            if (m_playOnStart ||
                isPlayedOnAwake)
            {
                // Replays any callback recorded by an early Play. Play then applies m_delay if one
                // is set.
                Play(m_startedPlayingCallback);
            }
        }

        private void Update()
        {
            // A finish is a change from playing last frame to not playing now with m_isPaused
            // clear. Pause and Stop set m_isPaused so they are not mistaken for a finish.
            if (!isPlaying &&
                m_isPlayingLastFrame &&
                !m_isPaused)
            {
                if (m_finishedPlayingCallback != null)
                {
                    m_finishedPlayingCallback(m_soundName);
                }

                if (m_shouldDestroyAfterPlayed)
                {
                    // Destroy is deferred to the end of the frame, and OnDestroy then raises
                    // OnSoundDestroying.
                    Destroy(gameObject);
                }
                SetCustomeDebugLog(("Update\nm_audioSrc.time = "+ m_audioSrc.time + "\nm_audioSrc.clip.length = "+ m_audioSrc.clip.length));
            }
            // Must run every frame so the next frame can detect the transition.
            m_isPlayingLastFrame = isPlaying;
        }

        private void OnDestroy()
        {
            if (OnSoundDestroying != null)
            {
                OnSoundDestroying(this);
            }
        }

        #endregion

        #region internal Methods

        internal static Sound2D Create(SoundConfigParamObject config)
        {
            // The object name carries the config's unique id, which helps when inspecting the
            // hierarchy.
            GameObject go = new GameObject("[~Sound2D] " + config.m_uniqueId);
            Sound2D sound2d = go.AddComponent<Sound2D>();

            if (sound2d.InitialConfiguration(config))
            {
                return sound2d;
            }

            // On failed setup the new object is destroyed and null returned, so callers must check
            // the result.
            Destroy(go);
            return null;
        }

        internal void SetCurrentPositionAsSamples(int sample, bool forcePlay = true)
        {
            // A clip that reports zero samples cannot be converted to a position, so the call is
            // dropped.
            if (m_audioSrc.clip.samples == 0)
            {
                Debug.LogError("Clip sample is zero. Are you sure the clip has been loaded? Setting position for streamed audio is not supported.");
                return;
            }

            int clampedSamples = Mathf.Clamp(sample, 0, m_audioSrc.clip.samples);
            // Example: a 44100-sample clip lasting 1.0 s and sample 22050 give 0.5 s. Sample 50000
            // clamps to 44100 and gives 1.0 s.
            float soundPosition = ((float)clampedSamples / m_audioSrc.clip.samples) * m_audioSrc.clip.length;

            SetCurrentPosition(soundPosition, forcePlay);
        }

        internal void SetCurrentPosition(float position, bool forcePlay = true)
        {
            SetCustomeDebugLog(string.Format("<color=#ff00ffff>Sound2D</color> SetCurrentPosition: {0}", position));

            m_audioSrc.time = Mathf.Clamp(position, 0f, m_audioSrc.clip.length);

            // Starts the source only when it is idle and forcePlay is set. A playing source just
            // jumps.
            if (!m_audioSrc.isPlaying && forcePlay)
            {
                AudioSourcePlay();
            }
        }

        /// <summary>
        /// Clearing m_isPaused re-arms finish detection in Update, and clearing m_playOnStart marks
        /// any pending play-on-load as done.
        /// </summary>
        internal void AudioSourcePlay()
        {
            m_audioSrc.Play();
            m_isPaused = false;
            m_playOnStart = false;
        }

        internal void Play(SoundStartedPlaying startedPlayingCallback = null, SoundStartedDelayed startedDelayedCallback = null)
        {
            // Before Start the source is disabled, so the request is kept and carried out in
            // Start. startedDelayedCallback is not kept on this path.
            if (!m_audioSrc.enabled)
            {
                m_playOnStart = true;
                m_startedPlayingCallback = startedPlayingCallback;
            }
            else
            {
                if (m_delay > 0f)
                {
                    // Runs in a coroutine, so Stop, which calls StopAllCoroutines, cancels a
                    // pending delayed start.
                    StartCoroutine(doPlayDelay(startedPlayingCallback, m_soundName, m_delay, startedDelayedCallback));
                }
                else
                {
                    doPlay(startedPlayingCallback, m_soundName);
                }
            }
        }

        internal void PlayOneShot()
        {
            m_audioSrc.PlayOneShot(m_audioSrc.clip);
        }

        IEnumerator doPlayDelay(SoundStartedPlaying startedPlayingCallback, string m_soundName, float delay, SoundStartedDelayed startedDelayedCallback = null)
        {
            // The delayed callback fires at the start of the wait, not at playback.
            if (startedDelayedCallback != null)
            {
                startedDelayedCallback(m_soundName);
            }

            yield return new WaitForSeconds(delay);

            doPlay(startedPlayingCallback, m_soundName);
        }

        internal void doPlay(SoundStartedPlaying startedPlayingCallback, string m_soundName)
        {
            // An already playing source keeps running unless ignoreDuplication is set. The started
            // callback fires in both cases.
            if (!m_audioSrc.isPlaying)
            {
                AudioSourcePlay();
            }
            else if (this.ignoreDuplication)
            {
                AudioSourcePlay();
            }

            if (startedPlayingCallback != null)
            {
                startedPlayingCallback(m_soundName);
            }
        }

        internal void Stop()
        {
            // Cancels any pending delayed play before stopping the source.
            StopAllCoroutines();
            if (m_audioSrc != null)
            {
                m_audioSrc.Stop();
                // Setting m_isPaused stops Update from also firing the finished callback for this
                // stop.
                m_isPaused = true;
                m_playOnStart = false;
            }

            // The stopped callback fires even when there is no source.
            if (m_stoppedPlayingCallback != null)
            {
                m_stoppedPlayingCallback(m_soundName);
            }
        }

        internal void Pause(bool isScenePause = false)
        {
            // The resume flag is only set by a scene pause that interrupts playback. Any other
            // Pause clears it, so a later ResumeAfterScenePause does nothing.
            if (isScenePause && m_audioSrc.isPlaying)
            {
                m_resumeAfterScenePause = true;
            }
            else
            {
                m_resumeAfterScenePause = false;
            }

            if (m_audioSrc != null &&
                m_audioSrc.isPlaying)
            {
                SetCustomeDebugLog(string.Format("pPause = {0}", "BeforePause"));
                m_audioSrc.Pause();
                m_isPaused = true;
            }
        }

        internal void ResumeAfterScenePause()
        {
            SetCustomeDebugLog(string.Format("<color=#ff00ffff>Sound2D ResumeAfterScenePause =</color> {0}", "Before if"));
            if (m_resumeAfterScenePause)
            {
                SetCustomeDebugLog(string.Format("<color=#ff00ffff>Sound2D ResumeAfterScenePause =</color> {0}", "affter if"));
                // Replays with no callbacks, and the configured delay applies again.
                Play();
            }
        }

        internal void Mute(bool mute)
        {
            m_audioSrc.mute = mute;
        }

        internal bool HasTag(string tag)
        {
            // Exact, case-sensitive string comparison.
            return this.m_tag == tag;
        }
        #endregion

        #region Private Methods

        private bool InitialConfiguration(SoundConfigParamObject config)
        {
            // Reuses an AudioSource already on the object and adds one only if none exists.
            if ((m_audioSrc = base.gameObject.GetComponent<AudioSource>()) == null)
            {
                m_audioSrc = base.gameObject.AddComponent<AudioSource>();
            }

            if (m_audioSrc == null ||
                Sound2dChannelController.instance == null ||
                config == null)
            {
                Debug.LogWarning("Sound Sytem not initialized");
                return false;
            }
            // Routes output through the mixer group for the config's audio group. This needs the
            // channel controller checked above.
            m_audioSrc.outputAudioMixerGroup = Sound2dChannelController.instance.GetAudioMixerGroup(config.m_groupType);
            m_soundName = config.m_uniqueId;
            m_tag = config.m_tag;
            m_audioSrc.loop = config.m_isLooped;
            m_shouldDestroyAfterPlayed = config.m_destroyAfterPlaying;
            m_audioSrc.volume = config.m_volume;
            m_audioSrc.pitch = configuredPitch = config.m_pitch;
            // Play on awake is turned off, so playback only starts through Start or Play in this
            // class.
            m_audioSrc.playOnAwake = false;

            m_finishedPlayingCallback = config.m_finishedPlayingCallback;
            m_stoppedPlayingCallback = config.m_stoppedPlayingCallback;
            m_playOnStart = config.m_isPlayOnLoad;
            this.ignoreDuplication = config.ignoreDuplication;
            m_delay = config.m_delay;
            isPlayedOnAwake = config.m_isPlayOnAwake;
            isPlayedThroughSceneLoad = config.m_isPlayedThroughSceneLoad;
            isKeptAlive = config.m_isKeepAlive;
            audioGroupType = config.m_groupType;

            if (config.m_clip != null)
            {
                this.clipKey = config.m_pathToClip.GetHashCode();
                m_audioSrc.clip = config.m_clip;
            }
            else
            {
                Debug.LogError("Audio clip cannot be null when instiantiating a new Sound2D.");
                return false;
            }
            // Left disabled so that Play calls before Start are deferred. Start enables it.
            m_audioSrc.enabled = false;
            return true;
        }
        #endregion

        /// <summary>
        /// The body is empty, so the strings passed here are built but not written anywhere.
        /// </summary>
        void SetCustomeDebugLog(string inDebugLog)
        {

        }



        #region Private Members

        string m_soundName;
        string m_tag;
        bool m_shouldDestroyAfterPlayed;
        bool m_resumeAfterScenePause;
        bool m_playOnStart;
        float m_delay;
        AudioSource m_audioSrc;
        bool m_isPaused = false;
        /// <summary>
        /// Last frame's isPlaying, which Update compares with this frame to detect the end of
        /// playback.
        /// </summary>
        bool m_isPlayingLastFrame = false;

        #endregion
    }
}
