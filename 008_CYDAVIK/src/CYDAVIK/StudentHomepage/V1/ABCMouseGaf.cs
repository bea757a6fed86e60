/*
 * Plays a character animation chosen by the localization language, with a voiceover, and starts
 * the homepage tutorial on a user's first visit. Awake caches the GAFMovieClip. OnEnable
 * subscribes to AllPopupsDestroyedSC and to the clip's stop event, registers Init as the
 * tutorial's OnAnimationEnd, and starts the first-visit check. Init sets the sequence and preloads
 * the voiceover; the preload callback keeps the sound id and waits for the clip to load before
 * playing once. OnDisable undoes the subscriptions and resets both play flags.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using CYDAVIK.UnityAudio.V1;
using CYDAVIK.Core.V1.Utils;
using GAF.Core;
using CYDAVIK.Core.Synapse.V1;
using GAFInternal.Core;

namespace CYDAVIK.StudentHomepage.V1
{
    public class ABCMouseGaf : MonoBehaviour
    {
        /// <summary>
        /// Indexed by the int value of the localization language (see SelectVersion), so it needs
        /// an entry for every language value that can occur.
        /// </summary>
        [HideInInspector] public string[] m_gafSequences;
        [HideInInspector] public string[] m_voiceovers;

        private GAFMovieClip m_animation;
        private CYDAVIK.Core.V1.Audio.Sound m_voiceoverSound;
        private int m_currentIndex;
        private string m_audioID = string.Empty;
        private bool m_HadPlayedOnce;
        private bool m_isAnimationPlaying;
        private float m_animationWaitingTime = 1;

        // SHP --> Let SHP handle the audio
        private const string AUDIO_CONTEXT = "StudentHomepage";
        private const string AUDIO_KEY = "explorermouse";

        private int m_timesEnabled = 0;  // Number of times this character has been enabled

        public void Init()
        {
          m_currentIndex = SelectVersion();
          m_animation.setSequence(m_gafSequences[m_currentIndex], false);
          SetAudio();
        }

        void Awake()
        {
          m_animation = GetComponent<GAFMovieClip>();
        }

        void OnEnable()
        {
          Transmitter.instance.AddListener<AllPopupsDestroyedSC>(HandleSC);
          m_animation.on_stop_play += OnAnimationStopped;

          m_currentIndex = SelectVersion();
          if (StudentHomepageTutorial.instance != null)
          {
            StudentHomepageTutorial.instance.OnAnimationEnd = Init;
          }

          // Cleared so that a handle left over from before the object was disabled cannot block
          // HandleSC, which starts a new wait only when this is null.
          waitCheckAndPlayCoroutine = null;
          StartPlayingAnimationProgress();
          // The counter goes up after the check. On the first enable the check sees 0 and takes
          // the hide-cursor branch; a later AllPopupsDestroyedSC sees 1 and can start the tutorial
          // wait.
          ++m_timesEnabled;
        }

        public void StartPlayingAnimationProgress()
        {
          // SHP --> Check if user has visited
          string userID = CYDAVIK.DalneTia.UserData.UserDataManager.instance.GetUserID();
          if (!string.IsNullOrEmpty(userID))
          {
            if (m_timesEnabled > 0 && SHPPrefs.GetIsFirstVisit(userID))
            {
              waitCheckAndPlayCoroutine = StartCoroutine(WaitCheckAndPlay(userID));
            }
            // Then no need to play the tutorial further, hide character and exit the function
            else if (StudentHomepageTutorial.instance != null)
            {
              StudentHomepageTutorial.instance.HideCursor();
            }
          }
        }

        Coroutine waitCheckAndPlayCoroutine = null;
        IEnumerator WaitCheckAndPlay(string userID)
        {
          yield return new WaitForSeconds(m_animationWaitingTime);

          // If a popup is open, nothing is logged, so the visit still counts as a first visit and
          // the next AllPopupsDestroyedSC tries again.
          if (!WindowsManager.instance.IsThereAnyPopupOpen)
          {
            SHPPrefs.LogVisited(userID);
            StudentHomepageTutorial.instance.Play();
          }

          waitCheckAndPlayCoroutine = null;
        }

        void SetAudio()
        {
            // m_HadPlayedOnce is reset in OnDisable, so the voiceover is preloaded again after
            // each re-enable but not after a play within the same enabled period.
            if (UnityAudioPlayerLocalized.instance != null && !m_HadPlayedOnce)
            {
                SoundConfigParamObject soundParam = new SoundConfigParamObject() { m_groupType = AudioGroupType.CONTENT_AUDIO, m_localizationContext = AUDIO_CONTEXT, m_localizedKey = AUDIO_KEY };
                UnityAudioPlayerLocalized.instance.PreloadSound(soundParam, OnCharacterAudioReady);
            }
        }

        int SelectVersion()
        {
          return (int)MarketAndLanguage.GetLocalizationLanguage();
        }

        public void PlayCharacterAnimation()
        {
            // Returns without playing until the preload has supplied an id, while the grandparent
            // object is inactive, or while an earlier play has not yet raised the stop event.
            if (m_audioID == string.Empty || !transform.parent.parent.gameObject.activeSelf || m_isAnimationPlaying)
            {
                return;
            }

            m_HadPlayedOnce = true;
            m_isAnimationPlaying = true;
            m_animation.setSequence(m_gafSequences[m_currentIndex], false);
            // Stopping the same id first keeps a replay from overlapping the previous voiceover.
            UnityAudioPlayerController.instance.StopSound(m_audioID);
            UnityAudioPlayerController.instance.PlaySoundById(m_audioID, null, null, false);
            m_animation.gotoAndPlay(0);
        }

        void OnDisable()
        {
          Transmitter.instance.RemoveListener<AllPopupsDestroyedSC>(HandleSC);
          if (m_animation != null)
          {
              m_animation.stop();
              m_animation.on_stop_play -= OnAnimationStopped;
          }
          m_isAnimationPlaying = false;
          m_HadPlayedOnce = false;
        }

        IEnumerator WaitAnimationReady()
        {
            // Waits at least one frame, then polls every frame until the clip reports loaded; the
            // m_HadPlayedOnce check skips the play if one already happened in the meantime.
            yield return null;
            while(!m_animation.isLoaded)
            {
                yield return null;
            }
            if (!m_HadPlayedOnce)
            {
                PlayCharacterAnimation();
            }
        }

        private void OnCharacterAudioReady(bool success, string uniqueId)
        {
            // StartCoroutine cannot run on an inactive object, so the id is kept only when the
            // object is active in the hierarchy.
            if (success && (gameObject != null) && gameObject.activeInHierarchy)
            {
                m_audioID = uniqueId;
                StartCoroutine(WaitAnimationReady());
            }
        }

        private void OnAnimationStopped(IGAFMovieClip clip)
        {
            m_isAnimationPlaying = false;
        }

        public void HandleSC(AllPopupsDestroyedSC command)
        {
          if (waitCheckAndPlayCoroutine == null)
          {
            StartPlayingAnimationProgress();
          }
        }
    }
}
