using System;
using System.Collections.Generic;
using UnityEngine;

namespace CYDAVIK.PetPark.V1
{
    /// <summary>
    /// Pet animation constants.
    /// </summary>
    public class PetAnimationConstants
    {
        // Transition animation dictionary keys.
        public readonly string CELEBRATE = "celebrate";
        /// <summary>
        /// These keys are animation names; several reuse an idle entry, so HUNGRY and THIRSTY play
        /// as idleRelaxed02 and idleRelaxed03.
        /// </summary>
        public readonly string HUNGRY = "idleRelaxed02";
        public readonly string THIRSTY = "idleRelaxed03";
        public readonly string PETTING = "pet";
        public readonly string IDLE_STAND = "idleStand";
        public readonly string NEUTRAL = "neut";

        /// <summary>
        /// Each sequence lists a transition clip followed by the animation it lands in, in the
        /// order they should play.
        /// </summary>
        public readonly string[] WASH_COMPLETE_SEQUENCE = new string[] { "standToRelax", "idleRelaxed01" };
        public readonly string[] PLAYTIME_SEQUENCE = new string[] { "relaxToPlay", "play" };
        public readonly string[] EATING_SEQUENCE = new string[] { "relaxToEat", "eat" };
        public readonly string[] DIRTY_SEQUENCE = new string[] { "relaxToStand", "idleStand" };

        /// <summary>
        /// Both caches are keyed by source then destination, so each pair's string and array are
        /// built once and the same instances are handed out afterwards.
        /// </summary>
        private Dictionary<string, Dictionary<string, string>> _transitionStrings;
        private Dictionary<string, Dictionary<string, string[]>> _transitionSequences;
        private string[] _idleAnimations;
        private int _numIdleAnimations;
        private System.Random _randomNumberGenerator;

        /// <summary>
        /// Constructor
        /// </summary>
        public PetAnimationConstants()
        {
            _idleAnimations = new string[] { "idleRelaxed01", "idleRelaxed02", "idleRelaxed03", "idleRelaxed04", "idleRelaxed05" };
            _numIdleAnimations = _idleAnimations.Length;

            _randomNumberGenerator = new System.Random();

            _transitionStrings = new Dictionary<string, Dictionary<string, string>>();
            _transitionSequences = new Dictionary<string, Dictionary<string, string[]>>();
        }

        /// <summary>
        /// Gets an idle animation based on the specified index.
        /// </summary>
        /// <param name="index">Idle animation index</param>
        /// <returns>Idle animation at the specified index.</returns>
        public string GetIdle(int index)
        {
            // Out-of-range indexes are clamped rather than thrown, so -3 gives the first idle and
            // 99 gives the last.
            index = Mathf.Clamp(index, 0, _numIdleAnimations - 1);
            return _idleAnimations[index];
        }

        /// <summary>
        /// Gets a random idle animation.
        /// </summary>
        /// <returns>Random idle animation.</returns>
        public string GetRandomIdle()
        {
            // Next(0, 101) yields 0..100 inclusive, so values 0..50 (51 of 101) pick index 0.
            int value = _randomNumberGenerator.Next(0, 101);
            // The upper bound of Next is exclusive, so the rest pick evenly from indexes 1..4 and
            // never index 0.
            int index = (value <= 50) ? 0 : _randomNumberGenerator.Next(1, _numIdleAnimations);
            return _idleAnimations[index];
        }

        /// <summary>
        /// Gets the transition sequence between two animations.
        /// </summary>
        /// <param name="transitionFrom">Source animation</param>
        /// <param name="transitionTo">Destination animation</param>
        /// <returns>String array containing the transition sequence.</returns>
        public string[] GetTransitionSequence(string transitionFrom, string transitionTo)
        {
            // The returned array is a cached instance shared by every caller asking for the same
            // pair, so callers must not modify it.
            string transitionString = GetTransitionString(transitionFrom, transitionTo);
            if (_transitionSequences.ContainsKey(transitionString))
            {
                if (!_transitionSequences[transitionString].ContainsKey(transitionTo))
                {
                    // The sequence is always the transition clip followed by the destination, for
                    // example { "relaxToPlay", "play" }.
                    _transitionSequences[transitionString].Add(transitionTo, new string[] { transitionString, transitionTo });
                }
            }
            else
            {
                _transitionSequences.Add(transitionString, new Dictionary<string, string[]>());
                _transitionSequences[transitionString].Add(transitionTo, new string[] { transitionString, transitionTo });
            }

            // Lookup is keyed by transition string then destination, so two pairs that build the
            // same transition string share an entry.
            return _transitionSequences[transitionString][transitionTo];
        }
        
        /// <summary>
        /// Gets a transition string key from one animation to another.
        /// </summary>
        /// <param name="from">Source animation</param>
        /// <param name="to">Destination animation</param>
        /// <returns>Transition string.</returns>
        private string GetTransitionString(string from, string to)
        {
            if (_transitionStrings.ContainsKey(from))
            {
                if (!_transitionStrings[from].ContainsKey(to))
                {
                    _transitionStrings[from].Add(to, BuildTransitionString(from, to));
                }
            }
            else
            {
                _transitionStrings.Add(from, new Dictionary<string, string>());
                _transitionStrings[from].Add(to, BuildTransitionString(from, to));
            }

            return _transitionStrings[from][to];
        }

        /// <summary>
        /// Builds a transition string between one animation and the next
        /// </summary>
        /// <param name="From">Source animation</param>
        /// <param name="To">Destination animation</param>
        /// <returns>Transition string.</returns>
        private string BuildTransitionString(string From, string To)
        {
            // Throws on an empty destination because To[0] has no character to read.
            string capitalTo = char.ToUpper(To[0]) + To.Substring(1);
            // For example "relax" to "play" gives "relaxToPlay", matching the names in the
            // sequence arrays.
            string partialTransition = From + "To" + capitalTo;
            return partialTransition;
        }
    }
}
