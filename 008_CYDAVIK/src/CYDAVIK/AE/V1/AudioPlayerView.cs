/*
 * Draws the audio player: a play/pause button whose sprite and tint follow the controller's calls,
 * and a fill image that shows playback progress. Unity's per-frame Update and button clicks go out
 * as the Updated and ButtonPressed events, so the controller drives timing without being a
 * MonoBehaviour itself.
 */
using System;
using CYDAVIK.UIServices.V1.Core;
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.AE.V1
{
	public class AudioPlayerView : View, IAudioPlayerView
	{
		[ChildReference("Fill")] private Image _fillImage;
		[ChildReference("Config")] private AudioPlayerViewConfig Config;
		private bool _visible = true;
		private bool _enabled = true;
		/// <summary>
		/// Starts at -1 so that the first SetProgress call, even with 0, is applied.
		/// </summary>
		private float _prevProgress = -1;

		[ChildReference]
		public CanvasGroup CanvasGroup { get; set; }

		[ChildReference("PlayButton")]
		public Button PlayButton { get; set; }

		public AudioPlayerView()
		{
		}

		void Update() {
			if (this.Updated != null) {
				this.Updated();
			}
		}

		public event Action Updated;
		public event Action ButtonPressed;


		public void Play()
		{
			PlayButton.image.sprite = Config.PauseButtonSprite;
		}

		public void Pause()
		{
			PlayButton.image.sprite = Config.PlayButtonSprite;
			// The controller sets progress to 1 on completion and then pauses, so a finished clip
			// shows an empty bar again. An unclamped value such as 1.2 is stored as it is and does
			// not match here.
			if (_prevProgress == 1)
			{
				SetProgress(0);
			}
		}

		public void SetEnabled(bool enabled)
		{
			_enabled = enabled;
			PlayButton.interactable = enabled;
			SetColors();
		}

		public void SetVisible(bool visible)
		{
			_visible = visible;
			SetColors();
		}

		private void SetColors()
		{
			if (!_visible)
			{
				PlayButton.image.color = Config.ColorInvisible;
				_fillImage.color = Config.ColorInvisible;
			}
			else if (_enabled)
			{
				PlayButton.image.color = Config.ColorEnabled;
				_fillImage.color = Config.ColorEnabled;
			}
			else
			{
				PlayButton.image.color = Config.ColorDisabled;
				_fillImage.color = Config.ColorDisabled;
			}
		}

		public void SetProgress(float progressAs0to1)
		{
			if (progressAs0to1 != _prevProgress)
			{
				_prevProgress = progressAs0to1;
				_fillImage.fillAmount = Mathf.Clamp01(progressAs0to1);
			}
		}

		private void Start()
		{
			PlayButton.onClick.AddListener(OnButtonPress);
		}

		private void OnButtonPress()
		{
			if (this.ButtonPressed != null)
				ButtonPressed();
		}

	}

}
