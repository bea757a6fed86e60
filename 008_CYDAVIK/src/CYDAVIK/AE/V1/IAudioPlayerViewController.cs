using CYDAVIK.UIServices.V1.Interfaces;

using DG.Tweening;

using System;

namespace CYDAVIK.AE.V1
{
	/// <summary>
	/// The interface for an AudioPlayerViewController.  In most cases,
	/// the Interface is used to reference an Asset, and the actual class
	/// will be instantiated when that Asset is loaded.
	/// </summary>
	public interface IAudioPlayerViewController : IViewController
	{
		/// <summary>Event to be fired when audio completes playing.</summary>
		event Action OnAudioCompleted;
		/// <summary>Event to be fired when audio fails to load or play.</summary>
		event Action OnAudioLoadFailure;

		/// <summary>
		/// Returns playback progress in seconds
		/// </summary>
		float CurrentPos { get; }

		/// <summary>Load/copy path into platform audio, load will play immediately.</summary>
		void SetupAudio();

		/// <summary>Resume/Pause playback.</summary>
		void TogglePlay();

		/// <summary>Reset the audio file to the beginning and hide the player.</summary>
		void Stop();

		/// <summary>
		/// Add a new event to the player to run when the audio source is at t seconds
		/// </summary>
		/// <param name="t">seconds.</param>
		/// <param name="callback">Callback.</param>
		void AddEvent(float t, Action callback);
	}
}
