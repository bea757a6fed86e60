/*
 * Controls when the mouse character speaks: after a delay or a button click it plays the press
 * animation, and when the hold event fires it plays one of two voice clips and steps the mouth
 * sprite through frames read from a matching spk text asset. _isMouseDoingStuff blocks new starts
 * from the moment a show begins until CompleteAnimation or the missing-asset path clears it.
 * _numberOfClicks alternates the clip: even counts use the next-activity line and odd counts use
 * the pictures line for the current environment key. Init must run before clicks are handled,
 * because it stores the key and registers the button listener.
 */
using UnityEngine;
using UnityEngine.Events;

using System.Collections;
using System.Collections.Generic;

using CYDAVIK.IOC.V1.UI;
using CYDAVIK.LearningPath.V2.Audio;
using CYDAVIK.KrakenIoc.Core.V1;

namespace CYDAVIK.LearningPath.V2
{
    public class AbcMouseViewController : LearningPathViewControllerBase<IAbcMouseView>, IAbcMouseViewController
    {
        public override void OnViewSetup(IView view)
        {
            base.OnViewSetup(view);
        }

        public void Init(string environmentKey)
        {
            UnityEngine.Debug.Log(string.Format("{0}.Init(), environmentKey = {1}",ToString(), environmentKey).LC_CYAN());

            _environmentKey = environmentKey;
            _isMouseDoingStuff = false;
            _numberOfClicks = 0;

            // Each Init call adds the listener again; the busy check in OnMouseButtonClicked makes
            // any second invocation for the same click return early.
            View.MouseButton.onClick.AddListener(OnMouseButtonClicked);
        }

        public void TriggerAnimation()
        {
            // Ignored while a show is running, so repeated triggers do not queue extra shows.
            if (!_isMouseDoingStuff)
            {
                View.StartCoroutine(WaitShowMouseCoroutine(AbcMouseShowDelay));
            }
        }

        private IEnumerator WaitShowMouseCoroutine(float showDelay)
        {
            // Marked busy before the 1.25 s wait, so clicks during the delay are ignored.
            _isMouseDoingStuff = true;

            yield return new WaitForSeconds(showDelay);

            // Only the next-activity sound is checked here. If it is not loaded yet, the show
            // waits for the audio manager's preload-complete event instead.
            var clickOnThePicturesSound = _learningPathAudioManager.GetSound(SoundKeyNextActivity);
            if (clickOnThePicturesSound != null)
            {
                ShowMouseInternal();
            }
            else
            {
                _learningPathAudioManager.OnMouseVoPreloadComplete += ShowMouseInternal;
            }

        }

        private void OnMouseButtonClicked()
        {
            if (_isMouseDoingStuff)
            {
                return;
            }

            // Set before the show starts, so a second click that arrives before the hold event
            // returns at the check above.
            _isMouseDoingStuff = true;

            UnityEngine.Debug.Log(string.Format("{0}.OnMouseButtonClicked()", ToString()).LC_CYAN());

            ShowMouseInternal();

            _analyticsDispatcher.SendLinkClick(string.Format("native learning path:native mouse:{0}", _environmentKey));
        }

        private void ShowMouseInternal()
        {
            View.StartMouseAnimation(OnAnimationMouse);
        }

        private void OnAnimationMouse()
        {
            UnityEngine.Debug.Log(string.Format("{0}.OnAnimationMouse(), _environmentKey = {1}",ToString(), _environmentKey).LC_CYAN());

            string mouseSpkPath = null;

            // Example: the first show has a count of 0 and uses the next-activity sound and spk.
            // After it completes the count is 1, so the next show uses the pictures sound and
            // clickonthepictures_{key}.spk.
            if ((_numberOfClicks % 2) == 0)
            {
                var soundClickOnNext = _learningPathAudioManager.GetSound(SoundKeyNextActivity);
                if (soundClickOnNext != null)
                {
                    soundClickOnNext.PlaySound();
                }
                else
                {
                    UnityEngine.Debug.LogWarning(string.Format("{0}.OnAnimationMouse(), audio manager doesn't contain sound. SoundKeyNextActivity = {1}",ToString(), SoundKeyNextActivity).LC_RED());
                }

                mouseSpkPath = PathToSpkClickNextActivity;
            }
            else
            {
                var soundClickOnPictures = _learningPathAudioManager.GetSound(SoundKeyClickOnThePictures);
                if (soundClickOnPictures != null)
                {
                    soundClickOnPictures.PlaySound();
                }
                else
                {
                    UnityEngine.Debug.LogWarning(string.Format("{0}.OnAnimationMouse(), audio manager doesn't contain sound. SoundKeyClickOnThePictures = {1}",ToString(), SoundKeyClickOnThePictures).LC_RED());
                }

                mouseSpkPath = string.Format(PathToSpkClickThePictures, _environmentKey);
            }

            var textAsset = Resources.Load<TextAsset>(mouseSpkPath);
            if (textAsset == null)
            {
                UnityEngine.Debug.LogWarning(string.Format("{0}.OnAnimationMouse(), failed to load ABCMouse's SPK file. mouseSpkPath = {1}",ToString(), mouseSpkPath).LC_RED());
                // When the asset is missing, the show ends here without incrementing
                // _numberOfClicks, so the next show retries the same clip.
                _isMouseDoingStuff = false;

                View.EndMouseAnimation();
                return;
            }

            var spkInfo = SpkInfo.Parse(textAsset.text);

            // A null SpkInfo (empty text or unparsed keyframes) ends the show at once through
            // CompleteAnimation, which does advance the click count.
            if (spkInfo != null)
            {
                var framesPerSeconds = spkInfo.FramesPerSecond;
                var animationKeyFrames = spkInfo.AnimationKeyFrames;

                View.StartCoroutine(AnimationMouthCoroutine(framesPerSeconds, animationKeyFrames));
            }
            else
            {
                UnityEngine.Debug.Log(string.Format("{0}.OnAnimationMouse(), ended animation early because spkInfo failed to load", ToString()).LC_RED());
                CompleteAnimation();
            }
        }

        /// <summary>
        /// Targets are absolute times (start plus n frame durations), and each wait is measured
        /// against Time.time, so a late resume shortens the next wait instead of piling up drift.
        /// At 12 fps a frame lasts about 0.083 s, and 24 keyframes give an expected 2 s.
        /// </summary>
        private IEnumerator AnimationMouthCoroutine(int framesPerSecond, List<int> animationKeyFrames)
        {
            var startOfAnimation = Time.time;
            var secondsPerKeyFrame = 1.0f / framesPerSecond;

            var lastKeyframeTime = startOfAnimation;

            var expectedDurationInSeconds = secondsPerKeyFrame * animationKeyFrames.Count;

            UnityEngine.Debug.Log(string.Format("{0}.AnimationMouthCoroutine(), startOfAnimation = {1}, expectedDurationInSeconds = {2}",ToString(), startOfAnimation, expectedDurationInSeconds).LC_DARK_GREEN());

            for (var keyFrameIndex = 0; keyFrameIndex < animationKeyFrames.Count; ++keyFrameIndex)
            {
                var nextKeyframeTime = lastKeyframeTime + secondsPerKeyFrame;

                var currentTime = Time.time;
                var timeDelayTillNextKeyframe = nextKeyframeTime - currentTime;

                // Each frame is shown first and then the coroutine waits out its slot, so the last
                // frame stays up for one slot before completion.
                View.MouseButtonMouthObject.frameIndex = animationKeyFrames[keyFrameIndex];
                yield return new WaitForSeconds(timeDelayTillNextKeyframe);

                lastKeyframeTime = nextKeyframeTime;
            }

            var measuredDurationInSeconds = Time.time - startOfAnimation;
            UnityEngine.Debug.Log(string.Format("{0}.AnimationMouthCoroutine(), measuredDurationInSeconds = {1}",ToString(), measuredDurationInSeconds).LC_DARK_GREEN());

            CompleteAnimation();
        }

        /// <summary>
        /// Shared end point for both a normal and an early finish: it clears the busy flag, fires
        /// the release trigger and advances the clip alternation.
        /// </summary>
        private void CompleteAnimation()
        {
            _isMouseDoingStuff = false;

            View.EndMouseAnimation();

            _numberOfClicks++;
        }

        private string _environmentKey;
        private bool _isMouseDoingStuff;
        private int _numberOfClicks;

        /// <summary>
        /// Seconds that TriggerAnimation waits before showing the mouse.
        /// </summary>
        private const float AbcMouseShowDelay = 1.25f;

        private const string SoundKeyNextActivity = "clickonthenextactivity";
        private const string SoundKeyClickOnThePictures = "clickonthepictures";

        private const string PathToSpkClickNextActivity = "LearningPath/ABCMouseVO/clickonthenextactivity.spk";
        /// <summary>
        /// {0} is filled with _environmentKey, giving one pictures spk per environment.
        /// </summary>
        private const string PathToSpkClickThePictures = "LearningPath/ABCMouseVO/clickonthepictures/clickonthepictures_{0}.spk";

        [Inject]
        private ILearningPathAudioManager _learningPathAudioManager;

        [Inject]
	    private IAnalyticsDispatcher _analyticsDispatcher;

    }
}
