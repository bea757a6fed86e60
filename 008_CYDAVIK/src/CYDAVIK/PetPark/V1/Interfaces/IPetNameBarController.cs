/*
 * Name bar controller: Setup takes an optional current level and completion callback, and Show and
 * Hide toggle it. A celebration plays from a world position, and PetNameUpdated reports renames.
 */
namespace CYDAVIK.PetPark.V1.Interfaces
{
	using System;
	using CYDAVIK.UIServices.V1.Interfaces;
	using UnityEngine;

	public interface IPetNameBarController : IViewController
	{
		event PetNameBarUpdateHandler PetNameUpdated;

		void Setup(string currentLevel = null, Action setupCompleteCallback = null);
		void Refresh();
        void Show();
        void Hide();
		void PlayLearningActivityCelebration(Vector3 startWorldPosition, Action completeCallback);
	}
}
