/*
 * Drives the hotspot facts popup. It fills the view from a subject and its facts, plays each
 * fact's audio alongside a tween that animates the play button's progress, and marks a fact as
 * played when that tween completes. Show picks the first unplayed fact and starts its audio; star
 * clicks dispatch a command and switch facts; hiding stops the audio. Shown, hidden and
 * fact-clicked events go out through the command dispatcher, each newly shown fact is sent as a
 * page view, and completed facts are reported to the API proxy.
 */
using System;
using DG.Tweening;
using UnityEngine;
using CYDAVIK.IOC.V1.UI;
using CYDAVIK.LearningPath.V2.Audio;
using CYDAVIK.LearningPath.V2.Data;
using CYDAVIK.LearningPath.V2.Utils;
using CYDAVIK.KrakenIoc.Core.V1;
using CYDAVIK.KrakenIoc.Core.V1.Interfaces;
using CYDAVIK.Analytics.V1;

namespace CYDAVIK.LearningPath.V2
{
	public class HotspotFactsPopupViewController : LearningPathViewControllerBase<IHotspotFactsPopupView>, IHotspotFactsPopupViewController
	{

		#region Public Methods

		public override void OnViewSetup(IView view)
		{
			base.OnViewSetup(view);
			View.StarClickedCallback = FactStarClickedCallback;
			View.PlayButtonClickedCallback = PlayFactAudio;
			View.PauseButtonClickedCallback = PauseFactAudio;
			View.OnHidePopupCallback = OnHidePopup;
			View.gameObject.SetActive(false);
		}

		public void Show(RectTransform target, ISubjectInfo subject, string environment)
		{
			// Setting -1 forces the later ShowFact call past its unchanged-index check, so audio
			// restarts even when the previous popup ended on the same fact.
			_currentFactIndex = -1;
			_environment = environment;
			_subject = subject;
			View.FactTitle = subject.Name;
			// Facts[0] is read directly, so a subject with no facts throws here.
			View.FactText = subject.Facts[0].Fact;
			int firstUnPlayedStar = 0;
			// Counting down leaves firstUnPlayedStar on the lowest unplayed index: HasPlayed
			// [true, false, false] gives 1, and all played leaves 0. Stars past Facts.Length are
			// hidden.
			for (int i = 2; i >= 0; i--)
			{
				if (i < subject.Facts.Length)
				{
					var fact = subject.Facts[i];
					View.InitializeFactStarState(i, true, fact.HasPlayed);
					if (!fact.HasPlayed)
					{
						firstUnPlayedStar = i;
					}
				}
				else
				{
					View.InitializeFactStarState(i, false, false);
				}
			}
			
			// Keeps the text after the last '/', so "a/b/c.png" gives "c.png", extension included.
			// With no '/', the index is -1 + 1 = 0 and the whole string is used.
			int pathpos = subject.Image.LastIndexOf("/", StringComparison.Ordinal) + 1;
			string spriteKey = subject.Image.Substring(pathpos);
			Debug.Log(("HotspotFactsPopupViewController.Show - spriteKey: " + spriteKey).LC_RED());
			
			// If no sprite matches, the image stays as Cleanup left it.
			if (_resourceManager.TryGetSprite(spriteKey, out Sprite sprite))
			{
				Debug.Log(("Found sprite for: " + subject.Name).LC3());
				View.SetImage(sprite);
			}
		
			View.Show(target);
			ShowFact(firstUnPlayedStar);
			_commandDispatcher.Dispatch(new PopupShownSignal());
		}

		private void ShowFact(int index)
		{
			// Re-selecting the fact already shown does nothing, so its audio is not restarted and
			// no second page view is sent.
			if (_currentFactIndex != index)
			{
				_currentFactIndex = index;
				View.FactText = _subject.Facts[index].Fact;
	
				StartFactAudio();
				string detail = string.Format(PAGE_DETAIL, _environment, _subject.Name, _currentFactIndex);
				ViewAnalyticsEvent evt = new ViewAnalyticsEvent(URL, AREA, detail, false);
				_analyticsDispatcher.SendPageView(evt);
			}	
		}

		private void FactStarClickedCallback(int factIndex)
		{
			// Null data or an index past the end is logged and ignored, and no command is
			// dispatched.
			if (_subject == null ||
				_subject.Facts == null ||
				_subject.Facts.Length <= factIndex)
			{
				Debug.LogError(
					$"Unable to get fact from subject. Either _subject is null, _subject.Facts is null, or factIndex:[{factIndex}] is out of range.");
				return;
			}

			IFactInfo fact = _subject.Facts[factIndex];

			if (fact == null)
			{
				Debug.LogError($"Null fact in subject [{_subject.Name}], at Facts index [{factIndex}].");
				return;
			}
			
			// The command is dispatched even when the clicked fact is already showing; ShowFact
			// then does nothing.
			HotspotPopupFactClickedCommand evt = new HotspotPopupFactClickedCommand(fact);
			_commandDispatcher.Dispatch(evt);
			ShowFact(factIndex);
		}

		private void PlayFactAudio()
		{
			// Pauses the sound and the progress tween together, so the fill holds where the audio
			// stopped; PauseFactAudio resumes both.
			_factSound.PauseSound();
			_tweener.Pause();	//pause wave
		}

		private void PauseFactAudio()
		{
			_factSound.PlaySound();
			_tweener.Play();	//play wav
		}

		private void OnHidePopup()
		{
			CancelFactAudio();
			_commandDispatcher.Dispatch(new PopupHiddenSignal());
		}

		#endregion

		#region Private Methods

		/// <summary>
		/// Runs from the tween's OnComplete, after the sound's Duration has elapsed, not from the
		/// sound itself. It lights the star, sets HasPlayed and reports the fact through
		/// CompleteBiomeFact.
		/// </summary>
		private void FactAudioCompleteHandler()
		{
			var factInfo = _subject.Facts[_currentFactIndex];
			View.InitializeFactStarState(_currentFactIndex, true, true);
			factInfo.HasPlayed = true;
			_apiProxy.CompleteBiomeFact(factInfo);
		}

		private void StartFactAudio()
		{
			// Stopping the previous sound first keeps one fact playing at a time. If no sound is
			// found, the method returns without a tween, so that fact is never marked as played.
			CancelFactAudio();
			var factInfo = _subject.Facts[_currentFactIndex];
			string soundKey = GetSoundKeyFromFactInfo(factInfo);
			_factSound = _learningPathAudioManager.GetSound(soundKey);
			if (_factSound == null)
			{
				Debug.Log($"{ToString()}.StartFactAudio(), failed to retrive face sound with key '{soundKey}'".LC_RED());
				return;
			}
			_factSound.PlaySound();

			//kill tween if it's active
			if (_tweener != null)
			{
				_tweener.Kill(false);
				_tweener = null;
			}

			//start tween for wave
			_tweener = DOTween.To(progress =>
				{
					View.AudioPlaybackProgress = progress;
				},
				0f,
				1f,
				_factSound.Duration);

			_tweener.SetEase(Ease.Linear);
			_tweener.OnComplete(FactAudioCompleteHandler);
		}

		private void CancelFactAudio()
		{
			if (_factSound != null)
			{
				_factSound.StopSound();
				_factSound = null;
			}

			if (_tweener != null)
			{
				// Kill(false) skips OnComplete, so a cancelled fact is not marked as played.
				_tweener.Kill(false);
				_tweener = null;
			}
		}

		/// <summary>
		/// Returns the first false index, or 0 when every entry is true or the array is empty.
		/// </summary>
		static private int GetFirstUnplayedFactIndex(bool[] factPlays)
		{
			for (int i = 0; i < factPlays.Length; i++)
			{
				if (factPlays[i] == false)
				{
					return i;
				}
			}
			return 0;
		}

		/// <summary>
		/// Returns the sound key of a fact: the file name of its sound url without folders and extension
		/// </summary>
		public static string GetSoundKeyFromFactInfo(IFactInfo factInfo)
		{
			// For example, "audio/facts/fox_1.mp3" gives "fox_1". A name without '.' makes
			// LastIndexOf return -1, and Substring then throws.
			string val = factInfo.Sound;
			val = val.Substring(val.LastIndexOf('/') + 1);
			val = val.Substring(0, val.LastIndexOf('.'));
			return val;
		}

		#endregion

		#region Member Variables
		/// <summary>
		/// These fields feed the page-view event; PAGE_DETAIL takes the environment, the subject
		/// name and the fact index.
		/// </summary>
		private const string URL = "native member::native learning path::native learning path::native environment popup";
		private const string AREA = "native member::native learning path";
		private const string PAGE_DETAIL = "native member::native learning path::native learning path::native {0} facts - {1} - {2}";
 
		[Inject]
		private ILearningPathResourceManager _resourceManager;

		[Inject]
		private ICommandDispatcher _commandDispatcher;

		[Inject]
		private IAnalyticsDispatcher _analyticsDispatcher;

		[Inject]
		private IApiProxy _apiProxy;

		[Inject]
		private ILearningPathAudioManager _learningPathAudioManager;

		private Tweener _tweener;
		private LearningPathSound _factSound;
		private ISubjectInfo _subject;
		
		private string _environment;

		private int _currentFactIndex;
		private bool _isAudioPlaying;
		private bool _isAudioPaused;
		
		#endregion
	}
}
