

using UnityEngine;
using UnityEngine.UI;

using TMPro;

using DG.Tweening;

namespace CYDAVIK.AE.V1
{
	/// <summary>
	/// The interface for an AssessmentExperienceView.  In most cases,
	/// the Interface is used to reference an Asset, and the actual class
	/// will be instantiated when that Asset is loaded.
	/// </summary>
	public interface IAssessmentExperienceView : CYDAVIK.UIServices.V1.Interfaces.IView
	{
		/// <summary>
		/// Gets a reference to the question panel view controller
		/// </summary>
		IQuestionPanelViewController QuestionPanelViewController { get; }

		/// <summary>
		/// Gets a reference to the instantiated question card game object
		/// </summary>
		GameObject QuestionCardControllerObject { get; set; }

		/// <summary>
		/// Expose the UI Canvas where the html links layer live.
		/// </summary>
		Transform UICanvas { get; set; }

		/// <summary>
		/// Gets a reference to the progress bar view controller game object
		/// </summary>
		GameObject ProgressBarObj { get; set; }

		/// <summary>
		/// Gets a reference to the skip button
		/// </summary>
		Button SkipButton { get; set; }

		/// <summary>
		/// Gets a reference to the back button
		/// </summary>
		Button BackButton { get; set; }

		/// <summary>
		/// Gets a reference to the no response toggle button
		/// </summary>
		Toggle NoResponseToggle { get; set; }

		/// <summary>
		/// Gets a reference to the highlight image from the color fill
		/// </summary>
		Sprite HighlightImage { get;set; }

		/// <summary>
		/// Gets a reference to the highlight color for the fill
		/// </summary>
		Color HighlightColor { get; }

		/// <summary>
		/// Gets a reference to the skill name label as it is supplied by the controller
		/// </summary>
		TMP_Text SkillNameLabel { get; set; }

		/// <summary>
		/// Gets a reference to the group name label as it is supplied by the controller
		/// </summary>
		TMP_Text GroupNameLabel { get; set; }

		/// <summary>
		/// Turns off the panel interaction after an answer has been chosen
		/// so that all the question prefab functionality is disabled
		/// </summary>
		void DisablePanel();

		/// <summary>
		/// Turns on the panel interaction so that the user can interact
		/// with the answer prefabs
		/// </summary>
		void EnablePanel();

		/// <summary>
		/// Provide a dynamic method to transition the view in from any direction for flexible implementation
		/// in the controller.
		/// </summary>
		void AnimateIn(bool isResuming, TweenCallback callback);

		/// <summary>
		/// Transitions the view out.
		/// </summary>
		void AnimateOut();
	}
}
