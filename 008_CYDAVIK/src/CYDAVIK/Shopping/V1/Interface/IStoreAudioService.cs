/*
 * Store audio playback. Sounds play by id or by full path, with one path method for each audio
 * group (background, content, effect, master, rollover and video). They are stopped by id or
 * released by tag, and preloaded audio has a callback registry keyed by audio id.
 */
using CYDAVIK.UnityAudio.V1;
using System;
using UnityEngine;

namespace CYDAVIK.Shopping.V1.Interface
{
    public interface IStoreAudioService
    {
        void PlaySoundById(string uniqueId, Sound2D.SoundStartedPlaying startedPlayingCallback = null, System.Action<bool, string> requestCallback = null, bool playOneShot = false);
        /// <summary>
        /// uniqueId and audioTag may be omitted; the tag is the value that ReleaseSoundByTag later
        /// takes.
        /// </summary>
        void PlaySoundByPath(string fullPath, string uniqueId = null, string audioTag = null);
        void PlayBackgroundSoundByPath(string fullPath, string uniqueId = null, string audioTag = null);
        void PlayContentSoundByPath(string fullPath, string uniqueId = null, string audioTag = null);
        void PlayEffectSoundByPath(string fullPath, string uniqueId = null, string audioTag = null);
        void PlayMasterSoundByPath(string fullPath, string uniqueId = null, string audioTag = null);
        void PlayRolloverSoundByPath(string fullPath, string uniqueId = null, string audioTag = null);
        void PlayVideoSoundByPath(string fullPath, string uniqueId = null, string audioTag = null);

        void StopSoundById(string uniqueId);
        void ReleaseSoundByTag(string audioTag);

        void PreloadedAudioCallback(string audioId);
        /// <summary>
        /// Registers one action for an audio id; DeregisterPreloadedAudioCallback takes the same id
        /// to remove it.
        /// </summary>
        void RegisterPreloadedAudioCallback(string audioID, Action action);
        void DeregisterPreloadedAudioCallback(string audioID);

        void CleanUp();
    }
}
