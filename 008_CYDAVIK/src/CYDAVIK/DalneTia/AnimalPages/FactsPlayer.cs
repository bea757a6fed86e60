/*
 * Plays an animal's facts one at a time. Each fact shows its text and preloads its sound from the
 * CDN. The sound plays once loaded, but only if that fact is still current and not paused.
 * Previous and next wrap around the fact list, the play button toggles pause, and close stops the
 * current sound. Initialize must run before any button is used: it wires the page's facts button,
 * lights its glow and starts fact 0. When a fact ends while m_isFirstFact is set on a non-activity
 * page, an announcer clip plays and the facts button blinks until it is tapped or play is toggled.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using CYDAVIK.UnityAudio.V1;
using CYDAVIK.Analytics.V1;
using CYDAVIK.WebServices.V1;
using System.Collections;

namespace CYDAVIK.DalneTia.AnimalPages 
{
	public class FactsPlayer : MonoBehaviour 
	{
		public delegate void FactPlayerButtons();
		public delegate void FactPlayerPlayButton(bool pause);
		public delegate void OnFactFinishPlaying();

		const string AUDIO_PREFIX = "animal_pages_";
		const string FACTS_PREFIX = "animal_fact_";
		const string FACTS_VO = "facts";
		const string FACTS_ANNOUNCER = "more_facts";

		const string GLOW_OBJECT = "Glow";

		[SerializeField] TextMeshProUGUI m_textField;
		[SerializeField] Button m_next;
		[SerializeField] Button m_previous;
		[SerializeField] Button m_play;
		[SerializeField] Sprite m_playSprite;
		[SerializeField] Sprite m_pauseSprite;
		[SerializeField] Button m_close;

		AnimalInfo m_animalInfo;

		int m_index;
		bool m_isPlaying = false;
        string m_currentPlayingId;

		public FactPlayerPlayButton OnPlay;
		public OnFactFinishPlaying OnFinishPlaying;

		GameObject m_factsButton;
		bool m_isFactsPlayerInitialized = false;

		bool m_isFirstFactLoaded = false;
		bool m_isFirstFact = false;
		Coroutine m_blinkingCoroutine = null;
		AnimalPage m_page;

		GameObject m_factsButtonGlow;

		void Awake() {
			gameObject.AddComponent<CanvasGroup>().alpha = 0;
			
			if(m_playSprite == null || m_pauseSprite == null) {
				Debug.LogError("You must assign a play/pause sprite in your prefab in order for the play button to switch state");
			}
			m_previous.onClick.AddListener(PlayPrevious);
			m_next.onClick.AddListener(PlayNext);
			m_play.onClick.AddListener(PlayFact);

			// Clearing the id means OnDestroy won't stop this sound again. It also makes
			// OnSoundLoaded drop a preload for the closed fact that completes later.
			m_close.onClick.AddListener(() => {
				SendAnalyticsButtonClick();
				UnityAudioPlayerController.instance.StopSound(m_currentPlayingId);
				m_page.HighlightButton(m_factsButtonGlow, false);
				m_currentPlayingId = "";
			});
		}

		void OnDestroy() {
            if (!string.IsNullOrEmpty(m_currentPlayingId)) {
				UnityAudioPlayerController.instance.StopSound(m_currentPlayingId);
			}
		}
		
		public void Initialize(AnimalPage page, AnimalInfo animalInfo, GameObject factsButton) {
			factsButton.GetComponent<PointerEventHandler>().OnTapAction += OnFactsButtonClicked;
			factsButton.GetComponent<PointerEventHandler>().OnHoldAction += OnFactsButtonHold;
			this.m_factsButton = factsButton;

			// The facts button needs a direct child named Glow. Otherwise Find returns null and
			// reading gameObject throws.
			m_factsButtonGlow = m_factsButton.transform.Find(GLOW_OBJECT).gameObject;

			m_page = page;
			m_animalInfo = animalInfo;
			m_isFirstFact = true;
			m_page.HighlightButton(m_factsButtonGlow, true);
			// Fact 0 is shown and preloaded here. It starts playing from OnSoundLoaded because
			// PlayInternal has already set m_isPlaying.
			PlayFactNumber(0);

			// Handles button to restore the play
			OnPlay = delegate(bool paused){
				if (paused) { //the sound is finished
					m_page.HighlightButton(m_factsButtonGlow, false);
				}
				else { //sound is started
					m_page.HighlightButton(m_factsButtonGlow, true);
				}
			};

			m_page.LoadAudioAsset(FACTS_VO);
			m_page.LoadAudioAsset(FACTS_ANNOUNCER, page.RestoreMediaPlayerVolume);
		}

		void OnFirstFactLoaded(bool success, string id, string name) {
			if(success && name == m_animalInfo.m_name && !m_isFirstFactLoaded) {
				m_isFirstFactLoaded = true;
				PlayFactNumber(0);
			}
		}
		
		void OnFactFinished(string id) {
			FactFinishedPlaying();

			// m_isFirstFact is cleared only inside this branch. So on an activity page the
			// announcer and blinking never start, and the check repeats for every fact.
			if(m_isFirstFact && m_page.IsActivity() == false){
				UnityAudioPlayerController.instance.PlaySoundById(AUDIO_PREFIX + this.m_animalInfo.m_name + FACTS_ANNOUNCER);
				m_blinkingCoroutine = StartCoroutine(BlinkFactsButton());
				m_isFirstFact = false;
				// StopBlinking is appended after the handler set in Initialize. When play is
				// toggled, the glow is first set from the pause state and then forced on as the
				// blinking stops.
				OnPlay += StopBlinking;
			}

			if (OnFinishPlaying != null) {
				OnFinishPlaying();
			}
		}

		void OnFactsButtonClicked() {
			// Stop the blinking only if it has not been done before			
			if (m_blinkingCoroutine != null) {
				StopBlinking(true);
			}

			PlayNext();
		}

		IEnumerator BlinkFactsButton() {
			var isHighlighted = false;
			// Runs until StopBlinking stops it. The first pass turns the glow on, and after that
			// it toggles every 0.75 seconds.
			while(true) {
				isHighlighted = !isHighlighted;
				m_page.HighlightButton(m_factsButtonGlow, isHighlighted);
				yield return new WaitForSeconds(0.75f);
			}
		}

		void StopBlinking(bool paused) {
			StopCoroutine(m_blinkingCoroutine);
			m_blinkingCoroutine = null;
			OnPlay -= StopBlinking;
			m_page.HighlightButton(m_factsButtonGlow, true);
			print("Stop Blinking!");
		}

		void OnFactsButtonHold() {
			UnityAudioPlayerController.instance.StopAllSounds(AudioGroupType.CONTENT_AUDIO);
			UnityAudioPlayerController.instance.PlaySoundById(AUDIO_PREFIX + this.m_animalInfo.m_name + FACTS_VO);
		}

		public void PlayFactNumber(int index) {
			// With 3 facts, index 3 wraps to 0 and index -1 wraps to 2. With no facts, any
			// incoming index fails the guard below, so nothing plays.
			if(index >= m_animalInfo.m_facts.Length) {
				index = 0;
			}

			if(index < 0) {
				index = m_animalInfo.m_facts.Length - 1;
			}

			// Just in case something is wrong! do nothing!
			if(index < 0 || index >= m_animalInfo.m_facts.Length) {
				return;
			}
			m_index = index;

			PlayInternal();
		}

		public void PlayNext() {
			SendAnalyticsButtonClick();

			PlayFactNumber(m_index + 1);
		}

		public void FactFinishedPlaying() {
			m_page.HighlightButton(m_factsButtonGlow, false);
			m_play.image.sprite = m_playSprite;
			m_isPlaying = false;
		}

		void PlayPrevious() {
			SendAnalyticsButtonClick();

			PlayFactNumber(m_index - 1);
		}

		void PlayFact() {
			SendAnalyticsButtonClick();

			// The id is prefix, name and index; for a name of cow at index 2 it is
			// animal_fact_cow2, the same id PlayInternal preloaded.
			if(m_isPlaying) {
				UnityAudioPlayerController.instance.PauseSound(FACTS_PREFIX + m_animalInfo.m_name + m_index);
				m_play.image.sprite = m_playSprite;
				m_isPlaying = false;
			}
			else {
				UnityAudioPlayerController.instance.PlaySoundById(FACTS_PREFIX + m_animalInfo.m_name + m_index);
				m_play.image.sprite = m_pauseSprite;
				m_isPlaying = true;	

			}

			// OnPlay gets true when the fact is now paused and false when it plays.
			if(OnPlay != null) {
				OnPlay(!m_isPlaying);
			}

		}

		private void PlayInternal() {
			
			// Set before the preload so OnSoundLoaded knows to play. A pause before loading
			// completes leaves this false, and the clip only loads.
			m_isPlaying = true;

			m_page.HighlightButton(m_factsButtonGlow, true);
			UnityAudioPlayerController.instance.StopAllSounds(AudioGroupType.CONTENT_AUDIO);
            m_play.image.sprite = m_pauseSprite;
            this.m_textField.text = m_animalInfo.m_facts[m_index].m_text;
            m_currentPlayingId = FACTS_PREFIX + m_animalInfo.m_name + m_index;

            // Web services keeps URLs flat and relative, so attach them to the CDN domain.
            SoundConfigParamObject soundConfig = new SoundConfigParamObject();
			soundConfig.m_pathToClip = WebServicesWrapper.instance.GetDomainWithKey(ServicesWrapperBase.DomainKey.CdnContentRootUrl) 
										+ m_animalInfo.m_facts[m_index].m_soundPath;
			soundConfig.m_tag = m_animalInfo.m_name;
            soundConfig.m_uniqueId = m_currentPlayingId;
            soundConfig.m_isPlayOnAwake = false;
            soundConfig.m_groupType = AudioGroupType.CONTENT_AUDIO;
            soundConfig.m_finishedPlayingCallback = OnFactFinished;

            UnityAudioPlayerController.instance.PreloadSound(soundConfig, OnSoundLoaded);
        }

		void OnSoundLoaded(bool success, string id) {
			
			// A preload that finishes after the user moved to another fact, or closed the player,
			// carries a stale id and is dropped.
			if (!string.Equals(id, m_currentPlayingId)) {
				return;
			}

			if (m_isPlaying) {
				UnityAudioPlayerController.instance.PlaySoundById(id);
			}
		}

		void SendAnalyticsButtonClick() {
			var mapName = this.m_page.GetMapNameForAnalysis();
			var actionString = string.Format("native {0}:native {1}:native fact player interaction", mapName, this.m_page.GetPageID());
			AnalyticsReceiver.instance.LogClickEvent(actionString);
		}

	}
}
