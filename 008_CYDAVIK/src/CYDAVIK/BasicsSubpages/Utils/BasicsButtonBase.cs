/*
 * Base button behaviour shared by the Basics buttons. The pointer handlers record when a press
 * began, toggle an optional "glow" child and call overridable scale animations. Subclasses poll
 * m_pressed, m_pressBegin and m_rollOverState in Update to decide when a held press becomes a
 * rollover and call PlayAudio. PlayAudio restarts a coroutine that plays the hover sound named by
 * the sibling UIItemCell. The localization context used is the landing page's asset key when the
 * button sits under it, and "BasicsSubpages" otherwise.
 */
namespace CYDAVIK.BasicsSubpages.Utils
{
    using UnityEngine;
    using UnityEngine.EventSystems;

    public class BasicsButtonBase : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerExitHandler
    {
        /// <summary>
        /// Seconds a press must be held before subclasses treat it as a rollover and play the hover
        /// sound.
        /// </summary>
        protected const float MAX_TAP_DURATION = 0.5f;

        /// <summary>
        /// Measured with Time.timeSinceLevelLoad, so subclasses compare against the same clock.
        /// </summary>
        protected float m_pressBegin;

        protected bool m_pressed;
        /// <summary>
        /// Cleared on every press down and set by subclasses once the sound has played, so the
        /// sound plays at most once per press.
        /// </summary>
        protected bool m_rollOverState;
        private GameObject m_glow;
        private Coroutine m_coroutine = null;

        private bool m_playOnAwake;
		private string m_audioPath;
		private string m_uniqueID;

        public bool RollOverState
        {
            get { return m_rollOverState; }
        }


        public void Awake()
        {
            m_pressed = false;
            m_rollOverState = false;

            // Transform.Find with a plain name searches direct children only; the glow is optional
            // and skipped when absent.
            Transform t = gameObject.transform.Find("glow");

            if (t != null)
            {
                m_glow = t.gameObject;
            }
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            m_pressBegin = Time.timeSinceLevelLoad;
            m_pressed = true;
            m_rollOverState = false;

            if (m_glow != null)
            {
                m_glow.SetActive(true);
            }

            AnimateButtonOnDown();
        }


        public void OnPointerUp(PointerEventData eventData)
        {
            if (m_pressed)
            {
                m_pressed = false;
            }

            if (m_glow != null)
            {
                m_glow.SetActive(false);
            }

            AnimateButtonOnUp();
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            // Leaving the button ends the held press so subclasses stop counting toward a
            // rollover. The glow and scale are only reset in OnPointerUp.
            m_pressed = false;
        }

        protected virtual void AnimateButtonOnDown()
        {
            // Enlarges the button by 8% on both axes while pressed; subclasses can override this.
            GetComponent<RectTransform>().localScale = new Vector3(1.08f, 1.08f, 1.0f);
        }
        protected virtual void AnimateButtonOnUp()
        {
            GetComponent<RectTransform>().localScale = new Vector3(1.0f, 1.0f, 1.0f);
        }

        public virtual void Update()
        {
        }


		public void PlayAudio()
		{
			// Any running playback coroutine is stopped first, so repeated calls restart playback
			// rather than stacking it.
			if(m_coroutine != null)
			{
				StopCoroutine(m_coroutine);
				m_coroutine = null;
			}

			m_coroutine = StartCoroutine(StartPlaySoundUnity());
		}

		System.Collections.IEnumerator StartPlaySoundUnity()
		{

			// Requires a UIItemCell on the same object, since its subSoundHover names the sound.
			UIItemCell myUIItemCell = gameObject.transform.GetComponent<UIItemCell>();

			string szSoundHover = myUIItemCell.subSoundHover;

			// We verify that content dont contains the extension, if it does we
			// remove it. 
			if(szSoundHover.Contains(".mp3"))
			{
				// Example: "hello.mp3" becomes "hello". Replace removes every occurrence of
				// ".mp3".
				szSoundHover = szSoundHover.Replace(".mp3",string.Empty);
			}
			
			string szLocalizationContext = string.Empty;

			szLocalizationContext = "BasicsSubpages";
			BasicsLandingPage.MonoMVC.V1.BasicLandingPageManagerMVC basicMainPage =
				gameObject.transform.GetComponentInParent<CYDAVIK.BasicsLandingPage.MonoMVC.V1.BasicLandingPageManagerMVC>();
			// The parent lookup means buttons under the landing page use "BasicMainMenu" as
			// context, while all others keep "BasicsSubpages".
			if(basicMainPage != null)
			{
				szLocalizationContext = basicMainPage.GetAssetKey();
			}


			// Content audio is silenced before the hover sound starts on the rollover group.
			CYDAVIK.UnityAudio.V1.UnityAudioPlayerController.instance.StopAllSounds(CYDAVIK.UnityAudio.V1.AudioGroupType.CONTENT_AUDIO);
			CYDAVIK.UnityAudio.V1.SoundConfigParamObject po = new CYDAVIK.UnityAudio.V1.SoundConfigParamObject(); 
            po.m_localizedKey = szSoundHover;
            po.m_localizationContext = szLocalizationContext;
            po.m_groupType = CYDAVIK.UnityAudio.V1.AudioGroupType.ROLLOVER_AUDIO;
            
            CYDAVIK.UnityAudio.V1.UnityAudioPlayerLocalized.instance.PlaySound(po);
			

			yield return null;
		}

        /// <summary>
        /// Stops the coroutine, any local AudioSource, and the controller sound whose unique id is
        /// the raw subSoundHover value.
        /// </summary>
        private void Stop()
		{            
			if (m_coroutine != null)
			{
				StopCoroutine(m_coroutine);
				m_coroutine = null;
			}

			if (gameObject.GetComponent<AudioSource>())
			{
				AudioSource _audioSource = gameObject.GetComponent<AudioSource>();
				_audioSource.Stop();
			}

            CYDAVIK.UnityAudio.V1.SoundConfigParamObject po = new CYDAVIK.UnityAudio.V1.SoundConfigParamObject(); 
            po.m_uniqueId = gameObject.GetComponent<UIItemCell>().subSoundHover;
            
            CYDAVIK.UnityAudio.V1.UnityAudioPlayerController.instance.StopSound(po);
        }

	    /// <summary>
	    /// Plays only when the play-on-awake flag is set and the button is still pressed. The flag
	    /// is cleared first, so this can fire at most once per time it is set.
	    /// </summary>
	    private void OnPlaySound(string uniqueId)
	    {
	        if (m_playOnAwake)
	        {
	            m_playOnAwake = false;

	            if (m_pressed)
	            {
	                PlayAudio();
	            }
	        }
	        
            Debug.Log("OnPlaySound, uniqueId = " + uniqueId);
	    }
    }
}
