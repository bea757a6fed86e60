/*
 * Parses the first pipe-separated fields of an spk text into a frame rate and a list of integer
 * frame indexes used to step a mouth animation. Parse returns null for empty input or when
 * ParseKeyframes yields null. Otherwise it builds an SpkInfo with readonly fields through the
 * private constructor.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CYDAVIK.LearningPath.V2
{
    public class SpkInfo
    {
        public readonly int FramesPerSecond;
        public readonly List<int> AnimationKeyFrames;

        private const int LengthOfDataAtZero = 7;
        private const int IndexOfKey = 0;
        private const string ValueOfKey = "abcmouse";
        private const int IndexOfFPS = 1;
        private const int IndexOfAnimationKeyFrames = 2;

        private SpkInfo(int framesPerSecond, List<int> animationKeyFrames)
        {
            FramesPerSecond = framesPerSecond;
            AnimationKeyFrames = animationKeyFrames;
        }

        /// <summary>
        /// Parse the input in the following format.
        /// 
        /// Line 1:
        /// abcmouse|FPS|AKF's|AON|...|TransitionOff|SVGPath
        /// 
        /// Legend:
        /// - AKF's: Animation key frames. Comma (',') separated. e.g., 1,21,0,1,...
        /// </summary>
        public static SpkInfo Parse(string spkDataString)
        {
            if (string.IsNullOrEmpty(spkDataString))
            {
                Debug.LogWarning("SpkInfo.Parse(), input string is null.".LC_RED());
                return null;
            }

            var mainDelimeter = '|';
            var data = spkDataString.Split(mainDelimeter);

            // The part-count check and the key check below only log a warning; parsing continues
            // with whatever is at indexes 1 and 2.
            if (data.Length != LengthOfDataAtZero)
            {
                Debug.LogWarning(
                    string.Format("SpkInfo.Parse(), spk info has incorrect number of '{2}' delimeters. found = {0}, expected = {1}", data.Length, LengthOfDataAtZero, mainDelimeter).LC_RED());
            }

            if (!data[IndexOfKey].Equals(ValueOfKey))
            {
                Debug.LogWarning(string.Format( "SpkInfo.Parse(), spk does not start with '{0}'.", ValueOfKey).LC_RED());
            }

            int framesPerSecond;
            // A non-integer rate falls back to 12, while "0" or a negative number is accepted as
            // given.
            if (!int.TryParse(data[IndexOfFPS], out framesPerSecond))
            {
                Debug.LogWarning(string.Format("SpkInfo.Parse(), FPS was not an int. Falling back to 12 FPS. input = '{0}'", data[IndexOfFPS]).LC_RED());
                framesPerSecond = 12;
            }

            // Example: "abcmouse|24|3,0,5|a|b|c|d" has seven parts, a rate of 24 and keyframes [3,
            // 0, 5].
            var parsedKeyframes = ParseKeyframes(data[IndexOfAnimationKeyFrames]);
            if (parsedKeyframes == null)
            {
                return null;
            }

            var spkInfo = new SpkInfo(framesPerSecond, parsedKeyframes);
            return spkInfo;
        }

        /// <summary>
        /// Splits on commas and parses each part with int.Parse, which throws on an empty or
        /// non-integer part, such as the empty one a trailing comma leaves. The exception is not
        /// caught here or in Parse.
        /// </summary>
        private static List<int> ParseKeyframes(string keyframeInfo)
        {
            var keyframeDelimeter = ',';
            var keyframes = keyframeInfo.Split(keyframeDelimeter);

            if (keyframes.Length == 0)
            {
                Debug.LogWarning(string.Format("SpkInfo.ParseKeyframes(), failed to parse keyframe info. input = '{0}'", keyframeInfo).LC_RED());
                return null;
            }

            var animationKeyFrames = new List<int>();

            for (var i = 0; i < keyframes.Length; ++i)
            {
                var whitespaceRemoved = keyframes[i];
                int keyframeValue = int.Parse(whitespaceRemoved);
                animationKeyFrames.Add(keyframeValue);
            }

            return animationKeyFrames;
        }
    }
}
