using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Fabric.Crashlytics;

using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.DalneTia.UserData;

namespace CYDAVIK.UnityAudio.V1
{
    /// <summary>
    /// Universal CYDAVIK Unity Audio controller simplify playing sounds within a Unity Application.
    /// </summary>
    public class UnityAudioPlayerController : MonoBehaviour
    {
        #region Variables
        /// <summary>
        /// The maximum number of concurrent downloads allowed. This is done to reduce the number of Unity WWW objects that need to be allocated
        /// to avoid high memory usage on low-end devices.
        /// </summary>
        private const int MAX_NUMBER_OF_CONCURRENT_DOWNLOADS = 5;

        /// <summary>
        /// Reference to the singleton of this class.
        /// </summary>
        private static UnityAudioPlayerController m_instance = null;

        /// <summary>
        /// Used to assign unique ids whenever no ids is assigned to a sound but the sound needs to reference a 
        /// clip asset that has not been loaded.
        /// </summary>
        private int m_currentSoundNameId = 0;

        /// <summary>
        /// Used to assign unique ids whenever no ids is assigned to a playlist but the sound need to be
        /// played.
        /// </summary>
        private int m_currentPlaylistNameId = 0;

        /// <summary>
        /// The rules to be used when playing audio.
        /// </summary>
        protected BaseAudioRules m_soundRules = null;

        /// <summary>
        /// All available sounds indexed by their unique identifier.
        /// </summary>
        private Dictionary<string, Sound2D> m_sounds = null;

        /// <summary>
        /// Records of configuration objects that have been used when creating or downloading sounds.
        /// </summary>
        protected Dictionary<string, SoundConfigParamObject> m_soundConfigs = null;

        /// <summary>
        /// Map containing in-progress downloads.
        /// </summary>
        private Dictionary<string, SoundConfigParamObject> m_soundsBeingDownloaded = null;

        /// <summary>
        /// List containing all active corotuines currently running and supplying callbacks to the 
        /// calling function.
        /// </summary>
        private List<DownloadRequest> m_activeCoroutines = null;

        /// <summary>
        /// Audio clips that have been loaded and are currently in a Sound2D.
        /// </summary>
        protected Dictionary<int, AudioClip> m_clips = null;

        /// <summary>
        /// Used to avoid downloading the same clip more than once.
        /// </summary>
        private List<int> m_clipsBeingDownloaded = null;

        /// <summary>
        /// Queue containing all download requests that have not yet been handled.
        /// </summary>
        private List<DownloadRequest> m_downloadRequestsQueue = null;

        /// <summary>
        /// Sounds that are currently being played.
        /// </summary>
        private List<Sound2D> m_soundsCurrentlyPlaying = null;

        /// <summary>
        /// Sounds with a delayed play start.
        /// </summary>
        private List<Sound2D> m_soundsCurrentlyDelayed = null;

        /// <summary>
        /// Toggle to track whether audio rules should be used or not.
        /// </summary>
        private bool m_useAudioRules = true;

        /// <summary>
        /// Mark audio as on or off per audio group type
        /// </summary>
        internal Dictionary<AudioGroupType, bool> m_soundOn = null;
        #endregion

        #region C# Methods
        /// <summary>
        /// Instance of the class.
        /// </summary>
        public static UnityAudioPlayerController instance
        {
            get { return m_instance; }
        }


        /// <summary>
        /// used to disable Rules from external classes
        /// </summary>
        public bool useAudioRules
        {
            get { return m_useAudioRules; }
            set
            {
                m_useAudioRules = value;
                
            }
        }
        #endregion

        #region MonoBehaviour Methods
        /// <summary>
        /// Initialization.
        /// </summary>
        private void Awake()
        {
            // Only the first instance survives. Later copies destroy their GameObject before
            // registering any listener, so OnDestroy also runs on them and removes handlers they
            // never added.
            if (instance != null)
            {
                Destroy(gameObject);
                return;
            }
            m_soundRules = new CYDAVIK.UnityAudio.V1.DefaultAudioRules();
            DontDestroyOnLoad(gameObject);
            m_instance = this;
            m_sounds = new Dictionary<string, Sound2D>();
            m_clips = new Dictionary<int, AudioClip>();
            m_soundConfigs = new Dictionary<string, SoundConfigParamObject>();
            m_soundsBeingDownloaded = new Dictionary<string, SoundConfigParamObject>();
            m_activeCoroutines = new List<DownloadRequest>();
            m_clipsBeingDownloaded = new List<int>();
            m_downloadRequestsQueue = new List<DownloadRequest>();
            m_soundsCurrentlyPlaying = new List<Sound2D>();
            m_soundsCurrentlyDelayed = new List<Sound2D>();
            m_soundOn = new Dictionary<AudioGroupType, bool>();
            // Every audio group starts switched on, so all groups are playable until toggled.
            foreach (AudioGroupType e in Enum.GetValues(typeof(AudioGroupType)))
            {
                m_soundOn[e] = true;
            }
            Sound2D.OnSoundDestroying += OnSoundDestroying;
            Transmitter.instance.AddListener<NavigationEventRequestedSC>(HandleSC);
            Transmitter.instance.AddListener<CYDAVIK.Core.Synapse.V1.ReleaseMemorySC>(HandleSC);
            Transmitter.instance.AddListener<CYDAVIK.Core.Synapse.V1.ChangeAudioRulesSC>(HandleSC);
        }


        /// <summary>
        /// Initialization.
        /// </summary>
        void Start()
        {
            // Creates an AudioListener under this object only if the scene has none at startup.
            CheckAudioListener();
            StartCoroutine(ProcessDownloadQueue());
            
        }

        private void OnApplicationPause(bool pauseStatus)
        {
            if (pauseStatus)
            {
                // Only a pause with pauseStatus true reaches here, so the scene-pause flag is
                // always true.
                PauseAllSounds(pauseStatus);
            }
            else
            {
                ResumeAllSounds();
            }
        }

        /// <summary>
        /// Clean up.
        /// </summary>
        void OnDestroy()
        {
            Sound2D.OnSoundDestroying -= OnSoundDestroying;
            Transmitter.instance.RemoveListener<NavigationEventRequestedSC>(HandleSC);
            Transmitter.instance.RemoveListener<CYDAVIK.Core.Synapse.V1.ReleaseMemorySC>(HandleSC);
            Transmitter.instance.RemoveListener<CYDAVIK.Core.Synapse.V1.ChangeAudioRulesSC>(HandleSC);
        }
        #endregion 

        #region Helper functions
        /// <summary>
        /// Fetches a Sound2D instance given its unique identifier.
        /// </summary>
        internal Sound2D GetSound2D(string uniqueId)
        {
            if (ValidateUniqueId(uniqueId) == true)
            {
                if (m_sounds.ContainsKey(uniqueId))
                {
                    return m_sounds[uniqueId];
                }

                Debug.LogWarning("Sound " + uniqueId + " was not found.");
            }

            return null;
        }

        /// <summary>
        /// Validates length of a Sound2D given its unique identifier.
        /// </summary>
        internal bool ValidateUniqueId(string uniqueId)
        {
            if (string.IsNullOrEmpty(uniqueId))
            {
                Debug.LogError("Unique identifier cannot be null or empty when querying for a Sound2D.");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Callback to be executed when a Sound2D instance is about to be destroyed.
        /// </summary>
        private void OnSoundDestroying(Sound2D sender)
        {
            m_sounds.Remove(sender.soundName);
            m_soundsCurrentlyPlaying.Remove(sender);
        }

        /// <summary>
        /// Setts up an AudioListener in the scene.
        /// </summary>
        private void CheckAudioListener()
        {
            AudioListener[] listeners = FindObjectsOfType<AudioListener>();
            if (listeners.Length == 0)
            {
                GameObject holder = new GameObject("AudioListenerHolder");
                holder.AddComponent<AudioListener>();
                holder.transform.parent = gameObject.transform;
            }
        }

        /// <summary>
        /// Generates a new name for the sound name which will not conflict with any other sound name.
        /// </summary>
        private void CreateSoundName(SoundConfigParamObject config)
        {
            string soundName = null;

            do
            {
                // Counts upward, skipping ids already taken. The counter only grows, so ids are
                // never reused within a session.
                soundName = (m_currentSoundNameId++).ToString();
            } while (m_sounds.ContainsKey(soundName) == true);

            config.m_uniqueId = soundName;
        }
        #endregion

        #region Download private methods
        /// <summary>
        /// Starts a download request.
        /// </summary>
        private void StartDownloadRequest(DownloadRequest request)
        {
            m_activeCoroutines.Add(request);

            // Wraps the request callback so the request leaves m_activeCoroutines whether the load
            // succeeded or failed.
            Action<bool, string> resultCallback = (bool success, string uniqueId) =>
            {
                if (m_activeCoroutines.Contains(request))
                {
                    m_activeCoroutines.Remove(request);
                }

                request.m_resultCallback?.Invoke(success, uniqueId);
            };

            request.m_coroutine = StartCoroutine(Preload(request.m_config, resultCallback));
        }
        #endregion

        #region Download Queue
        private IEnumerator ProcessDownloadQueue()
        {
            while (true)
            {
                //Sort queue based on priority.
                int numberOfDownloads = MAX_NUMBER_OF_CONCURRENT_DOWNLOADS - m_clipsBeingDownloaded.Count;

                // Re-sorted every frame because PreloadSound can append requests with any priority
                // between frames.
                m_downloadRequestsQueue.Sort();
                for (int ii = 0; (ii < numberOfDownloads && m_downloadRequestsQueue.Count > 0); ++ii)
                {
                    DownloadRequest request = m_downloadRequestsQueue[0];
                    m_downloadRequestsQueue.RemoveAt(0);
                    StartDownloadRequest(request);
                    --numberOfDownloads;

                    // Redundant with the loop condition, which also ends once numberOfDownloads
                    // reaches zero.
                    if (numberOfDownloads == 0) break;
                }


                // Runs once per frame for the lifetime of this object; the coroutine is started
                // once in Start.
                yield return null;
            }
        }
        #endregion
        #region Configs
        /// <summary>
        /// Adds a configuration to the internal sound configurations dictionary.
        /// </summary>
        public void AddConfig(SoundConfigParamObject newConfig)
        {
            if (!string.IsNullOrEmpty(newConfig.m_uniqueId))
            {
                // Dictionary.Add throws if the id is already registered.
                m_soundConfigs.Add(newConfig.m_uniqueId, newConfig);
            }
            else
            {
                Debug.LogError("No UniqueID assigned.");
            }
        }

        /// <summary>
        /// Fetches a given configuration from the internal sound configurations dictionary using it unique identifier.
        /// </summary>
        public SoundConfigParamObject GetConfig(string uniqueId)
        {
            if (m_soundConfigs.ContainsKey(uniqueId))
            {
                return m_soundConfigs[uniqueId];
            }

            return null;
        }

        /// <summary>
        /// Corotuine that tracks WWW request and updates progress value in the update the download progress callback.
        /// </summary>
        private IEnumerator TrackRequestProgress(SoundConfigParamObject config, WWW request)
        {
            while (request.isDone == false)
            {
                // Reports progress every frame until the request is done, then reports exactly 1.
                config.m_downloadProgressCallback(request.progress);
                yield return null;
            }

            config.m_downloadProgressCallback(1f);
        }
        #endregion

        #region Loading routines
        /// <summary>
        /// Preloads an audio file and seting up a Sound2D instance based on given settings.
        /// </summary>
        /// <param name="config">Configuration to load the sound.</param>
        /// <param name="resultCallback">Callback to be executed once the sound is loaded and the Sound2D instance is ready.</param>
        protected virtual IEnumerator Preload(SoundConfigParamObject config, Action<bool, string> resultCallback = null)
        {
            bool addClipToDict = true;
            // Preloading never autoplays through the Sound2D itself. Playback after load is
            // decided by the result callback in PreloadSound.
            config.m_isPlayOnAwake = false;
            if (!string.IsNullOrEmpty(config.m_uniqueId))
            {
                if (m_soundsBeingDownloaded.ContainsKey(config.m_uniqueId))
                {
                    // Another preload of this id is in flight. Wait for it, then reuse its Sound2D
                    // if it produced one, or take over the id and load it ourselves if it failed.
                    yield return new WaitUntil(() => !m_soundsBeingDownloaded.ContainsKey(config.m_uniqueId));

                    Sound2D sound;
                    if (m_sounds.TryGetValue(config.m_uniqueId, out sound))
                    {
                        resultCallback?.Invoke(true, config.m_uniqueId);
                        yield break;
                    }
                    else m_soundsBeingDownloaded.Add(config.m_uniqueId, config);
                }
                else
                {
                    m_soundsBeingDownloaded.Add(config.m_uniqueId, config);
                }
            }

            // Clips are keyed by the hash of the path string, not by the path. Two different paths
            // with equal hashes would share one clip entry and one download slot.
            int clipKey = config.m_pathToClip.GetHashCode();
            AudioClip clip = null;

            //Make sure *ONLY* 1 sound is being downloaded at a time. If sound already being downloaded wait.
            while (m_clipsBeingDownloaded.Contains(clipKey))
            {
                yield return null;
            }
            m_clipsBeingDownloaded.Add(clipKey);



            //Check for unique identifier in sounds being downloaded and other sounds and attemps to reocver the 
            //clip if a Sound2D with the given unique identifier exists. If it doesn't because the sound was released
            //create a new Sound2D.
            if (!string.IsNullOrEmpty(config.m_uniqueId) && (m_soundConfigs.ContainsKey(config.m_uniqueId)))
            {
                SoundConfigParamObject tempConfig = m_soundConfigs[config.m_uniqueId];

                //Validate config uniqueId when we create a sound twice with the same path and unique Id,
                // maybe it was attempted to play it too quickly before the sound was loaded the first time,
                // Soo just check the other sound configed to make sure its still the same
                if (!string.IsNullOrEmpty(config.m_pathToClip) && config.m_pathToClip != tempConfig.m_pathToClip)
                {
                    //Remove exsiting sound if its not the same. Regenerate
                    m_sounds.Remove(config.m_uniqueId);
                    m_clips.Remove(config.m_pathToClip.GetHashCode());
                    m_soundConfigs.Remove(config.m_uniqueId);
                }

            }

            // A cached clip is reused, and addClipToDict is cleared so m_clips.Add below cannot
            // throw on a duplicate key.
            if (m_clips.ContainsKey(clipKey))
            {
                clip = m_clips[clipKey];
                addClipToDict = false;
            }
            else if (config.m_pathToClip.Contains("https://") || config.m_pathToClip.Contains("http://") || config.m_pathToClip.Contains("file://"))
            {
                WWW request = new WWW(config.m_pathToClip);
                if (config.m_isStreamed)
                {
                    if (config.m_downloadProgressCallback != null)
                    {
                        StartCoroutine(TrackRequestProgress(config, request));
                    }
                    // Streamed clips are not cached in m_clips, so each later preload of the same
                    // path opens a new stream.
                    addClipToDict = false;

                    // For streamed clips, waiting for the full download is skipped. The sound is
                    // created once the request passes 10% progress and the clip reports Loaded;
                    // a failed download or clip ends the wait too.
                    // The predicate reads clip, which is assigned just below, before the wait
                    // begins.
                    Func<bool> pred = () =>
                    {
                        return (request.progress > 0.1f && clip.loadState == AudioDataLoadState.Loaded) || !string.IsNullOrEmpty(request.error) || clip.loadState == AudioDataLoadState.Failed;
                    };

                    if (config.m_pathToClip.ToLower().EndsWith(".wav"))
                    {
                        // WAV files are decoded as uncompressed and non-streaming; everything else
                        // is streamed and decoded as MPEG.
                        clip = request.GetAudioClip(false, false);
                    }
                    else
                    {
                        clip = request.GetAudioClip(false, true, AudioType.MPEG);
                    }

                    yield return new WaitUntil(pred);

                    if (string.IsNullOrEmpty(request.error))
                    {
                        if (clip.loadState == AudioDataLoadState.Failed)
                        {
                            Debug.LogError("Failed loading clip " + config.m_pathToClip);
                            clip = null;
                        }
                    }
                    else
                    {
                        Debug.LogError(request.error);
                        clip = null;
                    }
                }
                else
                {
                    // Non-streamed requests wait for the whole download before the clip is built.
                    yield return request;
                    if (string.IsNullOrEmpty(request.error))
                    {
                        if (config.m_pathToClip.ToLower().EndsWith(".wav"))
                        {
                            clip = request.GetAudioClip(false, false);
                        }
                        else
                        {
                            // Keeps the clip compressed in memory for non-WAV files.
                            clip = request.GetAudioClipCompressed(false);
                        }
                    }
                    else
                    {
                        Debug.LogError("Error loading sound from " + config.m_pathToClip);
                        clip = null;
                    }

                    // Only the non-streamed request is disposed here. A streamed request must stay
                    // alive while its clip plays.
                    request.Dispose();
                }
            }
            else
            {
                // Any path without a URL scheme is treated as a Resources path. Resources.Load
                // returns null when nothing is found.
                clip = Resources.Load<AudioClip>(config.m_pathToClip);
            }

            // Both "in flight" markers must be cleared before any early exit below. Otherwise
            // waiters on this path or id would block forever.
            m_clipsBeingDownloaded.Remove(clipKey);
            if (!string.IsNullOrEmpty(config.m_uniqueId))
            {
                m_soundsBeingDownloaded.Remove(config.m_uniqueId);
            }

            if (clip == null)
            {
                Debug.LogError("Could not load audio clip from: " + config.m_pathToClip);
                resultCallback?.Invoke(false, null);
                yield break;
            }

            if (string.IsNullOrEmpty(config.m_uniqueId))
            {
                // Callers that gave no id get a numeric string id here, after loading. The result
                // callback reports that generated id.
                CreateSoundName(config);
            }
            SetCustomeDebugLog(string.Format("Preload{0}", string.Empty));
            // Another coroutine may have registered this id while this one was waiting, so the
            // existing sound is reused.
            if (m_sounds.ContainsKey(config.m_uniqueId) == true)
            {
                SetCustomeDebugLog(string.Format("Preload {0}", "ContainsKey"));
                resultCallback?.Invoke(true, config.m_uniqueId);
            }
            else
            {
                SetCustomeDebugLog(string.Format("Preload {0}", "ContainsKey false"));
                config.m_clip = clip;
                // The clip is renamed to the sound id. A cached clip shared by several ids carries
                // only the last assigned name.
                config.m_clip.name = config.m_uniqueId;
                Sound2D newSound = Sound2D.Create(config);

                if (newSound == null)
                {
                    Debug.LogError("Error creating Sound2D.");
                    resultCallback?.Invoke(false, null);
                    yield break;
                }

                newSound.gameObject.transform.parent = gameObject.transform;

                SetCustomeDebugLog(string.Format("Preload {0}", "m_sounds.add"));
                m_sounds.Add(newSound.soundName, newSound);


                if (addClipToDict == true)
                {
                    // Only non-streamed, newly loaded clips are cached, keyed by the same path
                    // hash as clipKey.
                    m_clips.Add(config.m_pathToClip.GetHashCode(), config.m_clip);
                }

                if (!m_soundConfigs.ContainsKey(config.m_uniqueId))
                {
                    m_soundConfigs.Add(config.m_uniqueId, config);
                }

                resultCallback?.Invoke(true, config.m_uniqueId);
            }
        }

        /// <summary>
        /// Private method in charge of playing sounds in a playlist and assiging the needed callback to verify
        /// all the sounds have been played.
        /// </summary>
        private void PlaylistPlayer(List<SoundConfigParamObject> configs, Action<bool> finishedPlayingPlaylistCallback = null)
        {
            //Signals that the playlist has been emptied.
            if (configs.Count == 0)
            {
                finishedPlayingPlaylistCallback?.Invoke(true);
            }
            else
            {
                // Removing the head here means clonedConfigs, returned to the caller, shrinks as
                // the playlist advances.
                SoundConfigParamObject currentConfig = configs[0];

                configs.RemoveAt(0);

                //Starts playing the sound.
                this.PlaySound(currentConfig, null, (bool success, string uniqueId) =>
                {
                    if (!success)
                    {
                        Debug.LogError("Error when playing sound config " + currentConfig.m_pathToClip);
                        finishedPlayingPlaylistCallback?.Invoke(false);
                    }
                    return;
                });

                if (configs.Count > 0)
                {
                    SoundConfigParamObject nextConfig = configs[0];

                    // start preloading the next sound
                    PreloadSound(nextConfig, null, 0);
                }
            }
        }
        #endregion

        #region Release Methods
        /// <summary>
        /// Attempts to stop a download regardless of its current progress.
        /// </summary>
        private void StopDownload(string uniqueId)
        {
            for (int ii = 0; ii < m_activeCoroutines.Count; ++ii)
            {
                // Matches the first active request with this id only. A request whose config has a
                // null id would throw here.
                if (m_activeCoroutines[ii].m_config.m_uniqueId.Equals(uniqueId))
                {
                    StopCoroutine(m_activeCoroutines[ii].m_coroutine);
                    m_activeCoroutines.RemoveAt(ii);
                    break;
                }
            }
        }

        /// <summary>
        /// Stops all downloads regardless of their current progress. This method should only be used
        /// when changes in scene are about to happen.
        /// </summary>
        protected void StopDownloads()
        {
            // The old collections are swapped out before iterating, so the keep-alive downloads
            // can be re-registered into fresh ones. Every other coroutine is stopped.
            var tempDownloads = m_activeCoroutines;
            m_activeCoroutines = new List<DownloadRequest>();
            m_soundsBeingDownloaded = new Dictionary<string, SoundConfigParamObject>();
            m_clipsBeingDownloaded = new List<int>();
            m_downloadRequestsQueue = new List<DownloadRequest>();
            foreach (DownloadRequest req in tempDownloads)
            {
                if (req.m_config.m_isKeepAlive)
                {
                    m_activeCoroutines.Add(req);
                    if (!string.IsNullOrEmpty(req.m_config.m_uniqueId))
                    {
                        m_soundsBeingDownloaded[req.m_config.m_uniqueId] = req.m_config;
                    }
                    // Keep-alive requests keep their slot, so they still count against the
                    // concurrent download limit.
                    m_clipsBeingDownloaded.Add(req.m_config.m_pathToClip.GetHashCode());
                }
                else
                {
                    // A stopped coroutine never reaches its callback, so callers waiting on these
                    // requests are never notified. Queued, not-yet-started requests are discarded
                    // the same way.
                    StopCoroutine(req.m_coroutine);
                }
            }
        }



        /// <summary>
        /// Releases the memory of all sounds with the given tag.
        /// </summary>
        public void ReleaseByTag(string tag)
        {
            // Matches are collected first, because ReleaseSound removes entries from
            // m_soundConfigs, and a dictionary cannot be modified while it is being enumerated.
            var removeThisOnes = new List<SoundConfigParamObject>();
            foreach (var d in m_soundConfigs)
            {
                SoundConfigParamObject config = d.Value;
                if (config.m_tag == tag)
                {
                    removeThisOnes.Add(config);
                }
            }

            foreach (var config in removeThisOnes)
            {
                ReleaseSound(config);
            }
        }


        /// <summary>
        /// Releases the memory of all sounds that does not have the given tag.
        /// </summary>
        public void ReleaseExceptTag(string tag)
        {
            // Collected first for the same reason. Every config whose tag differs, including a
            // null tag, is released.
            var removeThisOnes = new List<SoundConfigParamObject>();
            foreach (var d in m_soundConfigs)
            {
                SoundConfigParamObject config = d.Value;
                if (config.m_tag != tag)
                {
                    removeThisOnes.Add(config);
                }
            }

            foreach (var config in removeThisOnes)
            {
                ReleaseSound(config);
            }
        }

        /// <summary>
        /// Releases the memory of the corresponding sound.
        /// </summary>
        public void ReleaseById(string id)
        {
            if (m_sounds.ContainsKey(id))
            {
                Sound2D sound = m_sounds[id];
                if (sound != null && this.ShouldReleaseSound(sound))
                {
                    Destroy(sound.gameObject);
                    m_sounds.Remove(id);

                    if (m_soundConfigs.ContainsKey(id))
                    {
                        // The cached clip is removed by path hash even if another kept sound still
                        // uses the same clip.
                        m_clips.Remove(m_soundConfigs[id].m_pathToClip.GetHashCode());
                    }
                    m_soundConfigs.Remove(id);
                }
            }
        }


        /// <summary>
        /// Releases the memory of the corresponding sound.
        /// </summary>
        private void ReleaseSound(SoundConfigParamObject config)
        {
            if (m_sounds.ContainsKey(config.m_uniqueId))
            {
                Sound2D sound = m_sounds[config.m_uniqueId];
                if (sound != null && this.ShouldReleaseSound(sound))
                {
                    Destroy(sound.gameObject);
                    m_sounds.Remove(config.m_uniqueId);
                    m_clips.Remove(config.m_pathToClip.GetHashCode());
                    m_soundConfigs.Remove(config.m_uniqueId);
                }
            }
        }

        /// <summary>
        /// Method to determine if a sound should be deleted or not.
        /// </summary>
        private bool ShouldReleaseSound(Sound2D sound2D)
        {
            // A sound is released only when it is neither playing nor kept alive.
            return !(sound2D.isPlaying || sound2D.isKeptAlive);
        }

        /// <summary>
        /// Releases memory of all sounds.
        /// </summary>
        protected void ReleaseAllMemory()
        {
            //Store current sounds in case any needs to be purged.
            Dictionary<string, Sound2D> tempSounds = m_sounds;
            Dictionary<int, AudioClip> tempClips = m_clips;
            Dictionary<string, SoundConfigParamObject> tempSoundConfigs = m_soundConfigs;

            //Reinitialize collections.
            m_sounds = new Dictionary<string, Sound2D>();
            m_clips = new Dictionary<int, AudioClip>();
            m_soundConfigs = new Dictionary<string, SoundConfigParamObject>();
            //For all sounds that should be purged destroy the gameObjects as well, make sure you don't free all memory from
            //keepAlive sounds that do not set this flag but should be flagged as keep alive.
            foreach (var pair in tempSounds)
            {
                AudioClip clip = null;
                Sound2D sound = pair.Value;

                //Sound was created without an audio clip, should never be here.
                if (tempClips.TryGetValue(sound.clipKey, out clip) == false && this.ShouldReleaseSound(sound) == true)
                {
                    Debug.LogWarning("Sound was created without an audio clip. This is inconsistent and should be fixed.");
                    continue;
                }


                if (sound != null && this.ShouldReleaseSound(sound) == true)
                {
                    Destroy(sound.gameObject);
                }
                else
                {
                    //Readd.
                    m_sounds.Add(pair.Key, pair.Value);

                    if (tempSoundConfigs.ContainsKey(pair.Key) == true)
                    {
                        m_soundConfigs.Add(pair.Key, tempSoundConfigs[pair.Key]);
                    }

                    // Several kept sounds can share one clip key, so the clip is added only once.
                    if (m_clips.ContainsKey(sound.clipKey) == false && clip != null)
                    {
                        m_clips.Add(sound.clipKey, clip);
                    }
                }
            }

            // Unloads assets that are no longer referenced, including clips from the destroyed
            // sounds.
            Resources.UnloadUnusedAssets();
        }
        #endregion

        #region Helpers
        /// <summary>
        /// Attempts to get a playlist download request given its unique identifier.
        /// </summary>
        private bool TryGetRequest(out DownloadRequest elem, string uniqueId)
        {
            bool res = false;
            elem = null;

            for (int ii = 0; ii < m_downloadRequestsQueue.Count; ++ii)
            {
                if (uniqueId.Equals(m_downloadRequestsQueue[ii].m_config.m_uniqueId))
                {
                    res = true;
                    elem = m_downloadRequestsQueue[ii];
                    break;
                }
            }

            return res;
        }

        /// <summary>
        /// Attempts to get configuration object of a being downloaded regardless of the state of the download.
        /// </summary>
        private SoundConfigParamObject GetDownloadingSoundConfig(string uniqueId)
        {
            SoundConfigParamObject result = null;

            if (m_soundsBeingDownloaded.TryGetValue(uniqueId, out result) == false)
            {
                //Attempt to get it from incomplete downloads.
                DownloadRequest elem;
                if (TryGetRequest(out elem, uniqueId) == true)
                {
                    result = elem.m_config;
                }
            }

            return result;
        }
        #endregion

        #region Audio_Rules
        /// callback for when a sound stops playing. 
        private void SoundNoLongerPlaying(string uniqueId)
        {
            Sound2D tempSound = null;
            if (m_sounds.TryGetValue(uniqueId, out tempSound))
            {
                tempSound.m_pausedPlayingCallback -= SoundNoLongerPlaying;
                tempSound.m_stoppedPlayingCallback -= SoundNoLongerPlaying;
                tempSound.m_finishedPlayingCallback -= SoundNoLongerPlaying;
                m_soundsCurrentlyPlaying.Remove(tempSound);
                // A sound stopped during its delay never starts, so it is no longer delayed either.
                m_soundsCurrentlyDelayed.Remove(tempSound);
            }
        }
        /// returns if a sound is currently playing so it shouldn't play again. used for both rules about mutual exclusion, and for duplicate background music tracks playing.
        private bool MayPlaySound(Sound2D sound)
        {
            // The MASTER switch blocks everything, before any group rule or user setting is
            // checked.
            if (!m_soundOn[AudioGroupType.MASTER])
            {
                return false;
            }
            // Background music is blocked when the current master user has turned it off. A null
            // sound is never playable.
            if (sound == null ||
                (sound.audioGroupType == AudioGroupType.BACKGROUND_AUDIO && UserDataManager.instance.CurrentMasterUserSettings != null && UserDataManager.instance.CurrentMasterUserSettings.audioNoBackgroundMusic))
            {
                return false;
            }

            try
            {
                bool res = true;
                List<AudioGroupType> preventedGroups = null;
                if (m_soundRules.GetPreventedBy(sound.audioGroupType, out preventedGroups))
                {
                    for (int ii = 0; ii < m_soundsCurrentlyPlaying.Count; ++ii)
                    {
                        // Blocks when any playing sound belongs to a preventing group, or has the
                        // same GameObject name. Sounds flagged ignoreDuplication are never blocked
                        // by this loop.
                        if (preventedGroups.Contains(m_soundsCurrentlyPlaying[ii].audioGroupType) || m_soundsCurrentlyPlaying[ii].name == sound.name)
                        {
                            if (sound.ignoreDuplication == false)
                            {
                                res = false;
                                break;
                            }
                        }
                    }
                }

                // Even when no rule blocks it, the sound's own group must be switched on.
                return res && m_soundOn[sound.audioGroupType];
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                string ex = string.Format("MayPlaySound has encountered an exception involving Sound {0}", sound.name);
                Crashlytics.Log(ex);
            }

            // Reached only after an exception, so any rule error means the sound does not play.
            return false;
        }
        /// <summary>
        /// some rules are executed right before sound plays
        /// particularly for muting BackgroundMusic because there's only one BGM, not multiple
        /// </summary>
        private void ApplyAudioRulesBeforePlay(Sound2D sound)
        {
            if (m_useAudioRules)
            {
                // Playing sounds in the groups this sound stops are stopped before it starts.
                List<AudioGroupType> stoppedGroups = m_soundRules.GetStoppedGroups(sound.audioGroupType);
                List<AudioGroupType> alreadyPlayingGroups = new List<AudioGroupType>();
                for (int ii = 0; ii < m_soundsCurrentlyPlaying.Count; ++ii)
                {
                    var elem = m_soundsCurrentlyPlaying[ii];
                    alreadyPlayingGroups.Add(elem.audioGroupType);
                    if (stoppedGroups != null)
                    {
                        for (int j = 0; j < stoppedGroups.Count; j++)
                        {
                            if (elem.audioGroupType == stoppedGroups[j])
                            {
                                elem.Stop();
                            }
                        }
                    }
                }

                // Volume is set fresh from the groups already playing rather than scaled, so
                // earlier volume changes are overwritten. Looping comes from the group rule.
                sound.volume = this.m_soundRules.GetVolumeReduction(alreadyPlayingGroups, sound.audioGroupType);
                sound.isLooped = this.m_soundRules.GetIsLooped(sound.audioGroupType);
                // Pitch is the sound's configured pitch scaled by the current time scale, set fresh
                // on every call so replays do not compound it.
                sound.pitch = sound.configuredPitch * Time.timeScale;
            }
        }
        #endregion

        #region High level methods for clients
        /// <summary>
        /// Preloads given sound.
        /// </summary>
        public void PreloadSound(SoundConfigParamObject config, Action<bool, string> wasItLoadedCallback = null, int priority = 0)
        {
            if (config == null || string.IsNullOrEmpty(config.m_pathToClip))
            {
                Debug.LogError("Cannot preload a sound with an empty path.");
                wasItLoadedCallback?.Invoke(false, null);
                return;
            }

            // A request is queued even if the same id is already queued or downloading. Preload
            // then makes the duplicate wait and reuse the result.
            if (config.m_uniqueId == null || !m_sounds.ContainsKey(config.m_uniqueId))
            {
                //Create Download Request.
                DownloadRequest request = new DownloadRequest();
                request.m_config = config;
                request.m_priority = priority;

                //Declare what the behavior of the result callback will be.
                Action<bool, string> resultCallback = (bool success, string uniqueId) =>
                {
                    if (success == true)
                    {
                        Sound2D soundRef;
                        if (m_sounds.TryGetValue(uniqueId, out soundRef))
                        {
                            // Sounds flagged to play on awake or on load start as soon as their
                            // download finishes.
                            if (soundRef.isPlayedOnAwake || soundRef.isPlayedOnLoad)
                            {
                                PlaySoundById(uniqueId, null, null);
                            }
                        }
                        else
                        {
                            Debug.LogError("Sound was loaded but could not be found in sound map.");
                        }
                    }

                    if (m_activeCoroutines.Contains(request))
                    {
                        m_activeCoroutines.Remove(request);
                    }

                    wasItLoadedCallback?.Invoke(success, uniqueId);
                };
                request.m_resultCallback = resultCallback;

                //Add request to download queue.
                m_downloadRequestsQueue.Add(request);
            }
            else //Sound already loaded, simply invoke if available.
            {
                wasItLoadedCallback?.Invoke(true, config.m_uniqueId);
            }
        }

        /// <summary>
        /// Preloads given sound.
        /// </summary>
        public void PreloadSound(string clipPath, string uniqueId = null, Action<bool, string> wasItLoadedCallback = null)
        {
            if (string.IsNullOrEmpty(clipPath))
            {
                Debug.LogError("Clip path must not be emtpy");
                return;
            }
            SoundConfigParamObject config = new SoundConfigParamObject()
            {
                m_pathToClip = clipPath,
                m_uniqueId = uniqueId
            };
            PreloadSound(config, wasItLoadedCallback);
        }

        /// <summary>
        /// Plays a sound passed through a configuration object.
        /// </summary>
        public void PlaySound(SoundConfigParamObject config, Sound2D.SoundStartedPlaying startedPlayingCallback = null, Action<bool, string> requestCallback = null)
        {
            if (config == null)
            {
                Debug.LogError("Cannot play sound with an empty config object.");
                return;
            }

            bool played = false;

            if (!string.IsNullOrEmpty(config.m_uniqueId))
            {
                //Attempt to play sound by identfier.
                if (m_sounds.ContainsKey(config.m_uniqueId))
                {
                    Sound2D sound = m_sounds[config.m_uniqueId];
                    if (MayPlaySound(sound))
                    {
                        if (config.m_playOneShot)
                        {
                            sound.PlayOneShot();
                        }
                        else
                        {
                            ApplyAudioRulesBeforePlay(sound);
                            // These handlers are added on every play but removed only by
                            // SoundNoLongerPlaying. Repeated plays without a stop stack duplicate
                            // subscriptions.
                            sound.m_stoppedPlayingCallback += SoundNoLongerPlaying;
                            sound.m_pausedPlayingCallback += SoundNoLongerPlaying;
                            sound.m_finishedPlayingCallback += SoundNoLongerPlaying;
                            // The sound joins the playing list only when playback actually starts.
                            // While its start is delayed it sits in m_soundsCurrentlyDelayed.
                            sound.Play(delegate (string soundUniqueID)
                            {
                                m_soundsCurrentlyPlaying.Add(sound);
                                if (m_soundsCurrentlyDelayed.Contains(sound))
                                {
                                    m_soundsCurrentlyDelayed.Remove(sound);
                                }

                                if (startedPlayingCallback != null)
                                {
                                    startedPlayingCallback(soundUniqueID);
                                }
                            },
                            delegate (string soundUniqueID)
                            {
                                m_soundsCurrentlyDelayed.Add(sound);
                            });
                        }
                    }
                    else
                    {
                        // A sound the rules block is stopped, and the call still counts as
                        // handled, so no reload is attempted.
                        sound.Stop();
                    }

                    played = true;
                }

                else
                {


                    // An unloaded id is swapped for the config of its in-progress download or
                    // stored config. That keeps flags such as m_stoppedDuringDownload visible to
                    // the callback below.
                    SoundConfigParamObject altConfig = GetDownloadingSoundConfig(config.m_uniqueId);
                    if (altConfig != null)
                    {
                        config = altConfig;
                    }
                    else if (m_soundConfigs.TryGetValue(config.m_uniqueId, out altConfig))
                    {
                        config = altConfig;
                    }
                }
            }

            if (played == false)
            {
                //Attempt to load sound not found in internal map.
                PreloadSound(config, (bool success, string uniqueId) =>
                {
                    if (success == true)
                    {
                        config.m_uniqueId = uniqueId;
                        // A stop or pause during download cancels the deferred play. The flag is
                        // then reset so later plays work normally.
                        if (config.m_stoppedDuringDownload == false)
                        {
                            // This recursive call finds the sound loaded, so it plays without
                            // queuing again.
                            PlaySound(config, startedPlayingCallback);
                        }
                        config.m_stoppedDuringDownload = false;

                        requestCallback?.Invoke(true, config.m_uniqueId);
                    }
                    else
                    {
                        requestCallback?.Invoke(false, null);
                    }
                }, priority: 1);
            }
        }

        /// <summary>
        /// Helper method, converts path to config and calls main call method.
        /// </summary>
        public void PlaySound(string pathToClip, string uniqueId = null, Sound2D.SoundStartedPlaying startedPlayingCallback = null, Action<bool, string> requestCallback = null)
        {
            if (string.IsNullOrEmpty(pathToClip))
            {
                Debug.LogError("Cannot play sound with an empty path to clip.");
                return;
            }

            SoundConfigParamObject config = null;

            if (!string.IsNullOrEmpty(uniqueId) && m_soundConfigs.ContainsKey(uniqueId))
            {
                config = m_soundConfigs[uniqueId];
            }
            else
            {
                config = new SoundConfigParamObject();
                config.m_uniqueId = uniqueId;
                config.m_pathToClip = pathToClip;
            }

            PlaySound(config, startedPlayingCallback, requestCallback);
        }

        /// <summary>
        /// Plays sound already loaded by its unique identifier.
        /// </summary>
        public void PlaySoundById(string uniqueId, Sound2D.SoundStartedPlaying startedPlayingCallback = null, Action<bool, string> requestCallback = null, bool playOneShot = false)
        {
            if (string.IsNullOrEmpty(uniqueId))
            {
                Debug.LogError("Cannot play sound with an empty unique id.");
                return;
            }

            var config = new SoundConfigParamObject() { m_playOneShot = playOneShot, m_uniqueId = uniqueId };
            PlaySound(config, startedPlayingCallback, requestCallback);
        }

        /// <summary>
        /// Plays all sounds in the defined playlist.
        /// </summary>
        /// <param name="configs">List of sounds to be played.</param>
        /// <param name="finishedPlayingPlaylistCallback">Callback to be executed once all sounds have been played.</param>
        /// <param name="forcePreloadAll">Flag indicating whether to try load all sounds before playing any.</param>
        public List<SoundConfigParamObject> PlayPlaylist(List<SoundConfigParamObject> configs, Action<bool> finishedPlayingPlaylistCallback = null, bool forcePreloadAll = true)
        {
            if (configs == null)
            {
                Debug.LogError("Playlist is a valid list of configurations.");
                return null;
            }

            // The list is copied, but the config objects are shared, so the caller's configs get
            // their id, callback and destroy flag overwritten below.
            List<SoundConfigParamObject> clonedConfigs = new List<SoundConfigParamObject>(configs);

            Sound2D.SoundFinishedPlaying finishedCallback = null;
            finishedCallback = delegate (string soundUniqueID)
            {
                Sound2D sound = null;
                // Each finished sound advances the playlist by popping the next config. A sound no
                // longer in m_sounds stops the chain.
                if (m_sounds.TryGetValue(soundUniqueID, out sound))
                {
                    PlaylistPlayer(clonedConfigs, finishedPlayingPlaylistCallback);
                }
            };

            for (int ii = 0; ii < clonedConfigs.Count; ++ii)
            {
                if (clonedConfigs[ii] == null)
                {
                    Debug.LogError("Invalid sound config in playlist");
                    return null;
                }

                clonedConfigs[ii].m_destroyAfterPlaying = true;
                // Ids are unique per playlist call, e.g. the second sound of the fourth playlist
                // is "UAPC-Playlist3Sound1".
                clonedConfigs[ii].m_uniqueId = "UAPC-Playlist" + m_currentPlaylistNameId + "Sound" + ii;
                clonedConfigs[ii].m_finishedPlayingCallback = finishedCallback;
            }
            ++m_currentPlaylistNameId;

            if (forcePreloadAll && clonedConfigs.Count > 0)
            {
                int currentPreload = 0;
                int currentPreloadSuccess = 0;
                //Try to preload all sounds.
                //Preloading sound already preloaded should have no effect in the complexity of operation
                //since they are flagged as already preloaded in the PreloadSound.
                Action<bool, string> wasItLoadedCallback = (bool success, string uniqueId) =>
                {
                    ++currentPreload;

                    if (success)
                        ++currentPreloadSuccess;

                    // Playback starts only after every preload has reported. An empty playlist
                    // preloads nothing and goes straight to the player, which reports it finished.
                    if (currentPreload == clonedConfigs.Count)
                    {
                        if (currentPreloadSuccess == currentPreload)
                        {
                            PlaylistPlayer(clonedConfigs, finishedPlayingPlaylistCallback);
                        }
                        else
                        {
                            Debug.LogError("Could not load all sounds, check paths on the playlist.");
                            finishedPlayingPlaylistCallback?.Invoke(false);
                        }
                    }
                };

                for (int ii = 0; ii < clonedConfigs.Count; ++ii)
                {
                    PreloadSound(clonedConfigs[ii], wasItLoadedCallback);
                }
            }
            else
            {
                PlaylistPlayer(clonedConfigs, finishedPlayingPlaylistCallback);
            }

            return clonedConfigs;
        }

        /// <summary>
        /// Checks whether a sound is currenlty playing, delaying to play or downloading
        /// </summary>
        public bool IsSoundPlayingDownloadingOrDelaying(string uniqueid)
        {
            bool ret = false;
            if (m_sounds.ContainsKey(uniqueid) == true)
            {
                Sound2D sound = m_sounds[uniqueid];
                if (sound != null)
                {
                    ret = sound.isPlaying;

                    // A delayed sound counts as playing even though isPlaying is still false.
                    if (m_soundsCurrentlyDelayed.Contains(sound))
                    {
                        ret = true;
                    }
                }
            }

            // An id that is only queued and not yet started is not in m_soundsBeingDownloaded, so
            // it reports false.
            if (!ret && m_soundsBeingDownloaded.ContainsKey(uniqueid) == true)
            {
                ret = true;
            }

            return ret;
        }

        /// <summary>
        /// Check whether the sound types are playing, preparing to play or downloading to be played.
        /// Useful when the sounds are playing via playlist and specific rule needs to be applied
        /// </summary>
        public bool IsSoundTypePlayingOrDownloading(AudioGroupType[] soundTypes)
        {

            if (soundTypes.Length > 0)
            {
                //In case the sound is in the middle of being played at a delayed state
                for (int i = 0; i < m_soundsCurrentlyDelayed.Count; i++)
                {
                    if (soundTypes.Contains(m_soundsCurrentlyDelayed[i].audioGroupType))
                    {
                        return true;
                    }
                }

                //Check the sounds that are already playing
                for (int i = 0; i < m_soundsCurrentlyPlaying.Count; i++)
                {
                    if (soundTypes.Contains(m_soundsCurrentlyPlaying[i].audioGroupType))
                    {
                        return true;
                    }
                }

                //Check the sounds that still need to be downloaded
                if (m_soundsBeingDownloaded.Count > 0)
                {
                    foreach (var sound in m_soundsBeingDownloaded)
                    {
                        if (soundTypes.Contains(sound.Value.m_groupType))
                        {
                            return true;
                        }
                    }
                }
            }


            return false;
        }



        /// <summary>
        /// Stops a sound. The sound is stopped regardless of the current progress, if it is playing or not and even if its download is in progress.
        /// </summary>
        public void StopSound(SoundConfigParamObject config, bool isFromSceneLoad = false)
        {
            if (config == null)
            {
                Debug.LogError("Cannot stop sound with an empty config object.");
                return;
            }

            // A loaded sound is stopped directly. Otherwise, outside scene loads, the pending
            // download is flagged so it does not play when it finishes.
            if ((string.IsNullOrEmpty(config.m_uniqueId) == false) && (m_sounds.ContainsKey(config.m_uniqueId) == true))
            {
                m_sounds[config.m_uniqueId].Stop();
            }
            else if (isFromSceneLoad == false)
            {
                SoundConfigParamObject altConfig = GetDownloadingSoundConfig(config.m_uniqueId);
                if (altConfig != null)
                {
                    altConfig.m_isPlayOnAwake = altConfig.m_isPlayOnLoad = false;
                    altConfig.m_stoppedDuringDownload = true;
                }
            }
        }

        /// <summary>
        /// Helper method that stops a sound given its unique identifier. Result is the same as if StopSound(configParam) where configParam has unique identifier uniqueId.
        /// </summary>
        public void StopSound(string uniqueId)
        {
            if (string.IsNullOrEmpty(uniqueId))
            {
                Debug.LogError("Cannot stop a sound with an empty unique id.");
                return;
            }

            var config = new SoundConfigParamObject() { m_uniqueId = uniqueId };
            StopSound(config);
        }


        /// <summary>
        /// Stops all sounds stored in the library.
        /// </summary>
        public void StopAllSounds(bool isFromSceneLoad = false)
        {
            foreach (var s in m_soundConfigs)
            {
                // During a scene load, sounds marked as played through the scene load keep
                // playing.
                if (isFromSceneLoad == true && s.Value.m_isPlayedThroughSceneLoad == true)
                {
                    continue;
                }

                StopSound(s.Value, isFromSceneLoad);
            }
        }

        /// <summary>
        /// Stop all sounds of specific AudioGroup
        /// </summary>
        /// <param name="audioGroup">AudioGroup of the sounds to stop.</param>
        public void StopAllSounds(AudioGroupType audioGroup)
        {
            foreach (var s in m_soundConfigs)
            {
                if (audioGroup == s.Value.m_groupType)
                    StopSound(s.Value);
            }
        }

        /// <summary>
        /// Pause all sounds stored in the library.
        /// </summary>
        public void PauseAllSounds(bool isScenePause = false)
        {
            SetCustomeDebugLog(string.Format("PlayAllSound count = {0}", m_sounds.Count));
            foreach (var s in m_sounds)
            {
                SetCustomeDebugLog(string.Format("PlayAllSound pair = {0}", s.Key));
                s.Value.Pause(isScenePause);
            }
        }

        /// <summary>
        /// Resume all suspended sounds stored in the library.
        /// </summary>
        public void ResumeAllSounds()
        {
            SetCustomeDebugLog(string.Format("ResumeAllSounds count = {0}", m_sounds.Count));
            foreach (var s in m_sounds)
            {
                SetCustomeDebugLog(string.Format("ResumeAllSounds pair = {0}", s.Key));
                s.Value.ResumeAfterScenePause();
            }
        }


        /// <summary>
        /// Pauses a sound.
        /// </summary>
        public void PauseSound(SoundConfigParamObject config)
        {
            if (config == null)
            {
                Debug.LogError("Cannot pause a sound with an empty config object.");
                return;
            }

            if (!string.IsNullOrEmpty(config.m_uniqueId))
            {
                Sound2D soundRef;
                if (m_sounds.TryGetValue(config.m_uniqueId, out soundRef))
                {
                    m_sounds[config.m_uniqueId].Pause(false);
                    // A paused sound leaves the playing list, so it no longer blocks other sounds
                    // under the group rules.
                    m_soundsCurrentlyPlaying.Remove(m_sounds[config.m_uniqueId]);
                }
                else
                {
                    SoundConfigParamObject altConfig = GetDownloadingSoundConfig(config.m_uniqueId);
                    if (altConfig != null)
                    {
                        altConfig.m_isPlayOnAwake = altConfig.m_isPlayOnLoad = false;
                        altConfig.m_stoppedDuringDownload = true;
                    }
                }
            }
        }

        /// <summary>
        /// Helper method that pauses a sound given its unique identifier. Result is the same as if PauseSound(configParam) where configParam has unique identifier uniqueId.
        /// </summary>
        public void PauseSound(string uniqueId)
        {
            if (string.IsNullOrEmpty(uniqueId))
            {
                Debug.LogError("Cannot pause a sound with an empty unique id.");
                return;
            }

            var config = new SoundConfigParamObject() { m_uniqueId = uniqueId };
            PauseSound(config);
        }

        /// <summary>
        /// Mutes/unmutes all sounds of a given group.
        /// </summary>
        public void ToggleChannelAudio(AudioGroupType audioGroup)
        {
            m_soundOn[audioGroup] = !m_soundOn[audioGroup];

            if (!m_soundOn[audioGroup])
            {
                if (audioGroup == AudioGroupType.MASTER)
                {
                    StopAllSounds();
                }
                else
                {
                    // StopSound can raise the stopped callback, which removes the sound from
                    // m_soundsCurrentlyPlaying while this loop is still enumerating it.
                    foreach (var musicTrack in m_soundsCurrentlyPlaying)
                    {
                        if (musicTrack.audioGroupType == audioGroup)
                        {
                            StopSound(musicTrack.soundName);
                        }
                    }
                }
            }
        }
        #endregion

        #region Webview
        /// <summary>
        /// Called by webview when a webview object needs a unity5 music player, to use less memory while its running.
        /// </summary>
        public void WebviewReleaseAudioMemory()
        {
            StopDownloads();
            StopAllSounds();
            ReleaseAllMemory();
        }
        #endregion

        #region Event Handlers

        /// <summary>
        /// Handles SceneChanged commands.
        /// </summary>
        public virtual void HandleSC(NavigationEventRequestedSC parameters)
        {
            // A scene change resets to the default rules. Downloads are stopped before sounds, and
            // sounds before memory is released, because only stopped sounds can be released.
            m_soundRules = new CYDAVIK.UnityAudio.V1.DefaultAudioRules();
            StopDownloads();
            StopAllSounds(true);
            // Sounds tagged with the target scene name are kept. All others are released, and then
            // the remaining unused memory is freed.
            ReleaseExceptTag(parameters.m_scene);
            ReleaseAllMemory();
        }

        /// <summary>
        /// Handles ChangeAudioRules commands.
        /// </summary>
        public void HandleSC(CYDAVIK.Core.Synapse.V1.ChangeAudioRulesSC command)
        {
            if (command.m_rules != null &&
                !this.m_soundRules.RulesNames.Equals(command.m_rules.RulesNames))
            {
                this.m_soundRules = command.m_rules;

                // New rules are applied to sounds already playing. Each sound is re-checked, then
                // either re-ruled or stopped, and stopping it can modify this list during
                // enumeration.
                foreach (var s in this.m_soundsCurrentlyPlaying)
                {
                    if (this.MayPlaySound(s))
                    {
                        ApplyAudioRulesBeforePlay(s);
                    }
                    else
                    {
                        this.StopSound(s.soundName);
                    }
                }
            }
        }

        /// <summary>
        /// Handles ReleaseMemory commands.
        /// </summary>
        public void HandleSC(ReleaseMemorySC command)
        {
            ReleaseAllMemory();
        }

        #endregion This Handlers
        private void SetCustomeDebugLog(string inDebugLog)
        {
        }

        #region DownloadRequest
        /// <summary>
        /// Used to track download requests.
        /// </summary>
        private class DownloadRequest : IComparable<DownloadRequest>
        {
            public int m_priority;
            public Coroutine m_coroutine;
            public SoundConfigParamObject m_config;
            public Action<bool, string> m_resultCallback;

            public int CompareTo(DownloadRequest other)
            {
                // Reversed comparison sorts higher priority first: with priorities 0 and 1,
                // List.Sort puts the priority-1 request at index 0, so it is dequeued first. Equal
                // priorities keep no guaranteed order, because List.Sort is not stable.
                return other.m_priority.CompareTo(m_priority);
            }
        }
        #endregion
    }
}
