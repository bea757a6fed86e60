using CYDAVIK.UIServices.V1.Interfaces;

using System;

namespace CYDAVIK.AE.V1
{
	/// <summary>
	/// A collection of modals that are show to the user in the Assessment Experience
	/// </summary>
	public interface IAssessmentExperienceModalService
	{
		/// <summary>
		/// Shows the modal associated with the skill skip.
		/// </summary>
		/// <param name="onSkipCallback">A callback that gets fired if the user hits the skip button.</param>
		/// <returns>The SkipSkillPopup to set data and callbacks on.</returns>
		UI.SkipSkillPopup ShowSkipSkillPopup(Action onSkipCallback);

		/// <summary>
		/// Shows the modal associated with a network failure.
		/// </summary>
		/// <param name="onAccept">The callback that is fired when the user hits the retry button.</param>
		Assessments.V1.UI.ConfirmPopup ShowNetworkFailedPopup(Action onAccept);
	}
}
