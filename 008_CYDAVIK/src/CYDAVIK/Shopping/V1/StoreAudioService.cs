/*
 * Plays store sounds through the shared UnityAudioPlayerController instance and keeps per-id
 * callbacks for preloaded audio. Each Play...ByPath method builds a SoundConfigParamObject that
 * plays neither on load nor on awake and assigns one audio group. It then resolves relativePath
 * against the CDN content root from the injected provider and hands the result to PlaySound. Stop
 * and release calls go straight to the controller by id or tag. callbackRegistry maps an audio id
 * to one action and is created on first use by either the register or the invoke method.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using CYDAVIK.Shopping.V1.Interface;
using CYDAVIK.UnityAudio.V1;
using CYDAVIK.KrakenIoc.Core.V1;

namespace CYDAVIK.Shopping.V1
{
    public class StoreAudioService : IStoreAudioService
    {
        /// <summary>
        /// Assigned nowhere in this class except CleanUp, which nulls it; every Play...ByPath call
        /// reads it, so it must be filled through this injection first.
        /// </summary>
        [Inject]
        private IStoreWebServicesProvider _webServiceProvider;

        /// <summary>
        /// One action per audio id; registering an id again replaces its action rather than adding
        /// to it.
        /// </summary>
        private Dictionary<string, Action> callbackRegistry;

        public StoreAudioService()
        {
        }

        /// <summary>
        /// Passes every argument through unchanged; this class adds nothing on the id path.
        /// </summary>
        public void PlaySoundById(string uniqueId, Sound2D.SoundStartedPlaying startedPlayingCallback = null, Action<bool, string> requestCallback = null, bool playOneShot = false)
        {
            UnityAudioPlayerController.instance.PlaySoundById(uniqueId, startedPlayingCallback, requestCallback, playOneShot);
        }

        /// <summary>
        /// Plays in the EFFECT_AUDIO group; PlayEffectSoundByPath builds exactly the same
        /// parameters.
        /// </summary>
        public void PlaySoundByPath(string relativePath, string uniqueId = null, string audioTag = null)
        {
            // A fresh parameter object per call, so settings never carry over from one sound to
            // the next.
            SoundConfigParamObject soundParam = new SoundConfigParamObject();
            soundParam.m_isPlayOnLoad = false;
            soundParam.m_isPlayOnAwake = false;
            soundParam.m_destroyAfterPlaying = true;
            soundParam.m_groupType = AudioGroupType.EFFECT_AUDIO;

            // A sound given an id or tag is not marked for destruction after playing; the id and
            // tag are what StopSoundById and ReleaseSoundByTag take. With neither, the sound is
            // destroyed once played.
            if (!string.IsNullOrEmpty(uniqueId))
            {
                soundParam.m_uniqueId = uniqueId;
                soundParam.m_destroyAfterPlaying = false;
            }

            if (!string.IsNullOrEmpty(audioTag))
            {
                soundParam.m_tag = audioTag;
                soundParam.m_destroyAfterPlaying = false;
            }

            // The provider is asked for the CDN root on each call, and a slash is always inserted:
            // root R with relativePath sfx/tap.ogg gives R/sfx/tap.ogg.
            string cdnRootUrl = _webServiceProvider.GetDomainWithKey(_webServiceProvider.GetCdnContentRootUrl);
            soundParam.m_pathToClip = cdnRootUrl + "/" + relativePath;

            UnityAudioPlayerController.instance.PlaySound(soundParam, null, null);
        }

        /// <summary>
        /// Same steps as PlaySoundByPath, with the BACKGROUND_AUDIO group.
        /// </summary>
        public void PlayBackgroundSoundByPath(string relativePath, string uniqueId = null, string audioTag = null)
        {
            SoundConfigParamObject soundParam = new SoundConfigParamObject();
            soundParam.m_isPlayOnLoad = false;
            soundParam.m_isPlayOnAwake = false;
            soundParam.m_destroyAfterPlaying = true;
            soundParam.m_groupType = AudioGroupType.BACKGROUND_AUDIO;

            if (!string.IsNullOrEmpty(uniqueId))
            {
                soundParam.m_uniqueId = uniqueId;
                soundParam.m_destroyAfterPlaying = false;
            }

            if (!string.IsNullOrEmpty(audioTag))
            {
                soundParam.m_tag = audioTag;
                soundParam.m_destroyAfterPlaying = false;
            }

            string cdnRootUrl = _webServiceProvider.GetDomainWithKey(_webServiceProvider.GetCdnContentRootUrl);
            soundParam.m_pathToClip = cdnRootUrl + "/" + relativePath;

            UnityAudioPlayerController.instance.PlaySound(soundParam, null, null);
        }

        /// <summary>
        /// Same steps as PlaySoundByPath, with the CONTENT_AUDIO group.
        /// </summary>
        public void PlayContentSoundByPath(string relativePath, string uniqueId = null, string audioTag = null)
        {
            SoundConfigParamObject soundParam = new SoundConfigParamObject();
            soundParam.m_isPlayOnLoad = false;
            soundParam.m_isPlayOnAwake = false;
            soundParam.m_destroyAfterPlaying = true;
            soundParam.m_groupType = AudioGroupType.CONTENT_AUDIO;

            if (!string.IsNullOrEmpty(uniqueId))
            {
                soundParam.m_uniqueId = uniqueId;
                soundParam.m_destroyAfterPlaying = false;
            }

            if (!string.IsNullOrEmpty(audioTag))
            {
                soundParam.m_tag = audioTag;
                soundParam.m_destroyAfterPlaying = false;
            }

            string cdnRootUrl = _webServiceProvider.GetDomainWithKey(_webServiceProvider.GetCdnContentRootUrl);
            soundParam.m_pathToClip = cdnRootUrl + "/" + relativePath;

            UnityAudioPlayerController.instance.PlaySound(soundParam, null, null);
        }

        /// <summary>
        /// Identical to PlaySoundByPath, the EFFECT_AUDIO group included.
        /// </summary>
        public void PlayEffectSoundByPath(string relativePath, string uniqueId = null, string audioTag = null)
        {
            SoundConfigParamObject soundParam = new SoundConfigParamObject();
            soundParam.m_isPlayOnLoad = false;
            soundParam.m_isPlayOnAwake = false;
            soundParam.m_destroyAfterPlaying = true;
            soundParam.m_groupType = AudioGroupType.EFFECT_AUDIO;

            if (!string.IsNullOrEmpty(uniqueId))
            {
                soundParam.m_uniqueId = uniqueId;
                soundParam.m_destroyAfterPlaying = false;
            }

            if (!string.IsNullOrEmpty(audioTag))
            {
                soundParam.m_tag = audioTag;
                soundParam.m_destroyAfterPlaying = false;
            }

            string cdnRootUrl = _webServiceProvider.GetDomainWithKey(_webServiceProvider.GetCdnContentRootUrl);
            soundParam.m_pathToClip = cdnRootUrl + "/" + relativePath;

            UnityAudioPlayerController.instance.PlaySound(soundParam, null, null);
        }

        /// <summary>
        /// Same steps as PlaySoundByPath, with the MASTER group.
        /// </summary>
        public void PlayMasterSoundByPath(string relativePath, string uniqueId = null, string audioTag = null)
        {
            SoundConfigParamObject soundParam = new SoundConfigParamObject();
            soundParam.m_isPlayOnLoad = false;
            soundParam.m_isPlayOnAwake = false;
            soundParam.m_destroyAfterPlaying = true;
            soundParam.m_groupType = AudioGroupType.MASTER;

            if (!string.IsNullOrEmpty(uniqueId))
            {
                soundParam.m_uniqueId = uniqueId;
                soundParam.m_destroyAfterPlaying = false;
            }

            if (!string.IsNullOrEmpty(audioTag))
            {
                soundParam.m_tag = audioTag;
                soundParam.m_destroyAfterPlaying = false;
            }
            string cdnRootUrl = _webServiceProvider.GetDomainWithKey(_webServiceProvider.GetCdnContentRootUrl);
            soundParam.m_pathToClip = cdnRootUrl + "/" + relativePath;

            UnityAudioPlayerController.instance.PlaySound(soundParam, null, null);
        }

        /// <summary>
        /// Same steps as PlaySoundByPath, with the ROLLOVER_AUDIO group.
        /// </summary>
        public void PlayRolloverSoundByPath(string relativePath, string uniqueId = null, string audioTag = null)
        {
            SoundConfigParamObject soundParam = new SoundConfigParamObject();
            soundParam.m_isPlayOnLoad = false;
            soundParam.m_isPlayOnAwake = false;
            soundParam.m_destroyAfterPlaying = true;
            soundParam.m_groupType = AudioGroupType.ROLLOVER_AUDIO;

            if (!string.IsNullOrEmpty(uniqueId))
            {
                soundParam.m_uniqueId = uniqueId;
                soundParam.m_destroyAfterPlaying = false;
            }

            if (!string.IsNullOrEmpty(audioTag))
            {
                soundParam.m_tag = audioTag;
                soundParam.m_destroyAfterPlaying = false;
            }
            string cdnRootUrl = _webServiceProvider.GetDomainWithKey(_webServiceProvider.GetCdnContentRootUrl);
            soundParam.m_pathToClip = cdnRootUrl + "/" + relativePath;

            UnityAudioPlayerController.instance.PlaySound(soundParam, null, null);
        }

        /// <summary>
        /// Same steps as PlaySoundByPath, with the VIDEO_AUDIO group.
        /// </summary>
        public void PlayVideoSoundByPath(string relativePath, string uniqueId = null, string audioTag = null)
        {
            SoundConfigParamObject soundParam = new SoundConfigParamObject();
            soundParam.m_isPlayOnLoad = false;
            soundParam.m_isPlayOnAwake = false;
            soundParam.m_destroyAfterPlaying = true;
            soundParam.m_groupType = AudioGroupType.VIDEO_AUDIO;

            if (!string.IsNullOrEmpty(uniqueId))
            {
                soundParam.m_uniqueId = uniqueId;
                soundParam.m_destroyAfterPlaying = false;
            }

            if (!string.IsNullOrEmpty(audioTag))
            {
                soundParam.m_tag = audioTag;
                soundParam.m_destroyAfterPlaying = false;
            }
            string cdnRootUrl = _webServiceProvider.GetDomainWithKey(_webServiceProvider.GetCdnContentRootUrl);
            soundParam.m_pathToClip = cdnRootUrl + "/" + relativePath;

            UnityAudioPlayerController.instance.PlaySound(soundParam, null, null);
        }

        /// <summary>
        /// Passes the id to the controller; a sound started without a uniqueId has no id to stop it
        /// by.
        /// </summary>
        public void StopSoundById(string uniqueId)
        {
            UnityAudioPlayerController.instance.StopSound(uniqueId);
        }

        /// <summary>
        /// Hands the tag to the controller's release; it is the same value given as audioTag to the
        /// Play...ByPath methods.
        /// </summary>
        public void ReleaseSoundByTag(string audioTag)
        {
            UnityAudioPlayerController.instance.ReleaseByTag(audioTag);
        }

        /// <summary>
        /// Runs the action registered for audioId, if any, and keeps it registered, so each later
        /// call with the same id runs it again; an unknown id does nothing.
        /// </summary>
        public void PreloadedAudioCallback(string audioId)
        {
            if (callbackRegistry == null)
            {
                callbackRegistry = new Dictionary<string, Action>();
            }

            if (callbackRegistry.ContainsKey(audioId))
                callbackRegistry[audioId].Invoke();
        }

        /// <summary>
        /// Stores action under audioID, replacing any earlier one, so at most one action per id
        /// runs.
        /// </summary>
        public void RegisterPreloadedAudioCallback(string audioID, Action action)
        {
            if (callbackRegistry == null)
            {
                callbackRegistry = new Dictionary<string, Action>();
            }

            if (callbackRegistry.ContainsKey(audioID))
            {
                callbackRegistry[audioID] = action;
            }
            else
            {
                //register the callback now
                callbackRegistry.Add(audioID, action);
            }
        }

        /// <summary>
        /// Removing an unknown id, or calling before any registration, does nothing.
        /// </summary>
        public void DeregisterPreloadedAudioCallback(string audioID)
        {
            if (callbackRegistry != null && callbackRegistry.ContainsKey(audioID))
                callbackRegistry.Remove(audioID);
        }

        /// <summary>
        /// After this, every Play...ByPath call needs the provider set again; PlaySoundById and the
        /// stop and release calls do not use it.
        /// </summary>
        public void CleanUp()
        {
            _webServiceProvider = null;
        }
    }
}
