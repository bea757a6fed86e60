using UnityEngine;

namespace CYDAVIK.UnityAudio.V1
{
    /// <summary>
    /// Every helper looks the sound up by unique id through GetSound2D and treats a null result as
    /// "not found", so callers get a neutral default (false, -1 or no action) instead of an
    /// exception.
    /// </summary>
    public static class UnityAudioPlayerExtensions
    {
        /// <summary>
        /// Checks whether the sound has the tag with this id
        /// </summary>
        public static bool HasTag(this UnityAudioPlayerController uapc, string uniqueId, string tag)
        {
            Sound2D sound = uapc.GetSound2D(uniqueId);
            if (sound != null)
            {
                return sound.HasTag(tag);
            }
            return false;
        }

        /// <summary>
        /// Gets the length in seconds of the sound if found. Returns -1 if not found.
        /// </summary>
        public static float GetTimeDuration(this UnityAudioPlayerController uapc, string uniqueId)
        {
            Sound2D sound = uapc.GetSound2D(uniqueId);
            if (sound != null)
            {
                return sound.duration;
            }
            // -1 is the not-found marker; a real duration is never negative, so callers can test
            // for it, but must check before doing arithmetic with it.
            return -1;
        }

        /// <summary>
        /// Gets the time based on samples where the sound is if found. Returns -1 if not found.
        /// </summary>
        public static float GetTimeAsSamples(this UnityAudioPlayerController uapc, string uniqueId)
        {
            Sound2D sound = uapc.GetSound2D(uniqueId);
            if (sound != null)
            {
                return sound.timeAsSample;
            }
            // -1 is the not-found marker here as well; check it before converting samples to
            // seconds.
            return -1;
        }

        /// <summary>
        /// The conversion factor for seconds to samples. Returns -1 if not found.
        /// </summary>
        public static float GetSamplingRate(this UnityAudioPlayerController uapc, string uniqueId)
        {
            Sound2D sound = uapc.GetSound2D(uniqueId);
            if (sound != null)
            {
                return sound.samplingRate;
            }
            // -1 means not found, never a real rate, so dividing samples by this value without a
            // check gives a negative time.
            return -1;
        }

        /// <summary>
        /// Gets the time where the sound is if found. Returns -1 if not found.
        /// </summary>
        public static float GetTimeAsSeconds(this UnityAudioPlayerController uapc, string uniqueId)
        {
            Sound2D sound = uapc.GetSound2D(uniqueId);
            if (sound != null)
            {
                return sound.timeAsSeconds;
            }
            return -1;
        }

        /// <summary>
        /// Sets the time for the audio clip to be played.
        /// </summary>
        /// <param name="uniqueId">the id attached to the audio clip</param>
        /// <param name="time">the time to change it to</param>
        public static void SetTimeAsSeconds(this UnityAudioPlayerController uapc, string uniqueId, float time, bool forcePlay = false)
        {
            Sound2D sound = uapc.GetSound2D(uniqueId);
            if (sound != null)
            {
                // With forcePlay left false, the sound is only moved to the new position; passing
                // true also asks it to play from there.
                sound.SetCurrentPosition(time, forcePlay);
            }
        }

        /// <summary>
        /// Sets the time for the audio clip to be played using samples.
        /// </summary>
        /// <param name="uniqueId">the id attached to the audio clip</param>
        /// <param name="samples">the time in samples to change it to</param>
        public static void SetTimeAsSamples(this UnityAudioPlayerController uapc, string uniqueId, int samples, bool forcePlay = false)
        {
            Sound2D sound = uapc.GetSound2D(uniqueId);
            if (sound != null)
            {
                sound.SetCurrentPositionAsSamples(samples, forcePlay);
            }
        }

        /// <summary>
        /// Mutes/sets the volume to 0 one sound with a unique id.
        /// </summary>
        public static void Mute(this UnityAudioPlayerController uapc, string uniqueId)
        {
            Sound2D sound = uapc.GetSound2D(uniqueId);
            if (sound != null)
            {
                Debug.Log("Muting for " + uniqueId);
                // Only the volume is set to 0; IsMute reads the sound's own isMute, so it may not
                // turn true from this call alone.
                sound.volume = 0;
            }
        }

        /// <summary>
        /// Unmutes/sets the volume to 1 on one sound of given unique id.
        /// </summary>
        public static void Unmute(this UnityAudioPlayerController uapc, string uniqueId)
        {
            Sound2D sound = uapc.GetSound2D(uniqueId);
            if (sound != null)
            {
                Debug.Log("Unmuting for " + uniqueId);
                // Unmute always restores full volume 1, not whatever level the sound had before
                // Mute.
                sound.volume = 1;
            }
        }

        /// <summary>
        /// Checks if the sound is muted. Returns false if it can't find the passed in Id in its list of played sound.
        /// </summary>
        public static bool IsMute(this UnityAudioPlayerController uapc, string uniqueId)
        {
            Sound2D sound = uapc.GetSound2D(uniqueId);
            if (sound != null)
            {
                return sound.isMute;
            }
            // An unknown id reads as not muted, so false does not prove that the sound exists; use
            // IsSoundReady for that.
            return false;
        }

        /// <summary>
        /// Checks if the sound is currently playing. Returns false if it can't find the passed in Id in its list of played sound.
        /// </summary>
        public static bool IsPlaying(this UnityAudioPlayerController uapc, string uniqueId)
        {
            Sound2D sound = uapc.GetSound2D(uniqueId);
            if (sound != null)
            {
                return sound.isPlaying;
            }
            return false;
        }

        /// <summary>
        /// Checks to see if a sound is active (i.e. being played) and currently paused.
        /// </summary>
        public static bool IsPaused(this UnityAudioPlayerController uapc, string uniqueId)
        {
            Sound2D sound = uapc.GetSound2D(uniqueId);
            if (sound != null)
            {
                return sound.isPaused;
            }
            return false;
        }

        /// <summary>
        /// Checks if a sound exist with the passed in unique id. Returns false if it can't find the passed in Id in its list of played sound.
        /// </summary>
        public static bool IsSoundReady(this UnityAudioPlayerController uapc, string uniqueId)
        {
            // Only tells whether a sound with this id can be found right now, not whether it is
            // loaded or playing.
            return uapc.GetSound2D(uniqueId) != null;
        }

        /// <summary>
        /// Returns the active state of a given audio channel
        /// </summary>
        public static bool GetChannelAudioState(this UnityAudioPlayerController uapc, AudioGroupType audioGroup)
        {
            // Indexes m_soundOn directly, so a group with no entry throws KeyNotFoundException
            // instead of returning false.
            return uapc.m_soundOn[audioGroup];
        }
    }
}
