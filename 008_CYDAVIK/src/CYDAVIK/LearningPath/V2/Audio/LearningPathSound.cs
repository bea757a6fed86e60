using CYDAVIK.UnityAudio.V1;
using UnityEngine;

namespace CYDAVIK.LearningPath.V2.Audio
{
    /// <summary>
    /// Represents a discrete sound for playback.
    /// </summary>
    public class LearningPathSound
    {
        /// <summary>
        /// Never null or empty, because Create rejects such keys.
        /// </summary>
        public readonly string Key;
        private readonly Sound2D _rawSound;

        #region Lifecycle

        private LearningPathSound(string key, Sound2D rawSound)
        {
            this.Key = key;
            this._rawSound = rawSound;
        }

        public float Duration
        {
            get { return this._rawSound.duration; }
        }

        /// <summary>
        /// Creates a LearningPathSound, or returns null when an input is missing.
        /// </summary>
        /// <param name="key">Key should be unique to thi LearningPath user session.</param>
        /// <param name="rawSound">Described by the environment accessor.</param>
        /// <returns></returns>
        public static LearningPathSound Create(string key, Sound2D rawSound)
        {
            LearningPathSound newSound = null;

            if (string.IsNullOrEmpty(key) || rawSound == null)
            {
                Debug.LogWarning(("LearningPathSound.Create(), all inputs must be non-null. key = '{0}', rawSound = '{1}'".LC_RED()).Format(key, rawSound));
            }
            else
            {
                newSound = new LearningPathSound(key, rawSound);
            }
            return newSound;
        }

        #endregion

        #region Predefined operations

        /// <summary>
        /// Plays the sound.
        /// </summary>
        public void PlaySound()
        {
            this._rawSound.Play();
        }


        /// <summary>
        /// Pauses the sound. Sound can be resused.
        /// </summary>
        public void PauseSound()
        {
            this._rawSound.Pause();
        }

        /// <summary>
        /// Stops the playback of the sound.
        /// </summary>
        public void StopSound()
        {
            this._rawSound.Stop();
        }

        #endregion
    }
}
