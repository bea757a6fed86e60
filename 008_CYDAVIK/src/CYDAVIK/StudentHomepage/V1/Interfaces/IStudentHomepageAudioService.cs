/*
 * Homepage audio contract that builds SoundConfigParamObject values, plays sounds by id or path,
 * stops and releases them, and keeps preloaded audio callbacks keyed by id.
 */
using CYDAVIK.UnityAudio.V1;
using System;

namespace CYDAVIK.StudentHomepage.V1.Interfaces
{
    public interface IStudentHomepageAudioService
    {
        /// <summary>
        /// Returns an audio path for the given key.
        /// </summary>
        string AnimationInfoAudioPath(string key);
        /// <summary>
        /// useAudioPrefix is on by default, looping is off, and setPitch defaults to 0.
        /// </summary>
        SoundConfigParamObject ConstructSoundConfig(string audioId, AudioGroupType groupType, string relativePath, bool useAudioPrefix = true, bool isLooping = false, float setPitch = 0);
        void PlaySoundById(string uniqueId, Sound2D.SoundStartedPlaying startedPlayingCallback = null, Action<bool, string> requestCallback = null, bool playOneShot = false);
        /// <summary>
        /// A separate entry point for sounds that are not preloaded; it takes a tag instead of
        /// callbacks.
        /// </summary>
        void PlayCommonNonPreloadedSoundById(string uniqueId, string audioTag = null);
        /// <summary>
        /// Takes a full path, while the per-group methods below take relative paths.
        /// </summary>
        void PlaySoundByPath(string fullPath, string uniqueId = null, string audioTag = null);
        void PlayBackgroundSoundByPath(string relativePath, string uniqueId = null, string audioTag = null);
        void PlayContentSoundByPath(string relativePath, string uniqueId = null, string audioTag = null);
        void PlayEffectSoundByPath(string relativePath, string uniqueId = null, string audioTag = null);
        void PlayMasterSoundByPath(string relativePath, string uniqueId = null, string audioTag = null);
        void PlayRolloverSoundByPath(string relativePath, string uniqueId = null, string audioTag = null);
        void PlayVideoSoundByPath(string relativePath, string uniqueId = null, string audioTag = null);
        void StopSoundById(string uniqueId);
        void ReleaseSoundByTag(string audioTag);
        /// <summary>
        /// Releases a single sound by id, as opposed to a whole tag group.
        /// </summary>
        void ReleaseSoundById(string uniqueId);
        void PreloadedAudioCallback(string audioId);
        void RegisterPreloadedAudioCallback(string audioID, Action action);
        void DeregisterPreloadedAudioCallback(string audioID);

        void CleanUp();
    }
}
