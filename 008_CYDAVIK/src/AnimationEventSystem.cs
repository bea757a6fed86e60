using UnityEngine;

using DG.Tweening;

using Core.Localization.LinguaFranca.Runtime;

/// <summary>
/// Defines how Views should handle animation states
/// </summary>
public interface AnimationEventSystem
{
	/// <summary>
	/// When the current animation is complete, the derived class should
	/// call this function.
	/// </summary>
	/// <param name="completedAnimationState">The new state that the animation reports.</param>
	void OnAnimationComplete(string completedAnimationState);
}
