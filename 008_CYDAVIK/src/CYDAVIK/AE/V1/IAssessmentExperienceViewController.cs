using UnityEngine;
using CYDAVIK.UIServices.V1.Interfaces;

namespace CYDAVIK.AE.V1
{
	/// <summary>
	/// CompleteSkillTransition fires only when the skill transition has finished. Use the
	/// controller after it fires.
	/// </summary>
	public interface IAssessmentExperienceViewController : IViewController
	{
		/// <summary>
		/// A reference to the currently highlighted fill image
		/// </summary>
		Sprite HighlightImage { get; }

		/// <summary>
		/// A reference to the currently highlighted fill color
		/// </summary>
		Color HighlightColor { get; }

		/// <summary>
		/// A Reference to the instantiated game object question card
		/// </summary>
		GameObject QuestionCardControllerObject { get; }
		/// <summary>
		/// Gets a reference to the current card information, which determines things
		/// like reading and answer options.
		/// </summary>
		QuestionDisplayModel CurrentCard { get; }

		/// <summary>
		/// A reference to the skip button
		/// </summary>
		UnityEngine.UI.Button SkipButton { get; }

		/// <summary>
		/// An event fired when the view controller has completed its skill transition
		/// and is ready for use
		/// </summary>
		Assessments.V1.BlockedEvent CompleteSkillTransition { get; }

		/// <summary>
		/// Load new question based off of form service
		/// </summary>
		void LoadQuestion();

		/// <summary>
		/// send the entire answer object back to the server with only data being modified from the original question card.
		/// </summary>
		/// <param name="answerJson"> the full json assessment object with answers added</param>
		void AnswerQuestion(string answerJson);
	}
}
