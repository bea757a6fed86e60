/*
 * Wraps the MediaPlayerCtrl on the same object and turns its ready and end callbacks into public
 * events. StartPlay downloads and loads a new URL, or replays from the start when that URL is
 * already loaded. IsReady is cleared whenever a different URL is requested. It is set only after
 * the ready callback has stopped and restarted playback, which lets a repeat request replay
 * instead of reloading.
 */
using System;
using UnityEngine;

namespace CYDAVIK.Video.V1
{
	public class BaseVideoPlayer : MonoBehaviour {

		protected MediaPlayerCtrl _mediaPlayerController;
		
		private string _url;

		protected bool IsReady;

		public event Action OnInitializeEvent;
		public event Action OnVideoEndEvent;
		public event Action OnVideoReadyEvent;

		#region Monobehaviour
		private void Awake() {
			_mediaPlayerController = GetComponent<MediaPlayerCtrl>();
			_mediaPlayerController.OnReady += OnVideoReady;
			_mediaPlayerController.OnEnd += OnEndVideo;
		}
		#endregion

		internal void Replay() {
			_mediaPlayerController.SeekTo(0);
			_mediaPlayerController.Play();
		}

		internal void StartPlay(string videoUrl) {

			UnityEngine.Debug.Log("Attempt to play video: " + videoUrl);

			if (OnInitializeEvent != null)
				OnInitializeEvent();

			_mediaPlayerController.SeekTo(0);
			if (videoUrl != _url) {
				_url = videoUrl;
				IsReady = false;
				StartCoroutine(_mediaPlayerController.DownloadStreamingVideoAndLoad(_url));
			}
			else {
				if (IsReady) Replay();
				else UnityEngine.Debug.LogWarning("Trying to play same video which has yet not been loaded");
			}
		}
		
		#region Internal Methods contd.
		private void OnVideoReady() {
			_mediaPlayerController.Stop();
			PlayPause(true);
			IsReady = true;
			if (OnVideoReadyEvent != null)
				OnVideoReadyEvent();

		}

		private void OnEndVideo() {
			if (OnVideoEndEvent != null)
				OnVideoEndEvent();
		}

		private void PlayPause(bool play) {
			UnityEngine.Debug.Log("PlayPause play = " + play);
			if (play) {
				_mediaPlayerController.Play();
			}
			else {
				_mediaPlayerController.Pause();
			}
			
		}
		#endregion
	}
}
