/*
 * View exposing the mouse Animator, the mouse button and its SVG mouth animator, clip lookup by
 * name, and start and end animation calls, where start takes a callback for when the mouse becomes
 * active.
 */
using SVGImporter;
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.LearningPath.V2
{
    public interface IAbcMouseView : ILearningPathView
    {
        Animator MouseAnimator { get; }
        Button MouseButton { get; }
		SVGFrameAnimator MouseButtonMouthObject { get; }

        AnimationClip GetClipByName(string clipName);

        void StartMouseAnimation(System.Action onMouseActive);
        void EndMouseAnimation();
    }
}
