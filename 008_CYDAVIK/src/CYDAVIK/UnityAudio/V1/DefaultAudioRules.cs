/*
 * Default audio rules, held in fixed dictionaries keyed by audio group. Rollover sound is
 * prevented by content or rollover sound, and effect sound by video sound. Content stops content
 * and rollover, background stops background, and rollover stops rollover. Effect sound plays at
 * reduced volume while content or rollover is playing, and background sound loops. A group missing
 * from a table gets no rule there: no preventing list, a null stop list, full volume, or no loop.
 */
using UnityEngine;
using System.Collections.Generic;

namespace CYDAVIK.UnityAudio.V1
{
    public class DefaultAudioRules : BaseAudioRules
    {
        public const float DEFAULT_VOLUME = 1.00f;
        public const float DEFAULT_REDUCED_VOLUME = 0.50f;
        #region protected Methods

        /// <summary>
        /// Only EFFECT_AUDIO maps to 0.5; every other group maps to 1.0.
        /// </summary>
        protected override float GetReducedAudio(AudioGroupType groupType)
        {
            float volume = DEFAULT_VOLUME;

            switch (groupType)
            {
                case AudioGroupType.EFFECT_AUDIO:
                    volume = DEFAULT_REDUCED_VOLUME;
                break;
            }
            return volume;
        }

        #endregion

        #region Private Members

        /// <summary>
        /// Key is the group that wants to play; the value lists the groups that prevent it.
        /// </summary>
        private Dictionary<AudioGroupType, List<AudioGroupType>> m_preventedBy = new Dictionary<AudioGroupType, List<AudioGroupType>>()
        {
            {AudioGroupType.ROLLOVER_AUDIO, new List<AudioGroupType>(){AudioGroupType.CONTENT_AUDIO, AudioGroupType.ROLLOVER_AUDIO}},
            {AudioGroupType.EFFECT_AUDIO, new List<AudioGroupType>(){AudioGroupType.VIDEO_AUDIO}}
        };

        private Dictionary<AudioGroupType, List<AudioGroupType>> m_stops = new Dictionary<AudioGroupType, List<AudioGroupType>>()
        {
                   //The key sound group, will stop the sounds in the list of value.
            {AudioGroupType.CONTENT_AUDIO, new List<AudioGroupType>(){AudioGroupType.CONTENT_AUDIO, AudioGroupType.ROLLOVER_AUDIO}},
            {AudioGroupType.BACKGROUND_AUDIO, new List<AudioGroupType>(){AudioGroupType.BACKGROUND_AUDIO}},
            {AudioGroupType.ROLLOVER_AUDIO, new List<AudioGroupType>(){AudioGroupType.ROLLOVER_AUDIO}}
        };

        private Dictionary<AudioGroupType, List<AudioGroupType>> m_volumeReduced = new Dictionary<AudioGroupType, List<AudioGroupType>>()
        {
                   //The key sound group, will reduce the sound of the sounds in the list of value that are currently playing.
            {AudioGroupType.EFFECT_AUDIO, new List<AudioGroupType>(){AudioGroupType.CONTENT_AUDIO, AudioGroupType.ROLLOVER_AUDIO}},
        };

        private Dictionary<AudioGroupType, bool> m_loops = new Dictionary<AudioGroupType, bool>()
        {
            {AudioGroupType.BACKGROUND_AUDIO, true},
        };

        #endregion

        #region internal Methods

        /// <summary>
        /// Returns the dictionary's own list instance, so a caller that changes it changes the rule
        /// for later calls.
        /// </summary>
        internal override bool GetPreventedBy(AudioGroupType type, out List<AudioGroupType> preventByList)
        {
            bool isPreventedBy = m_preventedBy.ContainsKey(type);
            if (isPreventedBy)
            {
                preventByList = m_preventedBy[type];
            }
            else
            {
                preventByList = null;
            }
            return isPreventedBy;
        }

        /// <summary>
        /// Null, not an empty list, for groups with no entry, such as EFFECT_AUDIO or VIDEO_AUDIO.
        /// </summary>
        internal override List<AudioGroupType> GetStoppedGroups(AudioGroupType type)
        {
            List<AudioGroupType> stoppedGroups = null;
            if (m_stops.ContainsKey(type))
            {
                stoppedGroups = m_stops[type];
            }
            return stoppedGroups;
        }

        /// <summary>
        /// Full volume unless the group has a reduction rule and at least one current group is in
        /// that rule's list.
        /// </summary>
        internal override float GetVolumeReduction(List<AudioGroupType> currentAudioGroups, AudioGroupType audioGroup)
        {
            float volume = DEFAULT_VOLUME;
            if (currentAudioGroups != null)
            {
                if (m_volumeReduced.ContainsKey(audioGroup))
                {
                    List<AudioGroupType> volList = m_volumeReduced[audioGroup];
                    // Example: current groups [BACKGROUND_AUDIO, CONTENT_AUDIO] with EFFECT_AUDIO
                    // give 0.5 at CONTENT_AUDIO. A null or empty current list gives 1.0.
                    for (int i = 0; i < currentAudioGroups.Count; ++i)
                    {
                        if (volList.Contains(currentAudioGroups[i]))
                        {
                            volume = GetReducedAudio(audioGroup);
                            break;
                        }
                    }
                }
            }

            return volume;
        }

        internal override bool GetIsLooped(AudioGroupType type)
        {
            // Groups without an entry are not looped.
            return m_loops.ContainsKey(type) ? m_loops[type] : false;
        }

        #endregion
    }
}
