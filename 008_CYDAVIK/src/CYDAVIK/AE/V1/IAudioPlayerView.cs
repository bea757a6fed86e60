
using System;

using UnityEngine;
using UnityEngine.UI;

using TMPro;

using DG.Tweening;

namespace CYDAVIK.AE.V1
{
	/// <summary>
	/// The interface for an AudioPlayerView.  In most cases,
	/// the Interface is used to reference an Asset, and the actual class
	/// will be instantiated when that Asset is loaded.
	/// </summary>
	public interface IAudioPlayerView : CYDAVIK.UIServices.V1.Interfaces.IView
	{
		///<summary>Event to be fired when slider value updated by controller.</summary>
		event Action Updated;

		///<summary>Event to be fired when toggle button non-programmatically presses.</summary>
		event Action ButtonPressed;

		/// <summary>Updates vew to show playing.</summary>
		void Play();

		/// <summary>Updates view to show paused.</summary>
		void Pause();

		/// <summary>Set Player to show/hide.</summary>
		void SetVisible(bool visible);

		/// <summary>Enable/disable player</summary>
		void SetEnabled(bool enabled);

		/// <summary>Updates view to be at this progress.</summary>
		/// <param name="progressAs0to1">Progress from 0-1.</param>
		void SetProgress(float progressAs0to1);
	}
}
