/*
 * Animates a button's children when the button is tapped. Awake caches every child Animator and
 * GAFMovieClip and disables the animators so nothing moves until a tap. A click sends analytics
 * and asks the audio controller to play the sound with this object's name, handing it
 * StartAnimation together with a result callback. If that callback reports failure, the animation
 * is started directly without sound. Each animator remembers its default state, captured on the
 * first trigger, so later taps restart that state from its beginning.
 */
using CYDAVIK.UnityAudio.V1;
using static CYDAVIK.UnityAudio.V1.Sound2D;
using System.Collections;
using UnityEngine;
using GAF.Core;
using UnityEngine.EventSystems;

namespace CYDAVIK.DalneTia.ToddlerTime
{
    [ButtonHandlerClass("AnimationTrigger")]
    public class AnimationTriggerButtonHandler : ButtonHandlerAdditionalContentParametersHandler
    {
        private Animator[] m_animators;
        private GAFMovieClip[] m_movieclips;
        /// <summary>
        /// One entry per animator, at the same index; a fullPathHash of zero means the default
        /// state has not been captured yet.
        /// </summary>
        private AnimatorStateInfo[] m_stateInfo;

        protected override void Awake()
        {
            base.Awake();

            // The null checks keep a second Awake call from collecting the components again.
            if(m_animators == null)
            {
                // collect all the animators
                m_animators = GetComponentsInChildren<Animator>();

                if (m_animators.Length > 0)
                {
                    // initialize to empty
                    m_stateInfo = new AnimatorStateInfo[m_animators.Length];

                    // disable all animators
                    foreach (Animator anim in m_animators)
                    {
                        // Disabled here and enabled again in StartAnimation, so animations only
                        // play after a tap.
                        anim.enabled = false;
                    }
                }
            }
            
            // collect all movieclips
            if (m_movieclips == null)
            {
                m_movieclips = GetComponentsInChildren<GAFMovieClip>();
            }
        }

        /// <summary>
        /// Waits one frame after the animator is enabled, then stores its current state over the
        /// earlier guess.
        /// </summary>
        IEnumerator UpdateDefaultStates(int animatorIndex)
        {
            yield return null;

            // update the state as you only have access to the NEXT state not the current state
            m_stateInfo[animatorIndex] = m_animators[animatorIndex].GetCurrentAnimatorStateInfo(0);
        }

        /// <summary>
        /// Only failure is handled here; on failure StartAnimation gets a null id, which it
        /// ignores.
        /// </summary>
        void OnPlayRequestCallback(bool success, string uniqueId )
        {
            if(success == false)
            {
                StartAnimation(null);
            }
        }

        void StartAnimation(string uniqueId)
        {

            if (m_animators != null)
            {
                for(int i = 0 ; i < m_animators.Length ; ++i)
                {
                    Animator anim = m_animators[i];

                    // On the first trigger, the state is not known yet: the next state is used for
                    // now, and the coroutine replaces it a frame later.
                    if(m_stateInfo[i].fullPathHash == 0)
                    {
                        m_stateInfo[i] = anim.GetNextAnimatorStateInfo(0);
                        StartCoroutine(UpdateDefaultStates(i));
                    }

                    // enable
                    anim.enabled = true;

                    // AND ALSO PLAY THE DEFAULT 
                    anim.Play(m_stateInfo[i].fullPathHash, 0 /*layer*/, 0.0f /*startTime*/);
                }
            }
            else
            {
                Debug.Log("No animators on " + this.name + " button");

            }

            if (m_movieclips != null)
            {
                foreach (GAFMovieClip movieclip in m_movieclips)
                {
                    // ALWAYS STOP THEN PLAY
                    movieclip.stop();
                    movieclip.play();
                }
            }
            else
            {
                Debug.Log("No movieclips on " + this.name + " button");

            }
        }

        /// <summary>
        /// Analytics are sent before the sound request, on every click.
        /// </summary>
        public override void OnButtonClicked(GameObject sender)
        {
            SendClickAnalytics();

            // The sound id is this GameObject's name, so the name must match a sound that the
            // audio controller has registered.
            UnityAudioPlayerController.instance.PlaySoundById(base.name , StartAnimation, OnPlayRequestCallback);
        }
    }

}
