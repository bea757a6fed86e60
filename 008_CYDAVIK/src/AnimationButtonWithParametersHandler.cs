/*
 * Plays the Animator, GAF movie clip and Spine SkeletonGraphic animations found under this button
 * when it is tapped, configured through string parameters. Awake collects the child components and
 * disables every Animator so nothing runs until the first trigger. HandleParameters reads
 * JSON-encoded values into fields. The play-with-audio flag decides the trigger: with it,
 * PlayAnimation waits for OnTappedSoundStarted; without it, PlayAnimation runs on the click
 * itself. Each Animator's restart state is captured on the first play and then refined by a
 * coroutine one frame later.
 */
using CYDAVIK.UnityAudio.V1;
using GAF.Core;
using Spine.Unity;
using UnityEngine;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Collections;


    [ButtonHandlerClass("AnimationButtonWithParameters")]
    public class AnimationButtonWithParametersHandler : ButtonWithParametersHandler
    {
        /// <summary>
        /// Parameter keys. Only the intro sequence value is used as raw text; the others are parsed
        /// as JSON.
        /// </summary>
        private const string ANIMATION_WAIT_KEY = "animation_wait";
        private const string ANIMATION_WITH_AUDIO_KEY = "animation_play_with_audio";
        private const string INTRO_SEQUENCE_KEY = "intro_sequence";
        private const string AUDIO_DELAY_KEY = "delay";

        /// <summary>
        /// These keep their defaults (false, null, 0) until a matching parameter arrives.
        /// </summary>
        private bool m_waitForAnimation;
        private bool m_playWithAudio;
        private string m_introSequence;
        private float m_delay;
        
        private Animator[] m_animators;
        private GAFMovieClip[] m_movieclips;
        private SkeletonGraphic[] m_spineAnimations;

        /// <summary>
        /// Runs parallel to m_animators, so index i belongs to animator i. A fullPathHash of 0 is
        /// the default struct value and marks a state that has not been captured yet.
        /// </summary>
        private AnimatorStateInfo[] m_stateInfo;

        protected override void Awake()
        {
            base.Awake();
            InitializeReferences();
        }

        private void InitializeReferences()
        {
            // GetComponentsInChildren returns an empty array rather than null, so each lookup runs
            // once. With no animators, m_stateInfo stays null, but the loop in PlayAnimation never
            // reads it because Length is 0.
            if (m_animators == null)
            {
                m_animators = GetComponentsInChildren<Animator>();
                if (m_animators.Length > 0)
                {
                    m_stateInfo = new AnimatorStateInfo[m_animators.Length];
                    foreach (var animator in m_animators)
                    {
                        // Disabled here and enabled in PlayAnimation, so the animators stay idle
                        // until the button triggers them.
                        animator.enabled = false; 
                    }
                }
            }
            
            if (m_movieclips == null)
            {
                m_movieclips = GetComponentsInChildren<GAFMovieClip>();
            }

            if (m_spineAnimations == null)
            {
                m_spineAnimations = GetComponentsInChildren<SkeletonGraphic>();
            }
        }

        public override void HandleParameters(Dictionary<string, string> dynamic_parameters)
        {
            base.HandleParameters(dynamic_parameters);

            if (dynamic_parameters != null)
            {
                if (dynamic_parameters.ContainsKey(ANIMATION_WITH_AUDIO_KEY))
                {
                    // The value must be JSON, such as "true" or "false". A missing key leaves the
                    // earlier value in place.
                    m_playWithAudio = JsonConvert.DeserializeObject<bool>(dynamic_parameters[ANIMATION_WITH_AUDIO_KEY]);
                }

                if (dynamic_parameters.ContainsKey(ANIMATION_WAIT_KEY))
                {
                    m_waitForAnimation = JsonConvert.DeserializeObject<bool>(dynamic_parameters[ANIMATION_WAIT_KEY]);
                }

                if (dynamic_parameters.ContainsKey(INTRO_SEQUENCE_KEY))
                {
                    m_introSequence = dynamic_parameters[INTRO_SEQUENCE_KEY];
                }

                if (dynamic_parameters.ContainsKey(AUDIO_DELAY_KEY))
                {
                    // Parsed as a JSON number, for example "1.5", and used as the Spine mix and
                    // queue time.
                    m_delay = JsonConvert.DeserializeObject<float>(dynamic_parameters[AUDIO_DELAY_KEY]);
                }
            }
        }

        public override void OnButtonClicked(GameObject sender)
        {
            base.OnButtonClicked(sender);

            // With play-with-audio set, a click does nothing here and the animation starts from
            // OnTappedSoundStarted instead.
            if (!m_playWithAudio)
            {
                PlayAnimation();
            }
        }

        protected override void OnTappedSoundStarted(string soundID)
        {
            if (m_playWithAudio)
            {
                PlayAnimation();
            }
        }

        private void PlayAnimation()
        {
            if(m_animators != null)
            {
                for (int i = 0; i < m_animators.Length; ++i)
                {
                    var animator = m_animators[i];
                    // On first play, this takes the next state as the target. The coroutine then
                    // overwrites it with the current state after one frame, and later plays
                    // restart that state.
                    if (m_stateInfo[i].fullPathHash == 0)
                    {
                        m_stateInfo[i] = animator.GetNextAnimatorStateInfo(0);
                        StartCoroutine(UpdateDefaultStates(i));
                    }
                        
                    animator.enabled = true;
                    // Restarts the stored state on layer 0 from normalized time 0.
                    animator.Play(m_stateInfo[i].fullPathHash, 0, 0f);
                }
            }

            if (m_movieclips != null)
            {
                foreach (var movieClip in m_movieclips)
                {
                    // With the wait flag set, a clip that is still playing is left alone.
                    // Otherwise it is stopped and restarted, using the intro sequence when one is
                    // given.
                    if (!m_waitForAnimation || !movieClip.isPlaying())
                    {
                        movieClip.stop();

                        if (m_introSequence != null)
                        {
                            movieClip.setSequence(m_introSequence, true);
                        }
                        movieClip.play();
                    }
                }
            }

            if (m_spineAnimations != null)
            {
                foreach (var spineAnim in m_spineAnimations)
                {
                    if (m_introSequence != null)
                    {
                        // Spine clips only react when an intro sequence is set. Track 0 mixes to
                        // empty over m_delay, and the intro is queued m_delay/2 later without
                        // looping. For example, with m_delay 1 the mix takes 1 s and the intro is
                        // queued at 0.5.
                        spineAnim.AnimationState.SetEmptyAnimation(0, m_delay);
                        spineAnim.AnimationState.AddAnimation(0, m_introSequence, false, m_delay/2f);
                    }
                }
            }
        }
        
        private IEnumerator UpdateDefaultStates(int animatorIndex)
        {
            // Waits one frame so the newly enabled animator has entered a state before it is read.
            yield return null;
            m_stateInfo[animatorIndex] = m_animators[animatorIndex].GetCurrentAnimatorStateInfo(0);
        }
    }
