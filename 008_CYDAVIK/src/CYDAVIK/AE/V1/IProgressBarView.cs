

using UnityEngine;
using UnityEngine.UI;

using TMPro;

using DG.Tweening;

namespace CYDAVIK.AE.V1
{
	/// <summary>
	/// The interface for an ProgressBarView.  In most cases,
	/// the Interface is used to reference an Asset, and the actual class
	/// will be instantiated when that Asset is loaded.
	/// </summary>
	public interface IProgressBarView : CYDAVIK.UIServices.V1.Interfaces.IView
	{
		/// <summary>
		/// The configuration of the progress bar
		/// </summary>
		ProgressBarConfig Config { get; }

		/// <summary>
		/// Creates the bar after the question header's transform is assigned in the asset
		/// </summary>
		void Spawn();
	}
}
