using System;
using UnityEngine;
using CYDAVIK.BookPlayer.V1.Animation;
using CYDAVIK.BookPlayer.V1.AssetBundle;
using CYDAVIK.BookPlayer.V1.Book;
using CYDAVIK.BookPlayer.V1.Highlight;
using CYDAVIK.BookPlayer.V1.JSON;
using CYDAVIK.BookPlayerUI.V1.UI;
using CYDAVIK.UnityAudio.V1;

namespace CYDAVIK.BookPlayer.V1.Audio
{
	/// <summary>
	/// Plays the book's narration through the audio services and drives the pages, highlights and
	/// animations from its time. Pages and highlights use the original track's timeline; with the
	/// slower track on, its time is scaled back by original length / slower length.
	/// </summary>
	public class BookplayerAudioPlayer : MonoBehaviour
	{
		/// <summary>
		/// True when the current book has a slower narration track.
		/// </summary>
		public static bool m_canUseSlower = false;

		public bool m_bookIsFinished = false;
		public bool m_pausedByPageFlip = false;
		public bool m_pausedByButton = false;
		public bool m_disablePauseAfterPage = false;
		public bool m_highlightEnabled = true;
		public bool m_useSlowerAudio = false;

		public float m_originalAudioTotalTime = 0f;
		public float m_slowerAudioTotalTime = 0f;

		public HighlightPlayer HighlightPlayer { get; set; }
		public AnimationManager AnimationManager { get; set; }
		public PageFlipAnimator PageFlipAnimator { get; set; }

		/// <summary>
		/// True while playback is wanted, also while the track is still loading.
		/// </summary>
		public bool isPlaying { get; private set; }

		/// <summary>
		/// True while switching between the normal and the slower track.
		/// </summary>
		public bool ChangingAudio { get; private set; }

		public AudioInfo CurrentAudioInfo
		{
			get { return m_useSlowerAudio ? m_slowerAudio : m_originalAudio; }
		}

		private JsonBook m_bookData;
		private JsonSnd m_track;
		private AudioInfo m_originalAudio;
		private AudioInfo m_slowerAudio;
		private UIFooterManager m_footer;
		private Action m_bookFinishedCallback;
		private float m_relativePosition;

		public void SetBookData (JsonBook p_bookData)
		{
			m_bookData = p_bookData;
		}

		public void SetTrack (JsonSnd p_track)
		{
			m_track = p_track;
			m_canUseSlower = p_track != null && !string.IsNullOrEmpty (p_track.SlowFile);
		}

		public void SetBookFinishedCallback (Action p_callback)
		{
			m_bookFinishedCallback = p_callback;
		}

		public void SetFooterUI (UIFooterManager p_footer)
		{
			m_footer = p_footer;
		}

		/// <summary>
		/// Loads the normal track; playback starts as soon as it is ready.
		/// </summary>
		public void Initialize ()
		{
			isPlaying = true;
			BookContentManager.instance.GetAudioClip (m_track.FileName, (info) =>
			{
				m_originalAudio = info;
				OnTrackLoaded (info);
				m_originalAudioTotalTime = info.IsReadyToPlay ? info.Length : 0f;
				if (isPlaying && !m_useSlowerAudio)
				{
					Play ();
				}
			});
		}

		/// <summary>
		/// Switches to the slower track (loading it the first time) or back, at the same place in
		/// the story; playback goes on if it was playing.
		/// </summary>
		public void SetSlowerAudio (bool p_useSlower)
		{
			if (p_useSlower == m_useSlowerAudio || (p_useSlower && !m_canUseSlower) || m_originalAudio == null)
			{
				return;
			}
			float storyTime = GetStoryTime ();
			bool wasPlaying = isPlaying;
			PauseTrack ();
			ChangingAudio = true;

			Action<AudioInfo> switchTo = (info) =>
			{
				m_useSlowerAudio = p_useSlower;
				ChangingAudio = false;
				setAudioTime (storyTime);
				if (wasPlaying)
				{
					Play ();
				}
			};

			if (p_useSlower && m_slowerAudio == null)
			{
				BookContentManager.instance.GetAudioClip (m_track.SlowFile, (info) =>
				{
					m_slowerAudio = info;
					OnTrackLoaded (info);
					m_slowerAudioTotalTime = info.IsReadyToPlay ? info.Length : 0f;
					switchTo (info);
				});
			}
			else
			{
				switchTo (p_useSlower ? m_slowerAudio : m_originalAudio);
			}
		}

		public void EnableHighlight ()
		{
			m_highlightEnabled = true;
		}

		public void DisableHighlight ()
		{
			m_highlightEnabled = false;
			if (HighlightPlayer != null)
			{
				HighlightPlayer.HideHighlights ();
			}
		}

		public void Play ()
		{
			isPlaying = true;
			m_pausedByButton = false;
			m_pausedByPageFlip = false;
			if (m_footer != null)
			{
				m_footer.OnAudioPlayedFromAudioPlayer ();
			}
			AudioInfo info = CurrentAudioInfo;
			if (info != null && info.IsReadyToPlay && !ChangingAudio)
			{
				UnityAudioPlayerController.instance.PlaySoundById (info.Id);
			}
		}

		/// <summary>
		/// A pause by the user keeps the book from resuming after a page turn; the footer shows
		/// the play button unless p_callbackNotifier is false.
		/// </summary>
		public void Pause (bool userInput = false, bool callbackNotifier = true)
		{
			isPlaying = false;
			if (userInput)
			{
				m_pausedByButton = true;
			}
			PauseTrack ();
			if (callbackNotifier && m_footer != null)
			{
				m_footer.OnAudioPausedFromAudioPlayer ();
			}
		}

		public bool IsAudioPlaying ()
		{
			AudioInfo info = CurrentAudioInfo;
			return info != null && info.IsReadyToPlay && UnityAudioPlayerController.instance.IsPlaying (info.Id);
		}

		/// <summary>
		/// Time of the current track in seconds; 0 before it is loaded.
		/// </summary>
		public float GetCurrentAudioTime ()
		{
			AudioInfo info = CurrentAudioInfo;
			return info != null && info.IsReadyToPlay ? info.Time : 0f;
		}

		/// <summary>
		/// Length of the original track, the timeline of the book's break positions.
		/// </summary>
		public float GetLenght ()
		{
			return m_originalAudioTotalTime;
		}

		public float GetRelativePosition ()
		{
			float length = CurrentLength ();
			return length > 0f ? GetCurrentAudioTime () / length : 0f;
		}

		/// <summary>
		/// Keeps the relative position and shows it on the footer's slider.
		/// </summary>
		public void SetRelativePosition (float p_position)
		{
			m_relativePosition = Mathf.Clamp01 (p_position);
			if (m_footer != null && m_footer.m_audioSlider != null)
			{
				m_footer.m_audioSlider.UpdateTime (m_relativePosition * m_originalAudioTotalTime);
			}
		}

		/// <summary>
		/// Moves the current track to a fraction of its length.
		/// </summary>
		public void SetMusicPosition (float p_position)
		{
			AudioInfo info = CurrentAudioInfo;
			if (info != null && info.IsReadyToPlay)
			{
				info.Time = Mathf.Clamp01 (p_position) * CurrentLength ();
			}
		}

		/// <summary>
		/// Moves the current track to a time of the original timeline.
		/// </summary>
		public void setAudioTime (float p_time)
		{
			AudioInfo info = CurrentAudioInfo;
			if (info != null && info.IsReadyToPlay)
			{
				info.Time = m_useSlowerAudio && m_originalAudioTotalTime > 0f ? p_time * (m_slowerAudioTotalTime / m_originalAudioTotalTime) : p_time;
			}
		}

		/// <summary>
		/// End of the narration: the book counts as finished once, and the finish callback runs
		/// then.
		/// </summary>
		public void OnFinishedAudio (string p_id)
		{
			isPlaying = false;
			if (m_footer != null)
			{
				m_footer.OnAudioPausedFromAudioPlayer ();
			}
			if (!m_bookIsFinished)
			{
				m_bookIsFinished = true;
				if (m_bookFinishedCallback != null)
				{
					m_bookFinishedCallback ();
				}
			}
		}

		private void Update ()
		{
			if (m_footer != null)
			{
				m_disablePauseAfterPage = m_footer.m_disablePauseAfterPage;
			}
			if (!isPlaying || ChangingAudio || CurrentAudioInfo == null || !CurrentAudioInfo.IsReadyToPlay)
			{
				return;
			}
			float storyTime = GetStoryTime ();
			if (PageFlipAnimator != null)
			{
				PageFlipAnimator.UpdateTime (storyTime, true);
			}
			if (isPlaying && m_highlightEnabled && HighlightPlayer != null && PageFlipAnimator != null && PageFlipAnimator.CurrentFlip != 0)
			{
				HighlightPlayer.UpdateHighlights (storyTime);
			}
			if (AnimationManager != null)
			{
				AnimationManager.UpdateTime (storyTime);
			}
		}

		/// <summary>
		/// A track whose preload failed has no id and stays not ready.
		/// </summary>
		private void OnTrackLoaded (AudioInfo p_info)
		{
			p_info.IsReadyToPlay = !string.IsNullOrEmpty (p_info.Id);
			Sound2D sound = p_info.IsReadyToPlay ? UnityAudioPlayerController.instance.GetSound2D (p_info.Id) : null;
			if (sound != null)
			{
				sound.m_finishedPlayingCallback += OnFinishedAudio;
			}
		}

		private void PauseTrack ()
		{
			AudioInfo info = CurrentAudioInfo;
			if (info != null && info.IsReadyToPlay)
			{
				UnityAudioPlayerController.instance.PauseSound (info.Id);
			}
		}

		private float CurrentLength ()
		{
			return m_useSlowerAudio ? m_slowerAudioTotalTime : m_originalAudioTotalTime;
		}

		private float GetStoryTime ()
		{
			float time = GetCurrentAudioTime ();
			return m_useSlowerAudio && m_slowerAudioTotalTime > 0f ? time * (m_originalAudioTotalTime / m_slowerAudioTotalTime) : time;
		}
	}
}
