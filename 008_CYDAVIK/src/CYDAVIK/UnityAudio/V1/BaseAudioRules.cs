/*
 * Abstract rule set for audio groups. Given a group, subclasses report which groups prevent it,
 * which groups it stops, what volume it plays at given the groups now playing, and whether it
 * loops.
 */
using UnityEngine;
using System.Collections.Generic;

namespace CYDAVIK.UnityAudio.V1
{
    public abstract class BaseAudioRules
    {
        internal string RulesNames
        {
            get
            {
                // Uses the runtime type's full name, so each subclass reports its own name.
                return GetType().ToString();
            }
        }

        protected abstract float GetReducedAudio(AudioGroupType groupType);

        /// <summary>
        /// Returns whether rules exist for the type and passes the list of preventing groups out.
        /// </summary>
        internal abstract bool GetPreventedBy(AudioGroupType type, out List<AudioGroupType> preventByList);
        internal abstract List<AudioGroupType> GetStoppedGroups(AudioGroupType type);
        internal abstract float GetVolumeReduction(List<AudioGroupType> currentAudioGroups, AudioGroupType audioGroup);
        internal abstract bool GetIsLooped(AudioGroupType type);
    }
}
