/*
 * Pet park audio facade: ConstructSoundConfig builds a SoundConfigParamObject from an id, audio
 * group, relative path and playback options. Sounds then play by unique id or by path, with
 * per-group helpers for background, content, effect, master, rollover and video audio. Playback
 * can be stopped by id or released by id or tag. Callbacks for preloaded audio are registered and
 * deregistered by audio id, and PreloadedAudioCallback takes that same id.
 */
namespace CYDAVIK.PetPark.V1.Interfaces
{
	using System;
	using CYDAVIK.UnityAudio.V1;

	public interface IPetParkAudioService
	{
        string AnimationInfoAudioPath(string key);
        SoundConfigParamObject ConstructSoundConfig(string audioId, AudioGroupType groupType, string relativePath, bool useAudioPrefix = true, bool isLooping = false, float setPitch = 0.0f);
        void PlaySoundById(string uniqueId, CYDAVIK.UnityAudio.V1.Sound2D.SoundStartedPlaying startedPlayingCallback = null, Action<bool, string> requestCallback = null, bool playOneShot = false);
        void PlayCommonNonPreloadedSoundById(string uniqueId, string audioTag = null);
        /// <summary>
        /// Takes a fullPath, while the group-specific helpers below take relative paths.
        /// </summary>
        void PlaySoundByPath(string fullPath, string uniqueId = null, string audioTag = null);
        void PlayBackgroundSoundByPath(string relativePath, string uniqueId = null, string audioTag = null);
        void PlayContentSoundByPath(string relativePath, string uniqueId = null, string audioTag = null);
        void PlayEffectSoundByPath(string relativePath, string uniqueId = null, string audioTag = null);
        void PlayMasterSoundByPath(string relativePath, string uniqueId = null, string audioTag = null);
        void PlayRolloverSoundByPath(string relativePath, string uniqueId = null, string audioTag = null);
        void PlayVideoSoundByPath(string relativePath, string uniqueId = null, string audioTag = null);
        #region Sound Stop
        void StopSoundById(string uniqueId);
        void ReleaseSoundByTag(string audioTag);
        void ReleaseSoundById(string uniqueId);
        #endregion // Sound Stop
        void PreloadedAudioCallback(string audioId);
        void RegisterPreloadedAudioCallback(string audioID, Action action);
        void DeregisterPreloadedAudioCallback(string audioID);
        void CleanUp();
	}
}
