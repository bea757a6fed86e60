/*
 * Printables popup view with a content object, title and subtitle, a difficulty selection that can
 * be shown or hidden, a preview image, a print button handler, a PrintablesPopupView.Mode display
 * mode and a world-space tween origin, plus Show and Hide.
 */
using CYDAVIK.IOC.V1.UI;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

using IView = CYDAVIK.IOC.V1.UI.IView;

namespace CYDAVIK.LearningPath.V2
{
	public interface IPrintablesPopupView : ILearningPathView
	{		
		GameObject Content { get; }

		bool IsDifficultySelectionVisible { get; set; }
		/// <summary>
		/// No setter, so callers only read the selected difficulty through this interface.
		/// </summary>
		int SelectedPrintableDifficulty { get; }

		string Title { get; set; }
		string SubTitle { get; set; }

        PrintablesPopupView.Mode DisplayMode { get; set; }
        Vector3 TweenOriginWorldSpace { get; set; }

        void SetPrintButtonClickedCallback(UnityAction callback);
		void SetPreviewImage(Texture2D image);

		void Show();
		void Hide();
	}
}
