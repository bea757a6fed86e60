using CYDAVIK.UIServices.V1.Interfaces;

using DG.Tweening;

using System;

using UnityEngine;

namespace CYDAVIK.AE.V1
{
	/// <summary>
	/// Call Setup before AddQuestion or any animation. CardEnabled fires partway through the out
	/// animation, before CardAnimOutDone.
	/// </summary>
	public interface ICardViewController : IViewController
	{
		/// <summary>
		/// Gets a reference to the question card view object
		/// </summary>
		GameObject ViewObject { get; }

		/// <summary>
		/// Triggered when the card can be interacted with
		/// during the transition, (animate out mid way)
		/// </summary>
		event Action CardEnabled;

		/// <summary>
		/// Triggered when the card animation has finished
		/// animating off the screen
		/// </summary>
		event Action CardAnimOutDone;

		/// <summary>
		/// Triggered when the card animation has finished
		/// animating onto the screen
		/// </summary>
		event Action CardAnimInDone;

		/// <summary>
		/// Setup this instance, that is, instantiate the game object
		/// and assign the parent.
		/// </summary>
		void Setup(Transform parent);

		/// <summary>
		/// Adjust the parent to the new transform.
		/// </summary>
		/// <param name="parent">New parent.</param>
		void SetParent(Transform parent);

		/// <summary>
		/// Adds the question with the given prefab name.
		/// </summary>
		/// <param name="questionPrefabName">Question prefab name.</param>
		void AddQuestion(string questionPrefabName);


		/// <summary>
		/// Animates from its position off left screen to center screen
		/// as the active display.  This method should be used to setup
		/// the data of the object before animating in.
		/// </summary>
		/// <param name="delay">Delay.</param>
		void AnimateIn(float delay = 0.25f);

		/// <summary>
		/// Animates the card to the start position in a new form sequence.
		/// </summary>
		/// <param name="startTime">Start time.</param>
		void AnimateInToStartPostion(float startTime);

		/// <summary>
		/// Animates from center to off the left hand screen.  This method
		/// should be called once the data is displayed on screen as it
		/// does not actually trigger clearing of the data, just the
		/// opening animation.
		/// </summary>
		/// <param name="startTime">Start time.</param>
		void AnimateOutToEndPosition(float startTime);

		/// <summary>
		/// A dynamic multipurpose out animation.
		/// </summary>
		void AnimateOut();
	}
}
