/*
 * Holds the audio rules that the interaction controller sends when it prepares interaction audio.
 * Under these rules no group prevents or stops another, and volume is never reduced.
 */
using System.Collections.Generic;

using CYDAVIK.UnityAudio.V1;

namespace CYDAVIK.PetPark.V1
{
    public class PetParkAudioRules : BaseAudioRules
    {
        public const float DEFAULT_REDUCED_VOLUME = 0.5f;
        public const float DEFAULT_VOLUME = 1f;

        private Dictionary<AudioGroupType, List<AudioGroupType>> m_preventedBy;
        private Dictionary<AudioGroupType, List<AudioGroupType>> m_stops;
        private Dictionary<AudioGroupType, List<AudioGroupType>> m_volumeReduced;
        private Dictionary<AudioGroupType, bool> m_loops;

        public PetParkAudioRules() : base()
        {
            // Set up playback looping behavior.
            m_loops = new Dictionary<AudioGroupType, bool>();
            m_loops.Add(AudioGroupType.BACKGROUND_AUDIO, true);
            m_loops.Add(AudioGroupType.EFFECT_AUDIO, true);
        }

        /// <summary>
        /// Returns full volume whatever group is given, so no group is lowered.
        /// </summary>
        protected override float GetReducedAudio(AudioGroupType groupType)
        {
            return DEFAULT_VOLUME;
        }

        internal override bool GetPreventedBy(AudioGroupType type, out List<AudioGroupType> preventByList)
        {
            // A null list with false means nothing blocks playback of any type.
            preventByList = null;
            return false;
        }

        internal override List<AudioGroupType> GetStoppedGroups(AudioGroupType type)
        {
            return null;
        }

        /// <summary>
        /// Always returns full volume, whatever groups are currently playing.
        /// </summary>
        internal override float GetVolumeReduction(List<AudioGroupType> currentAudioGroups, AudioGroupType audioGroup)
        {
            return DEFAULT_VOLUME;
        }

        internal override bool GetIsLooped(AudioGroupType type)
        {
            // Only background and effect audio loop. Any group missing from the map, such as the
            // CONTENT_AUDIO used for the bubble sounds, does not loop.
            return m_loops.ContainsKey(type) ? m_loops[type] : false;
        }

    }
}
