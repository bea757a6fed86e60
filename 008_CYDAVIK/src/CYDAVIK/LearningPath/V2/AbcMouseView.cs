/*
 * Unity view for the clickable mouse character: it exposes the character's Animator, Button and
 * mouth frame animator and drives the press, hold and release animation states.
 * StartMouseAnimation fires the press trigger and stores a one-shot callback. Init attaches an
 * animation event to the hold clip that calls OnButtonHold, which runs that callback and clears
 * it. The coroutine methods let a controller run coroutines on this MonoBehaviour through
 * ILearningPathView.
 */
using CYDAVIK.IOC.V1.UI;

using UnityEngine;
using UnityEngine.UI;

using SVGFrameAnimator = SVGImporter.SVGFrameAnimator;

namespace CYDAVIK.LearningPath.V2
{
    public class AbcMouseView : View, IAbcMouseView, ILearningPathView
    {
        [ChildReference]
        public Animator MouseAnimator { get; private set; }

        [ChildReference]
        public Button MouseButton { get; private set; }

        [ChildReference("ButtonContent/ABCmouse/mouth")]
        public SVGFrameAnimator MouseButtonMouthObject { get; private set; }

        public override void Init()
        {
            base.Init();

            // Init requires the runtime controller to hold a clip named ButtonHold; otherwise
            // GetClipByName returns null and AddEvent throws.
            var activeAnim = GetClipByName( ActiveAnimationName );

            // The event keeps its default time of 0, so it fires as the hold clip starts. It names
            // a method to call rather than holding a delegate.
            var eventActive = new AnimationEvent();
            eventActive.functionName = AnimationActiveEventFunctionName;
            activeAnim.AddEvent( eventActive );

            var isMouthPresent = ( MouseButtonMouthObject != null );
            Debug.Log( string.Format( "(MouseButtonMouthObject != null) = {0}", isMouthPresent ).LC_CONDITIONAL( isMouthPresent ) );
        }

        /// <summary>
        /// Linear search by exact name over every clip in the runtime controller; the first match
        /// wins.
        /// </summary>
        public AnimationClip GetClipByName(string clipName)
        {
            for (int i = 0; i < MouseAnimator.runtimeAnimatorController.animationClips.Length; ++i)
            {
                var clip = MouseAnimator.runtimeAnimatorController.animationClips[i];
                if (clip.name == clipName)
                {
                    return clip;
                }
            }
            return null;
        }

        public void StartMouseAnimation(System.Action onMouseActive)
        {
            MouseAnimator.SetTrigger(StartAnimationName);

            // With a null callback, any handler already stored stays in place. The stored lambda
            // clears itself after it runs, so a repeated hold event does not call onMouseActive
            // twice.
            if (null != onMouseActive)
            {
                OnButtonHoldHandler = () =>
                {
                    onMouseActive();
                    OnButtonHoldHandler = null;
                };
            }
        }

        public void EndMouseAnimation()
        {
            MouseAnimator.SetTrigger(EndAnimationName);
        }

        public  System.Action OnButtonHoldHandler { get; set; }

        public void OnButtonHold()
        {
            if (OnButtonHoldHandler != null)
            {
                OnButtonHoldHandler();
            }
        }

        public void AnimateFrames()
        {

        }

        UnityEngine.Coroutine ILearningPathView.StartCoroutine(System.Collections.IEnumerator co)
        {
            return StartCoroutine(co);
        }

        void ILearningPathView.StopCoroutine(System.Collections.IEnumerator co)
        {
            StopCoroutine(co);
        }

        private const string StartAnimationName = "ButtonDown";
        private const string ActiveAnimationName = "ButtonHold";
        private const string EndAnimationName = "ButtonUp";

        private const string AnimationActiveEventFunctionName = "OnButtonHold";
    }
}
