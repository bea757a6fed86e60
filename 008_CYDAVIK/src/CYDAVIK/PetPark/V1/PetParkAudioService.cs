/*
 * Builds sound configurations and plays, stops and releases clips through the shared
 * UnityAudioPlayerController, with the injected constants turning caller ids into audio ids.
 * Relative paths are joined to the CDN content root, and the Play...ByPath methods differ only in
 * the audio group they choose. Paths for common sounds come from the model's
 * InteractionInfo.CommonAudio table. A registry of per-id actions lets callers react when a sound
 * built by ConstructSoundConfig finishes, because that config routes its finished callback to
 * PreloadedAudioCallback. CleanUp asks the controller to release sounds tagged with the audio
 * prefix.
 */
using System;
using System.Collections.Generic;

using CYDAVIK;
using CYDAVIK.Core.V1.AppData;
using CYDAVIK.KrakenIoc.Core.V1;
using CYDAVIK.PetPark.V1.Interfaces;
using CYDAVIK.UnityAudio.V1;
using CYDAVIK.WebServices.V1;

namespace CYDAVIK.PetPark.V1
{
    public class PetParkAudioService : IPetParkAudioService
    {
        /// <summary>
        /// These are set by injection, not by the empty constructor, so none of them can be used
        /// from the constructor.
        /// </summary>
        [Inject] private IWebServicesProviderWithCancel _webServiceProvider;
        [Inject] private IPetParkModel _model;
        [Inject] private IPetParkConstants _constants;

        public PetParkAudioService(){}

        #region Public API

        /// <summary>
        /// Looks the key up in the model's CommonAudio table. A missing key logs an error and
        /// yields an empty string, which callers then use as the relative path.
        /// </summary>
        public string AnimationInfoAudioPath(string key)
        {
            if (_model.InteractionInfo.CommonAudio.ContainsKey(key))
            {
                return _model.InteractionInfo.CommonAudio[key];
            }

            UnityEngine.Debug.LogErrorFormat("Could not find key {0} in CommonAudio.", key);
            return string.Empty;
        }

        /// <summary>
        /// useAudioPrefix only decides whether audioId is passed through AudioId; the tag is
        /// AUDIO_PREFIX either way, and that is the tag CleanUp releases by. A pitch of 0 leaves
        /// the config's pitch unchanged, so 0 itself can't be requested. The clip path is the CDN
        /// root plus relativePath with no separator added, so relativePath must carry its own
        /// leading slash if one is needed.
        /// </summary>
        public SoundConfigParamObject ConstructSoundConfig(string audioId, AudioGroupType groupType, string relativePath, bool useAudioPrefix = true, bool isLooping = false, float setPitch = 0)
        {
            SoundConfigParamObject soundConfig = new SoundConfigParamObject();
            

            if(useAudioPrefix)
            {
                soundConfig.m_uniqueId = _constants.AudioId(audioId);
                soundConfig.m_tag = _constants.AUDIO_PREFIX;
            }
            else
            {
                soundConfig.m_uniqueId = audioId;
                soundConfig.m_tag = _constants.AUDIO_PREFIX;
            }

            if(setPitch != 0)
            {
                soundConfig.m_pitch = setPitch;
            }
            
            soundConfig.m_isLooped = isLooping;
            soundConfig.m_groupType = groupType;

            soundConfig.m_pathToClip = WebServicesWrapper.instance.GetDomainWithKey(WebServicesWrapper.DomainKey.CdnContentRootUrl) + relativePath;
            // Routes the finished-playing notice to the registry below, so an action registered
            // under the id the controller reports runs when the sound ends.
            soundConfig.m_finishedPlayingCallback = PreloadedAudioCallback;

            return soundConfig;
        }

        public void PlaySoundById(string uniqueId, Sound2D.SoundStartedPlaying startedPlayingCallback = null, Action<bool, string> requestCallback = null, bool playOneShot = false)
        {
            // The id is converted through AudioId here, matching how ConstructSoundConfig and the
            // relative-path overload build ids, so callers pass the unconverted id.
            uniqueId = _constants.AudioId(uniqueId);
            UnityAudioPlayerController.instance.PlaySoundById(uniqueId, //unique id of the object to play
                startedPlayingCallback, //callback for sound object when the Play command is executed (not when audio actually plays)
                requestCallback, playOneShot);
        }

        public void PlayCommonNonPreloadedSoundById(string uniqueId, string audioTag = null)
        {
            // A null or empty tag falls back to the pet prefix. The id looked up in CommonAudio is
            // the raw one; the overload converts it through AudioId before playing.
            string _audioTag = string.IsNullOrEmpty(audioTag) ? _constants.AUDIO_PET_PREFIX : audioTag;
            ConstructAndPlaySound(AudioGroupType.CONTENT_AUDIO, AnimationInfoAudioPath(uniqueId), uniqueId, _audioTag, false);
        }

        /// <summary>
        /// Takes a complete URL and skips the CDN join; unlike the relative-path methods, this one
        /// uses uniqueId as given, without AudioId.
        /// </summary>
        public void PlaySoundByPath(string fullPath, string uniqueId = null, string audioTag = null)
        {
            ConstructAndPlaySound(fullPath, AudioGroupType.CONTENT_AUDIO, uniqueId, audioTag, false);
        }

        public void PlayBackgroundSoundByPath(string relativePath, string uniqueId = null, string audioTag = null)
        {
            ConstructAndPlaySound(AudioGroupType.BACKGROUND_AUDIO, relativePath, uniqueId, audioTag, false);
        }

        public void PlayContentSoundByPath(string relativePath, string uniqueId = null, string audioTag = null)
        {
            ConstructAndPlaySound(AudioGroupType.CONTENT_AUDIO, relativePath, uniqueId, audioTag, false);
        }

        public void PlayEffectSoundByPath(string relativePath, string uniqueId = null, string audioTag = null)
        {
            ConstructAndPlaySound(AudioGroupType.EFFECT_AUDIO, relativePath, uniqueId, audioTag, false);
        }

        public void PlayMasterSoundByPath(string relativePath, string uniqueId = null, string audioTag = null)
        {
            ConstructAndPlaySound(AudioGroupType.MASTER, relativePath, uniqueId, audioTag, false);
        }

        public void PlayRolloverSoundByPath(string relativePath, string uniqueId = null, string audioTag = null)
        {
            ConstructAndPlaySound(AudioGroupType.ROLLOVER_AUDIO, relativePath, uniqueId, audioTag, false);
        }

        public void PlayVideoSoundByPath(string relativePath, string uniqueId = null, string audioTag = null)
        {
            ConstructAndPlaySound(AudioGroupType.VIDEO_AUDIO, relativePath, uniqueId, audioTag, false);
        }

        public void StopSoundById(string uniqueId)
        {
            uniqueId = _constants.AudioId(uniqueId);
            UnityAudioPlayerController.instance.StopSound(uniqueId);
        }

        public void ReleaseSoundByTag(string audioTag)
        {
            UnityAudioPlayerController.instance.ReleaseByTag(audioTag);
        }

        public void ReleaseSoundById(string uniqueId)
        {
            uniqueId = _constants.AudioId(uniqueId);
            UnityAudioPlayerController.instance.ReleaseById(uniqueId);
        }
        #endregion
        #region private methods, more complicated
        /// <summary>
        /// Joins the CDN root, a slash and the relative path: root R and "a/b.mp3" give
        /// "R/a/b.mp3". A null uniqueId stays null, so the sound gets no id.
        /// </summary>
        void ConstructAndPlaySound(AudioGroupType audioGroup, string relativeContentPath, string uniqueId = null, string audioTag = null, bool forceDestroyAfterPlay = false)
        {
            string url = _webServiceProvider.GetCdnContentRootUrl;
            string fullpath = url + "/" + relativeContentPath;

            if(uniqueId != null)
            {
                uniqueId = _constants.AudioId(uniqueId);
            }

            ConstructAndPlaySound(fullpath, audioGroup, uniqueId, audioTag, forceDestroyAfterPlay);
        }

        private void ConstructAndPlaySound(string fullPath, AudioGroupType audioGroup, string uniqueId = null, string audioTag = null, bool forceDestroyAfterPlay = false)
        {
            // Clips are destroyed after playing by default so they return to the pool. Supplying
            // an id or a tag keeps them, and forceDestroyAfterPlay overrides both. For example, id
            // "bark" with no tag and no force leaves destroy false; every caller in this class
            // passes false for force.
            SoundConfigParamObject paramObj = new SoundConfigParamObject();
            paramObj.m_isPlayOnLoad = false;
            paramObj.m_isPlayOnAwake = false;
            paramObj.m_destroyAfterPlaying = true; //True In Order To Enable Return To Pool
            paramObj.m_groupType = audioGroup;

            if (!String.IsNullOrEmpty(uniqueId))
            {
                paramObj.m_uniqueId = uniqueId;
                paramObj.m_destroyAfterPlaying = false; //false in order to stop from destroying this audioClip, and having to request more.
            }

            if (!String.IsNullOrEmpty(audioTag))
            {
                paramObj.m_tag = audioTag;
                paramObj.m_destroyAfterPlaying = false; //false in order to stop from destroying this audioClip, and having to request more.
            }

            if (forceDestroyAfterPlay)
            {
                paramObj.m_destroyAfterPlaying = true;
            }

            paramObj.m_pathToClip = fullPath;

            UnityAudioPlayerController.instance.PlaySound(paramObj,//Sound Config Object
                null, //started playing callback 
                null //Optional. Callback for if the sound is not already cached, and the request was complete.
                );
        }
        #endregion
        #region Callback
        /// <summary>
        /// Creates the registry lazily, so a finish notice that arrives before any registration is
        /// ignored instead of failing; ids with no entry are ignored too.
        /// </summary>
        public void PreloadedAudioCallback(string audioId)
        {
            if(callbackRegistry == null)
            {
                callbackRegistry = new Dictionary<string, Action>();
            }

            if(callbackRegistry.ContainsKey(audioId))
            {
                callbackRegistry[audioId].Invoke();
            }
        }

        /// <summary>
        /// Registering an id again replaces the earlier action instead of adding to it.
        /// </summary>
        public void RegisterPreloadedAudioCallback(string audioID, Action action)
        {
            if(callbackRegistry == null)
            {
                callbackRegistry = new Dictionary<string, Action>();
            }

            if(callbackRegistry.ContainsKey(audioID))
            {
                callbackRegistry[audioID] = action;
            }
            else
            {
                callbackRegistry.Add(audioID, action);
            }
        }

        /// <summary>
        /// Does nothing when the registry was never created or the id is absent.
        /// </summary>
        public void DeregisterPreloadedAudioCallback(string audioID)
        {
            if(callbackRegistry != null && callbackRegistry.ContainsKey(audioID))
            {
                callbackRegistry.Remove(audioID);
            }
        }

        private Dictionary<string, Action> callbackRegistry;

        #endregion
        #region cleanup

        public void CleanUp()
        {
            // The controller is checked first because cleanup may run after it is gone; the
            // provider is cleared either way.
            if(UnityAudioPlayerController.instance)
            {
                UnityAudioPlayerController.instance.ReleaseByTag(_constants.AUDIO_PREFIX);
            }
            _webServiceProvider = null;
        }
        #endregion
    }
}
