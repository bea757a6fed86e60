/*
 * Drives one classroom teacher character built from a Spine skeleton and a button. Init maps a
 * voiceover request id to an index, and that index picks both the animation in SPINE_SEQUENCES and
 * the localized voice key in TEACHER_VOS; SetAudio then preloads that voice and the background
 * music. When the voice is ready, a coroutine waits one frame and plays the animation with the
 * voice. The background music is held back until the Spine Complete event marks the animation
 * finished. Init relies on Awake having already found the SkeletonGraphic, and OnDisable resets
 * the flags so that a later enable starts fresh.
 */
using CYDAVIK.UnityAudio.V1;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using Spine.Unity;
using Spine;
using Debug = UnityEngine.Debug;
using CYDAVIK.UI.V1;
using UnityEngine.Serialization;

namespace CYDAVIK.Classroom.V1
{
    public sealed class Teacher : MonoBehaviour
    {
        /// <summary>
        /// FormerlySerializedAs keeps inspector values saved under the older field name; entries
        /// must line up by index with TEACHER_VOS and TEACHER_VO_REQUESTS.
        /// </summary>
        [FormerlySerializedAs("GAF_SEQUENCES")]
        [SerializeField]
        string[] SPINE_SEQUENCES;

        [SerializeField]
        string[] TEACHER_VOS;

        /// <summary>
        /// The position of a request id here is the shared index, e.g. "CONTINUE_LESSON" is 1 and
        /// selects SPINE_SEQUENCES[1] and TEACHER_VOS[1]; values serialized in the inspector
        /// replace these defaults.
        /// </summary>
        [SerializeField]
        string[] TEACHER_VO_REQUESTS = new string[]{ "START_FIRST_LESSON", "CONTINUE_LESSON", "START_NEXT_LESSON",
            "WELCOME_START_FIRST_LESSON", "WELCOME_CONTINUE_LESSON" ,"WELCOME_START_NEXT_LESSON"};

        const string BG_AUDIO_URL = "/artwork/snd/basics/scenes/classroom/classroom_music.mp3";
        const string CHARACTER_SOUND_KEY = "character_ClassroomMain";
        const string BACKGROUND_SOUND_KEY = "background_ClassroomMain";
        const string AUDIO_CONTEXT = "ClassroomMain";
        private const string BACKGROUND_AUDIO_REQUEST_KEY = "classroom_music";

        SkeletonGraphic m_animatedObject;
        Button m_teacherButton;

        float m_animationLength;
        bool m_isReadyForTap;


        /// <summary>
        /// Stays empty until OnCharacterAudioReady stores the preloaded id, and while it is empty
        /// PlayCharacterAnimation returns without doing anything.
        /// </summary>
        string m_teacherAudioID = string.Empty;
        string m_teacherVORequestID = string.Empty;
        int m_currentAudioIndex;
        Collider m_topLevelCollider;

        /// <summary>
        /// Set when an animation starts and cleared by the Complete handler, so taps during
        /// playback are ignored.
        /// </summary>
        bool m_isAnimationPlaying;

        /// <summary>
        /// Gate for the background music: WaitAnimationFinished polls it until the first animation
        /// completes.
        /// </summary>
        bool m_isAnimationFinished;

        TeacherManager.TeacherType m_teacherType;
        public TeacherManager.TeacherType TeacherType => m_teacherType;


        /// <summary>
        /// After the first play this blocks new preloads in SetAudio and auto-play in
        /// WaitAnimationReady; taps still play because PlayCharacterAnimation does not check it.
        /// </summary>
        bool m_HadPlayedOnce;
        #region public framework

        /// <summary>
        /// The index must be chosen before SetAudio, which reads TEACHER_VOS[m_currentAudioIndex];
        /// the empty animation on track 0 clears any leftover pose.
        /// </summary>
        public void Init (string voRequestId)
		{
			m_teacherVORequestID = voRequestId;
			m_currentAudioIndex = SelectAudio();
			m_animatedObject.AnimationState.SetEmptyAnimation (0, 0f);
			SetAudio();
		}

        /// <summary>
        /// The type is assigned after the base Init has run, so it still holds its previous value
        /// while the audio is being set up.
        /// </summary>
        public void Init(string voRequestId,TeacherManager.TeacherType teacherType)
        {
            Init(voRequestId);
            m_teacherType = teacherType;
        }
        #endregion

        #region lifecycle
        void Awake ()
		{
            m_animatedObject = gameObject.GetComponent<SkeletonGraphic>();

            if (m_animatedObject == null)
            {
                Debug.LogError(string.Format("<color=#{0}>{1}</color>", ("00faff"), ("Could not find spine clip for Ms. Jones")));
            }
            m_teacherButton = gameObject.GetComponent<Button> ();
			if (m_teacherButton == null) {
				Debug.LogError (string.Format ("<color=#{0}>{1}</color>", ("00faff"), ("Could not find button for Ms. Jones")));
			}
		}

		/// <summary>
		/// Handlers are added here and removed in OnDisable, so each enable cycle holds exactly one
		/// subscription.
		/// </summary>
		void OnEnable()
		{
			m_isReadyForTap = false;
			if (m_animatedObject != null)
			{
				m_animatedObject.AnimationState.Complete += AnimationState_Complete;
			}
			if (m_teacherButton != null)
			{
				m_teacherButton.onClick.AddListener(OnTeacherClick);
			}
		}

        /// <summary>
        /// Both preloads report back through callbacks. With no audio player instance nothing is
        /// requested, m_teacherAudioID stays empty, and taps do nothing.
        /// </summary>
        void SetAudio()
        {
            //Character audio

            if (UnityAudioPlayerLocalized.instance != null && !m_HadPlayedOnce)
            {
                SoundConfigParamObject m_characterAudioParam = new SoundConfigParamObject()
                {
                    m_groupType = AudioGroupType.CONTENT_AUDIO,
                    m_localizedKey = TEACHER_VOS[m_currentAudioIndex],
                    m_localizationContext = AUDIO_CONTEXT,
                };
                UnityAudioPlayerLocalized.instance.PreloadSound(m_characterAudioParam, OnCharacterAudioReady);


                SoundConfigParamObject m_bgAudioParam = new SoundConfigParamObject()
                {
                    m_groupType = AudioGroupType.BACKGROUND_AUDIO,
                    m_localizedKey = BACKGROUND_AUDIO_REQUEST_KEY,
                    m_localizationContext = AUDIO_CONTEXT,
                };
                UnityAudioPlayerLocalized.instance.PreloadSound(m_bgAudioParam, OnBGAudioReady);

            }
        }

        /// <summary>
        /// Linear search of the request ids, e.g. "WELCOME_CONTINUE_LESSON" returns 4. A null or
        /// empty array returns 0 silently, and an id that is not found logs an error and also
        /// returns 0.
        /// </summary>
        int SelectAudio()
        {
            if(TEACHER_VO_REQUESTS == null || TEACHER_VO_REQUESTS.Length == 0)
            {
                return 0;
            }
            for (int i = 0; i < TEACHER_VO_REQUESTS.Length; i++)
            {
                if (m_teacherVORequestID == TEACHER_VO_REQUESTS[i])
                    return i;
            }

            Debug.LogError($"Voiceover does not exist for voiceover request {m_teacherVORequestID} on teacher {gameObject.name}. Defaulting to {0}");

            return 0;
        }

        #endregion

        #region public interfaces

        public void PlayCharacterAnimation ()
		{
			// Play needs a loaded voice id, an active grandparent object and no animation already
			// running; transform.parent.parent assumes at least two ancestors.
			if(m_teacherAudioID == string.Empty || transform.parent.parent.gameObject.activeSelf != true || m_isAnimationPlaying == true)
            {
                return;
            }
            m_HadPlayedOnce = true;
            m_isAnimationPlaying = true;
			// Looping is off, so the Complete event fires once at the end and clears
			// m_isAnimationPlaying.
			m_animatedObject.AnimationState.SetAnimation (0, SPINE_SEQUENCES[m_currentAudioIndex], false);
			// Stopping first restarts the voice from the beginning instead of layering a second
			// copy over it.
			UnityAudioPlayerController.instance.StopSound (m_teacherAudioID);
			UnityAudioPlayerController.instance.PlaySoundById (m_teacherAudioID, null, null, false);
			m_isReadyForTap = true;			
		}
		#endregion
        #region handlers

        void OnDisable()
        {
			if (m_animatedObject != null)
			{
				m_animatedObject.AnimationState.SetEmptyAnimation (0, 0f);
				m_animatedObject.AnimationState.Complete -= AnimationState_Complete;
			}
			if (m_teacherButton != null)
			{
				// RemoveAllListeners drops every runtime listener on the button, not only
				// OnTeacherClick.
				m_teacherButton.onClick.RemoveAllListeners();
			}
            m_isAnimationPlaying = false;
            m_isAnimationFinished = false;
            m_HadPlayedOnce = false;
			if (UnityAudioPlayerController.instance != null)
			{
				UnityAudioPlayerController.instance.StopSound (CHARACTER_SOUND_KEY);
				UnityAudioPlayerController.instance.StopSound (BACKGROUND_SOUND_KEY);
			}
        }

        public void CleanTeacherGAF()
        {

        }

        /// <summary>
        /// Waits one frame before auto-playing, and skips the play if a tap has already played the
        /// animation in the meantime.
        /// </summary>
        IEnumerator WaitAnimationReady()
        {
            yield return null;
            if (!m_HadPlayedOnce)
            {
                PlayCharacterAnimation();
            }

        }

        #endregion

        #region callbacks

        /// <summary>
        /// Results that arrive after the object is deactivated are ignored, since StartCoroutine
        /// needs an active object.
        /// </summary>
        void OnCharacterAudioReady(bool success, string uniqueId)
		{
			if (success && gameObject != null && gameObject.activeInHierarchy == true)
			{
				m_teacherAudioID = uniqueId;
				StartCoroutine(WaitAnimationReady());
            }

        }

        void AnimationState_Complete(TrackEntry trackEntry)
        {
            m_isAnimationPlaying = false;
            m_isAnimationFinished = true;

        }


        void OnTeacherClick()
        {

            if (m_animatedObject != null)
            {
                PlayCharacterAnimation();
            }

		}


        /// <summary>
        /// If the animation has already finished, the music starts at once unless it is already
        /// playing; otherwise a coroutine waits for the finish.
        /// </summary>
        void OnBGAudioReady(bool success, string uniqueId)
        {
            if (success && gameObject.activeInHierarchy == true)
            {
                if(m_isAnimationFinished == true)
                {
                    if (uniqueId != string.Empty && !UnityAudioPlayerController.instance.IsPlaying(uniqueId))
                    {
                        UnityAudioPlayerController.instance.PlaySoundById(uniqueId, null, null, false);
                    }
                }
                else
                {
                    StartCoroutine(WaitAnimationFinished(uniqueId));
                }
             
            }
        }

        bool MatchesBackground(string str)
        {
            return str == BACKGROUND_SOUND_KEY;
        }

        /// <summary>
        /// Checks the flag once per frame and starts the music on the first frame after the
        /// Complete event.
        /// </summary>
        IEnumerator WaitAnimationFinished(string uniqueId)
        {
            while(m_isAnimationFinished == false)
            {
                yield return null;
            }

            if (uniqueId != string.Empty && !UnityAudioPlayerController.instance.IsPlaying(uniqueId))
            {
                UnityAudioPlayerController.instance.PlaySoundById(uniqueId, null, null, false);
            }
        }
        #endregion

    }
}
