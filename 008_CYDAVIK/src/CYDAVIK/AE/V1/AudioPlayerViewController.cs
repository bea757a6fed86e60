/*
 * Controls playback of a screen's audio clip and keeps the audio player view in step with it.
 * SetupAudio resets the per-screen state, builds the clip path from the payload, and either reuses
 * a loaded sound or preloads it; once ready, the clip plays on its own. Each frame the view's
 * Updated event runs three steps in order: it reads the position into the progress bar, fires
 * queued timed callbacks the position has passed, and counts toward a load timeout. The button is
 * disabled after two completed plays.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYDAVIK.Assessments.V1;
using CYDAVIK.Assessments.V1.Commands;
using CYDAVIK.AE.V1.Models;
using CYDAVIK.Assessments.V1.Core;
using CYDAVIK.Core.Utils.V2;
using CYDAVIK.IOC.V1.WebServices;
using CYDAVIK.KrakenIoc.Core.V1;
using CYDAVIK.KrakenIoc.Core.V1.Interfaces;
using CYDAVIK.UnityAudio.V1;
using CYDAVIK.UIServices.V1.Interfaces;
using CYDAVIK.UIServices.V1.Core;
using UnityEngine;

namespace CYDAVIK.AE.V1
{
	public class AudioPlayerViewController : ASMTViewController<IAudioPlayerView>, IAudioPlayerViewController
	{
		[Inject] private AssessmentPayloadData _assessmentPayloadData;

		private ICommandDispatcher _commandDispatcher;

		private float _lastCurrentPos = 0;
		private float _currentPos = 0;
		private float _lastActionTime = 0;
		private float _duration = 0;

		/// <summary>
		/// Number of completed plays after which the play button is disabled; SetupAudio resets the
		/// count.
		/// </summary>
		private const int MaxPlayedTimesCount = 2;
		private int _playedCount = 0;

		private string _audioName;
		private string _audioPath;
		private bool _isPlaying = false;
		private bool _isDragging = false;
		private readonly string _audioRootPath;
		private bool _audioIsLoading;
		private float _timeWaitingForAudio;
		private const float AudioFailedTimeoutSeconds = 10f;

		public event Action OnAudioCompleted;
		public event Action OnAudioLoadFailure;

		public float CurrentPos
		{
			get { return _currentPos; }
			set
			{
				_currentPos = value;
			}
		}

		/// <summary>
		/// Timed callbacks added by AddEvent. They stay in the list after firing, so a replay from
		/// position 0 fires them again; only SetupAudio clears the list.
		/// </summary>
		private readonly List<AudioEvent> _audioQueue = new List<AudioEvent>();

		private AudioPlayerViewController(IWebServicesProvider webServicesProvider, ICommandDispatcher commandDispatcher)
		{
			_audioRootPath = webServicesProvider.GetDomainWithKey("cdn_content_root_url");
			_commandDispatcher = commandDispatcher;
			_commandDispatcher.AddListener<AssessmentLifecycleUpdateCommand>(OnAssessmentCancelled);
		}

		private void OnAssessmentCancelled(AssessmentLifecycleUpdateCommand command)
		{
			// Only the Cancel status stops audio; other lifecycle updates are ignored.
			if (command.Status == AssessmentLifecycleStatus.Cancel)
			{
				Stop();
			}
		}

		public override void OnViewSetup(IView view)
		{
			base.OnViewSetup(view);
			View.ButtonPressed += TogglePlay;
			View.Updated += ViewOnUpdated;
		}

		public override void OnViewDestroy()
		{
			base.OnViewDestroy();

			View.Updated-= ViewOnUpdated;

			// Unloads the sounds tagged "assessments", the tag SetupAudio gives to each clip it
			// preloads.
			UnityAudioPlayerController.instance.ReleaseByTag("assessments");

			_commandDispatcher.RemoveListener<AssessmentLifecycleUpdateCommand>(OnAssessmentCancelled);
		}

		public void AddEvent(float t, Action callback)
		{
			_audioQueue.Add(new AudioEvent(t, callback));
		}

		public void SetupAudio()
		{
			_audioQueue.Clear();
			_playedCount = 0;
			_lastActionTime = 0;
			CurrentPos = 0;
			_audioIsLoading = true;
			_timeWaitingForAudio = 0;
			// After logic set up, update UI
			View.SetProgress(0);
			View.SetEnabled(true);
			AudioPanelVisibility();

			if (string.IsNullOrEmpty(_assessmentPayloadData.ScreenAudio) || _assessmentPayloadData.ScreenAudio == null)
			{
				_audioIsLoading = false;
				_timeWaitingForAudio = 0;
				return;
			}

			_audioName = _assessmentPayloadData.ScreenAudio;
			// For example, a root of R, screen 5 and clip a.mp3 give
			// "R/AssessmentScreens/5/a.mp3".
			_audioPath = _audioRootPath + "/AssessmentScreens/" + _assessmentPayloadData.ScreenId + "/" + _audioName;

			//if we haven't replayed it the set amount of times
			if (_playedCount < MaxPlayedTimesCount)
			{
				// A sound already loaded under this id is reused, but its completion callback is
				// pointed back here so that finishing still updates this controller.
				var audio = UnityAudioPlayerController.instance.GetSound2D(_audioName);
				if (audio == null)
				{
					var config = new SoundConfigParamObject
					{
						m_groupType = AudioGroupType.CONTENT_AUDIO,
						m_isLooped = false,
						m_isPlayOnAwake = false,
						m_isPlayOnLoad = false,
						m_pathToClip = _audioPath,
						m_uniqueId = _audioName,
						m_finishedPlayingCallback = OnAudioComplete,
						m_tag = "assessments"
					};

					UnityAudioPlayerController.instance.PreloadSound(config, OnAudioReady);
				}
				else
				{
					audio.finishedPlayingCallback = OnAudioComplete;
					OnAudioReady(true, _audioName);
				}
			}
		}
		
		public void TogglePlay()
		{
			if (_isPlaying)
			{
				UnityAudioPlayerController.instance.PauseSound(_audioName);
				_isPlaying = false;
				View.Pause();
			}
			else
			{
				UnityAudioPlayerController.instance.PlaySoundById(_audioName);
				_isPlaying = true;
				View.Play();
			}
		}

		public void Stop()
		{
			if (!String.IsNullOrEmpty(_audioName))
			{
				UnityAudioPlayerController.instance.StopSound(_audioName);
			}
			_lastActionTime = 0;
			CurrentPos = 0;
			_isPlaying = false;
			View.Pause();
		}

		private void ViewOnUpdated()
		{
			UpdateSoundLabel();
			CheckAudioEventQueue();
			CheckForTimeout();
		}

		/// <summary>
		/// Adds each frame's delta time while loading. At 10 seconds loading is marked over and
		/// OnAudioLoadFailure fires once; the warning is logged only when a handler is attached.
		/// </summary>
		private void CheckForTimeout()
		{
			if ( _audioIsLoading)
			{
				_timeWaitingForAudio += Time.deltaTime;
				if (_timeWaitingForAudio >= AudioFailedTimeoutSeconds)
				{
					_audioIsLoading = false;
					if (this.OnAudioLoadFailure != null)
					{
						CYDAVIKLog.LogWarning(AssessmentLogCat.Experience, "Audio Load Failure");
						OnAudioLoadFailure();
					}
				}
			}
		}

		/// <summary>
		/// The position is read only while playing with a positive duration, so 3 s into a 12 s
		/// clip sets progress to 0.25.
		/// </summary>
		private void UpdateSoundLabel()
		{
			if (_duration > 0 && _isPlaying)
			{
				CurrentPos = UnityAudioPlayerController.instance.GetTimeAsSeconds(_audioName);
				View.SetProgress(CurrentPos / _duration);
			}
		}

		private void AudioPanelVisibility()
		{
			if (String.IsNullOrEmpty(_assessmentPayloadData.ScreenAudio))
			{
				View.SetVisible(false);
			}
			else
			{
				View.SetVisible(true);
			}
		}

		private void CheckAudioEventQueue()
		{
			// Fires the events whose time lies in (_lastActionTime, CurrentPos]. With events at
			// 1.0 and 2.5, a last position of 0.9 and a current one of 1.2, only the 1.0 event
			// fires. Because the lower bound is exclusive and resets to 0, an event at time 0
			// never fires.
			var eventsToFire = _audioQueue.Where(x => x.Time <= CurrentPos && x.Time > _lastActionTime).ToList();

			_lastActionTime = CurrentPos;

			foreach (var e in eventsToFire)
			{
				if (e.Event != null) e.Event.Invoke();
			}
		}



		/// <summary>
		/// Ends the timeout and reports the load result in a dispatched command. The duration is
		/// read here so that the per-frame progress update can start.
		/// </summary>
		private void OnAudioReady(bool success, string id)
		{
			if (!success && this.OnAudioLoadFailure != null)
			{
				this.OnAudioLoadFailure.Invoke();
			}

			_audioIsLoading = false;
			_timeWaitingForAudio = 0;
			_commandDispatcher.Dispatch(new ScreenAudioLoadedCommmand(id, success));

			_duration = UnityAudioPlayerController.instance.GetTimeDuration(_audioName);
			_lastActionTime = 0;
			UnityAudioPlayerController.instance.PlaySoundById(_audioName, OnAudioStarted);
			_isPlaying = true;
			View.SetEnabled(true);
			View.Play();
		}

		private void OnAudioStarted(string filename)
		{
			_commandDispatcher.Dispatch(new ScreenAudioPlayedCommmand(_audioName));
		}
		/// <summary>
		/// Counts a completed play and shows the bar full before View.Pause, which empties it again
		/// because progress is exactly 1.
		/// </summary>
		private void OnAudioComplete(string id)
		{
			_playedCount++;
			_isPlaying = false;
			_lastActionTime = 0;
			CurrentPos = 0;

			View.SetProgress(1);
			View.Pause();

			if (_playedCount >= MaxPlayedTimesCount)
			{
				View.SetEnabled(false);
			}

			if (OnAudioCompleted != null)
			{
				OnAudioCompleted();
			}
		}
	}

	public struct AudioEvent
	{
		public float Time;
		public Action Event;

		public AudioEvent(float t, Action a)
		{
			Time = t;
			Event = a;
		}
	}
}
