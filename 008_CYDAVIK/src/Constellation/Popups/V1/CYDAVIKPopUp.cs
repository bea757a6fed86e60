/*
 * Base popup behaviour. InitializePopupDetails records the prefab name as popupType, stores the
 * args, and preloads an "open" voice clip whose id is derived from that name. OpenPopup shows
 * m_UIObject, plays the open animation, starts a coroutine that plays the clip once it has loaded,
 * and subscribes HandleSC to the native back button. ClosePopup notifies PopupManager,
 * unsubscribes, plays the close animation and disables any SwipeManager. Animation events feed
 * OnAnimationComplete; when the close animation completes, RemovePopUp either hides a persistent
 * popup or destroys it. OnDestroy releases audio under the popupType tag.
 */
using CYDAVIK.Analytics.V1;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.UnityAudio.V1;
using Constellation.Utils.V1;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using CYDAVIK.DalneTia.Popups;

namespace Constellation.Popups.V1
{
    /// <summary>
    /// Extend this class for all popups so that they are handled uniformly. The
    /// prefab names for all popups are listed in AppPopups.cs.
    /// </summary>
    [RequireComponent(typeof(Animator))]
    public class CYDAVIKPopUp : MonoBehaviour, AnimationEventSystem, ISynapseListener<NativeBackButtonPressedSC>
    {
        //Animation Constants
        protected const string POPUP_OPEN_SFX_PREFIX = "vo_popup_open_";
        /// <summary>
        /// These names must match the animator state names and the strings that animation events
        /// pass to OnAnimationComplete. Being const lets them serve as switch case labels.
        /// </summary>
        protected const string POPUP_OPEN_ANIMATION = "PopUpOpen";
        protected const string POPUP_CLOSE_ANIMATION = "PopUpClose";

        public Animator animator;
        /// <summary>
        /// Not assigned in this class. RemovePopUp reads it: when true, closing hides m_UIObject
        /// instead of destroying the popup.
        /// </summary>
        protected bool m_persistentPopup;

        [SerializeField]
        protected GameObject m_UIObject;
        [SerializeField]
        protected ViewAnalyticsEvent m_viewAnalytics;

        protected List<PopupSFX> m_popupSFX = new List<PopupSFX>();

        /// <summary>
        /// Serves as the audio tag and as the suffix of the clip id. It keeps this default until
        /// InitializePopupDetails overwrites it.
        /// </summary>
        protected string popupType = "aoflpopup";

        public bool IsPersistentPopup
        {
            get
            {
                return m_persistentPopup;
            }
        }

        protected PopUpArgs PopUpArgs
        {
            get;
            set;
        }

        // MonoBehaviour Functions

        protected virtual void Awake()
        {
            //Just grab first child if m_UIObject isnt set
            if (m_UIObject == null)
            {
                // GetComponentsInChildren includes this object's own transform at index 0, so
                // index 1 is the first descendant, inactive ones included because of the true
                // argument. With no child transform, the indexing throws.
                m_UIObject = GetComponentsInChildren<Transform>(true)[1].gameObject;
            }
        }

        protected virtual void Start()
        {
        }

        private void OnDestroy()
        {
            UnityAudioPlayerController.instance.ReleaseByTag(popupType);
        }

        // Popup Audio
        #region Popup Audio

        /// <summary>
        /// Loads all the sounds recorded in our popupSFX.
        /// </summary>
        private void PreloadPopupSFX()
        {
            // Nothing is requested when no clip has been registered.
            if (m_popupSFX.Count == 0)
            {
                return;
            }

            foreach (PopupSFX sfx in m_popupSFX)
            {
                SoundConfigParamObject soundConfig = new SoundConfigParamObject
                {
                    m_uniqueId = sfx.uniqueID,
                    m_tag = popupType,
                    m_pathToClip = sfx.pathToClip,
                    m_isPlayOnAwake = false,
                    m_groupType = AudioGroupType.CONTENT_AUDIO
                };

                // OnSoundLoaded receives the result for each clip and updates the matching list
                // entry.
                UnityAudioPlayerController.instance.PreloadSound(soundConfig, OnSoundLoaded);
            }
        }

        private void OnSoundLoaded(bool inSuccess, string inSoundID)
        {
            PopupSFX loadedSFX = null;
            foreach (PopupSFX sfx in m_popupSFX)
            {
                if (sfx.uniqueID.Equals(inSoundID))
                {
                    loadedSFX = sfx;
                    break;
                }
            }

            // Load results for ids that are not in m_popupSFX are ignored.
            if (loadedSFX == null)
            {
                return;
            }

            loadedSFX.loadState = inSuccess ? PopupSFX.LoadState.LOADED : PopupSFX.LoadState.FAILED;
        }

        /// <summary>
        /// Wait for popup's audio to resolve before playing.
        /// </summary>
        /// <param name="inPopupSfx"></param>
        /// <returns></returns>
        private IEnumerator PlaySoundOnceLoaded(PopupSFX inPopupSfx)
        {
            //Find the right popup sfx before waiting, in case it gets deleted.
            PopupSFX sfxToPlay = null;
            // The lookup is by id because OpenPopup passes a freshly built PopupSFX; only the list
            // entry is the one whose loadState OnSoundLoaded updates.
            foreach (PopupSFX sfx in m_popupSFX)
            {
                if (sfx.uniqueID.Equals(inPopupSfx.uniqueID))
                {
                    sfxToPlay = sfx;
                    break;
                }
            }

            if (sfxToPlay == null)
            {
                Debug.Log("CYDAVIKPopup: VO to play not found.");
                yield break;
            }

            //Cut this one if unsuccessful
            if (sfxToPlay.loadState == PopupSFX.LoadState.FAILED)
            {
                Debug.Log("CYDAVIKPopup: VO failed to load.");
                yield break;
            }

            // WaitUntil re-checks this condition every frame until the list entry is marked
            // LOADED.
            yield return new WaitUntil(() => sfxToPlay.loadState == PopupSFX.LoadState.LOADED);

            UnityAudioPlayerController.instance.PlaySoundById(sfxToPlay.uniqueID);
        }

        #endregion

        // PopupManager Listener
        #region PopupManager Listener

        public virtual void InitializePopupDetails(string inPrefabName, PopUpArgs popUpArgs)
        {
            popupType = inPrefabName;
            PopUpArgs = popUpArgs;

            // The id and path are built from the prefab name. For example, "ParentGateCode" gives
            // the id "vo_popup_open_ParentGateCode" and the path
            // "Audio/vo_popup_open_ParentGateCode".
            m_popupSFX.Add(new PopupSFX(POPUP_OPEN_SFX_PREFIX + popupType, "Audio/" + POPUP_OPEN_SFX_PREFIX + popupType));
            PreloadPopupSFX();
        }

        public virtual void OpenPopup()
        {
            m_UIObject.SetActive(true);
            animator.Play(POPUP_OPEN_ANIMATION);
            // This builds the same id as InitializePopupDetails. If that method has not run first,
            // the lookup finds nothing and the coroutine only logs.
            StartCoroutine(PlaySoundOnceLoaded(new PopupSFX(POPUP_OPEN_SFX_PREFIX + popupType, "Audio/" + POPUP_OPEN_SFX_PREFIX + popupType)));
            Transmitter.instance.AddListener<NativeBackButtonPressedSC>(HandleSC);
        }

        public virtual void ClosePopup()
        {
            // The manager is notified as closing starts, before the close animation finishes.
            PopupManager.Instance.OnPopupClose(this);
            Transmitter.instance.RemoveListener<NativeBackButtonPressedSC>(HandleSC);

            // The close animation's completion event later drives OnPopUpCloseAnimationComplete
            // and, from there, RemovePopUp.
            animator.Play(POPUP_CLOSE_ANIMATION);

            SwipeManager swipeManager = GetComponent<SwipeManager>();
            if (swipeManager != null)
            {
                swipeManager.enabled = false;
            }
        }

        #endregion

        // Popups use animation events to let us know when we can change popup states

        #region Animation Triggers

        public void OnAnimationComplete(string completedAnimationState)
        {
            // Any other state name is ignored.
            switch (completedAnimationState)
			{
                case POPUP_OPEN_ANIMATION:
                    {
                        OnPopUpOpenAnimationComplete();
                        break;
                    }

                case POPUP_CLOSE_ANIMATION:
				{
					OnPopUpCloseAnimationComplete();
					break;
				}
            }
        }

        protected virtual void OnPopUpOpenAnimationComplete()
        {
        }

        /// <summary>
        /// Subclass overrides that call base still get the hide-or-destroy step.
        /// </summary>
        protected virtual void OnPopUpCloseAnimationComplete()
		{
			RemovePopUp();
		}

        #endregion

        //Default action is close popup
        public virtual void HandleSC(NativeBackButtonPressedSC command)
        {
            ClosePopup();
        }

        #region Analytics

        protected void RemovePopUp()
        {
            if (m_persistentPopup)
            {
                m_UIObject.SetActive(false);
                return;
            }

            // Destroy takes effect at the end of the frame, so code after this call in the same
            // frame still runs; OnDestroy then releases the tagged audio.
            Destroy(gameObject);
        }

        protected virtual void SendAnalytics()
        {
            // The event is marked as a temporary view and is logged only when pageDetail is
            // non-empty.
            m_viewAnalytics.isTempView = true;
            if (!string.IsNullOrEmpty(m_viewAnalytics.pageDetail))
            {
                AnalyticsReceiver.instance.LogEvent(m_viewAnalytics);
            }
        }

        // Used for clicking on buttons within popup
        public void SendClickAnalytics(string linkName)
        {
            // Null or empty link names are skipped; the others are passed through
            // UtilClasses.Format before logging.
            if (!string.IsNullOrEmpty(linkName))
            {
                AnalyticsReceiver.instance.LogClickEvent(UtilClasses.Format(linkName));
            }
        }

        #endregion
    }
}
