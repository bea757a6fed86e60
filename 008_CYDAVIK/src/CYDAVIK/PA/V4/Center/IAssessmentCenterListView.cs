/*
 * List view with a settable container that can scroll to a target RectTransform.
 */
namespace CYDAVIK.PA.V4.Center
{
	using CYDAVIK.UIServices.V1.Interfaces;
	using UnityEngine;

	public interface IAssessmentCenterListView : IView
	{
		GameObject Container { get; set; }

		void ScrollTo(RectTransform target);
	}
}
