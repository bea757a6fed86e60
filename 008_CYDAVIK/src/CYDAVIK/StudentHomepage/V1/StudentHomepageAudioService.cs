/*
 * Student homepage audio service that builds SoundConfigParamObject settings and plays, stops or
 * releases sounds through the shared UnityAudioPlayerController instance. The Play…ByPath methods
 * pick an audio group and funnel into the private ConstructAndPlaySound overloads. Those overloads
 * decide whether a sound is destroyed after playing, based on whether it has a unique ID or tag.
 * ConstructSoundConfig builds a config whose clip path starts at the CDN content root and whose
 * finish callback routes to PreloadedAudioCallback, which runs any action registered for that
 * audio ID. CleanUp releases sounds and drops the injected provider.
 */
using System;
using System.Collections.Generic;
using CYDAVIK.KrakenIoc.Core.V1;
using CYDAVIK.StudentHomepage.V1.Interfaces;
using CYDAVIK.UnityAudio.V1;
using CYDAVIK.WebServices.V1;
using UnityEngine;

namespace CYDAVIK.StudentHomepage.V1
{
    public class StudentHomepageAudioService : IStudentHomepageAudioService
    {
        /// <summary>
        /// Filled through the Inject attribute; within this class only CleanUp touches it.
        /// </summary>
        [Inject]
        private IStudentWebServicesProvider _webServiceProvider;

        // == CONSTRUCTOR ==
        public StudentHomepageAudioService()
        {
        }

        // == IAUDIOSERVICE == //

        public string AnimationInfoAudioPath(string key)
        {
            // Returns an empty string for every key.
            return string.Empty;
        }

        public SoundConfigParamObject ConstructSoundConfig(string audioId, AudioGroupType groupType, string relativePath, bool useAudioPrefix = true, bool isLooping = false, float setPitch = 0f)
        {
            SoundConfigParamObject soundConfig = new SoundConfigParamObject();

            if (useAudioPrefix)
            {
            }
            else
            {
                // When useAudioPrefix is true no unique ID is assigned; otherwise audioId is used
                // as-is.
                soundConfig.m_uniqueId = audioId;
            }

            // A pitch of 0 leaves the config's pitch unchanged, while 1.5, for example, sets
            // m_pitch to 1.5.
            if (setPitch != 0f)
            {
                soundConfig.m_pitch = setPitch;
            }

            soundConfig.m_isLooped = isLooping;

            soundConfig.m_groupType = groupType;

            // The clip path is the CDN content root from the wrapper followed directly by
            // relativePath, with nothing inserted between them.
            soundConfig.m_pathToClip = WebServicesWrapper.instance.GetDomainWithKey(ServicesWrapperBase.DomainKey.CdnContentRootUrl) + relativePath;
            // When the sound finishes, PreloadedAudioCallback looks up the string it receives in
            // callbackRegistry.
            soundConfig.m_finishedPlayingCallback = PreloadedAudioCallback;

            return soundConfig;
        }


        public void PlaySoundById(string uniqueId, Sound2D.SoundStartedPlaying startedPlayingCallback = null, Action<bool, string> requestCallback = null, bool playOneShot = false)
        {
            UnityAudioPlayerController.instance.PlaySoundById(uniqueId, startedPlayingCallback, requestCallback, playOneShot);
        }

        public void PlayCommonNonPreloadedSoundById(string uniqueId, string audioTag = null)
        {
            // A null or empty tag becomes string.Empty, which ConstructAndPlaySound treats as no
            // tag; uniqueId feeds both the path lookup and the sound ID.
            string tagValue = string.IsNullOrEmpty(audioTag) ? string.Empty : audioTag;
            ConstructAndPlaySound(AudioGroupType.CONTENT_AUDIO, AnimationInfoAudioPath(uniqueId), uniqueId, tagValue);
        }

        public void PlaySoundByPath(string fullPath, string uniqueId = null, string audioTag = null)
        {
            // The path is used exactly as given; unlike the relative-path methods, no leading
            // slash is added.
            ConstructAndPlaySound(fullPath, AudioGroupType.CONTENT_AUDIO, uniqueId, audioTag);
        }

        public void PlayBackgroundSoundByPath(string relativePath, string uniqueId = null, string audioTag = null)
        {
            // The relative-path variants differ only in the audio group they pass.
            ConstructAndPlaySound(AudioGroupType.BACKGROUND_AUDIO, relativePath, uniqueId, audioTag);
        }

        public void PlayContentSoundByPath(string relativePath, string uniqueId = null, string audioTag = null)
        {
            ConstructAndPlaySound(AudioGroupType.CONTENT_AUDIO, relativePath, uniqueId, audioTag);
        }

        public void PlayEffectSoundByPath(string relativePath, string uniqueId = null, string audioTag = null)
        {
            ConstructAndPlaySound(AudioGroupType.EFFECT_AUDIO, relativePath, uniqueId, audioTag);
        }

        public void PlayMasterSoundByPath(string relativePath, string uniqueId = null, string audioTag = null)
        {
            ConstructAndPlaySound(AudioGroupType.MASTER, relativePath, uniqueId, audioTag);
        }

        public void PlayRolloverSoundByPath(string relativePath, string uniqueId = null, string audioTag = null)
        {
            ConstructAndPlaySound(AudioGroupType.ROLLOVER_AUDIO, relativePath, uniqueId, audioTag);
        }

        public void PlayVideoSoundByPath(string relativePath, string uniqueId = null, string audioTag = null)
        {
            ConstructAndPlaySound(AudioGroupType.VIDEO_AUDIO, relativePath, uniqueId, audioTag);
        }

        public void StopSoundById(string uniqueId)
        {
            UnityAudioPlayerController.instance.StopSound(uniqueId);
        }

        public void ReleaseSoundByTag(string audioTag)
        {
            UnityAudioPlayerController.instance.ReleaseByTag(audioTag);
        }

        public void ReleaseSoundById(string uniqueId)
        {
            UnityAudioPlayerController.instance.ReleaseById(uniqueId);
        }

        public void PreloadedAudioCallback(string audioId)
        {
            // Creates the registry lazily, so a finish callback that arrives before any
            // registration finds an empty map instead of null; unregistered IDs are ignored.
            if (callbackRegistry == null)
            {
                callbackRegistry = new Dictionary<string, Action>();
            }

            if (callbackRegistry.ContainsKey(audioId))
            {
                callbackRegistry[audioId].Invoke();
            }
        }

        public void RegisterPreloadedAudioCallback(string audioID, Action action)
        {
            if (callbackRegistry == null)
            {
                callbackRegistry = new Dictionary<string, Action>();
            }

            // Registering an ID twice replaces the earlier action; Add alone would throw on the
            // duplicate key.
            if (callbackRegistry.ContainsKey(audioID))
            {
                callbackRegistry[audioID] = action;
                return;
            }
            callbackRegistry.Add(audioID, action);
        }

        public void DeregisterPreloadedAudioCallback(string audioID)
        {
            // Tolerates a missing registry or an unknown ID, so deregistering twice causes no
            // error.
            if (callbackRegistry != null && callbackRegistry.ContainsKey(audioID))
            {
                callbackRegistry.Remove(audioID);
            }
        }

        public void CleanUp()
        {
            //kill any currently playing sounds
            if (UnityAudioPlayerController.instance)
            {
                // The instance is checked first, so cleanup skips the release when no controller
                // is available.
                UnityAudioPlayerController.instance.ReleaseByTag(string.Empty);
            }
            _webServiceProvider = null;
        }



        /// <summary>
        /// Maps audio IDs to the action run when that sound finishes; it stays null until the first
        /// registration or finish callback.
        /// </summary>
        private Dictionary<string, Action> callbackRegistry;

        private void ConstructAndPlaySound(AudioGroupType audioGroup, string relativeContentPath, string uniqueId = null, string audioTag = null, bool forceDestroyAfterPlay = false)
        {
            string soundPath = string.Empty;
            // soundPath is empty, so the full path is a slash followed by the relative path:
            // "music/loop.mp3" becomes "/music/loop.mp3".
            string fullPath = soundPath + "/" + relativeContentPath;

            if (uniqueId != null)
            {
            }

            ConstructAndPlaySound(fullPath, audioGroup, uniqueId, audioTag, forceDestroyAfterPlay);
        }

        private void ConstructAndPlaySound(string fullPath, AudioGroupType audioGroup, string uniqueId = null, string audioTag = null, bool forceDestroyAfterPlay = false)
        {
            SoundConfigParamObject soundConfig = new SoundConfigParamObject();

            //we need to force these for constructed sounds
            soundConfig.m_isPlayOnLoad = false;
            soundConfig.m_isPlayOnAwake = false;
            // By default a sound is destroyed after playing. A unique ID or tag keeps it alive, so
            // it can later be stopped or released by that ID or tag.
            soundConfig.m_destroyAfterPlaying = true;
            soundConfig.m_groupType = audioGroup;

            //if a unique ID is specified
            if (!string.IsNullOrEmpty(uniqueId))
            {
                soundConfig.m_uniqueId = uniqueId;
                soundConfig.m_destroyAfterPlaying = false;
            }

            //if a tag is specified
            if (!string.IsNullOrEmpty(audioTag))
            {
                soundConfig.m_tag = audioTag;
                soundConfig.m_destroyAfterPlaying = false;
            }

            //if we want to force destroy
            if (forceDestroyAfterPlay)
            {
                // Forcing overrides the ID and tag rules: with ID "a", tag "b" and
                // forceDestroyAfterPlay true, destroy is still set.
                soundConfig.m_destroyAfterPlaying = true;
            }

            soundConfig.m_pathToClip = fullPath;

            UnityAudioPlayerController.instance.PlaySound(soundConfig);
        }
    }
}
