/*
 * A demo MonoBehaviour that drives GraphicManager from UI callbacks. Start initializes the
 * manager, turns its camera off, loads one test animation into a RenderTexture, and registers
 * listeners for completion and for frame 12. The anim field holds the most recently loaded
 * animation, and every button handler acts on that one. Update copies its current frame into the
 * input field while it plays.
 */
using System;
using CYDAVIK.GraphicPlayer.V1.Runtime;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

namespace CYDAVIK.GraphicPlayer.V1.Example
{
    public class Main : MonoBehaviour
    {
        public InputField m_currentFrameTextfield;
        public RenderTexture m_renderTexture;
        
        private GraphicAnimation anim;

        /// <summary>
        /// Resource paths for the random and batch loaders. OnAddNewAnimationClick indexes this
        /// array with Random.Range(0,5), so it needs at least five entries.
        /// </summary>
        private string[] animations = {
            "TestAnimations/carnivalacts_aff1/carnivalacts_aff1",
            "TestAnimations/tchr_caucasian_classroom3_test/tchr_caucasian_classroom3_test",
            "TestAnimations/bongosbongobeats_affirmations_03/bongosbongobeats_affirmations_03",
            "TestAnimations/spk_test_16frame/spk_test_16frame",
            "TestAnimations/spk_test_16frame_3/spk_test_16frame_3"
        };
        
        public void Start()
        {
            var animationPath = "TestAnimations/spk_test_16frame_3/spk_test_16frame_3";

            GraphicManager.Initialize(8);
            GraphicManager.SetCameraActive(false);
            
            anim = GraphicManager.LoadAnimation(animationPath);
            anim.SetRenderToTexture(m_renderTexture);
            
            anim.AddEventListener(GraphicAnimationEventParams.GraphicEventType.ANIMATION_COMPLETE_EVENT,
                finishAnimationCallback);

            // A frame listener takes its target frame from frameEventValue, which is 12 here.
            var frame12EventParams = new GraphicAnimationEventParams();
            frame12EventParams.frameEventValue = 12;
            anim.AddEventListener(GraphicAnimationEventParams.GraphicEventType.FRAME_EVENT, frame12Callback,
                frame12EventParams);

            var eventFromToolEventParams = new GraphicAnimationEventParams();
            eventFromToolEventParams.timeLineEventName = "test_event";
        }

        private void frame12Callback(GraphicAnimationEventResponse p_eventObject)
        {
            Debug.Log("frame12Callback");
        }
        
        private void finishAnimationCallback(GraphicAnimationEventResponse p_eventObject)
        {
            Debug.Log("AnimCompleted");
        }

        private void eventFromToolCallback(GraphicAnimationEventResponse p_eventObject)
        {
            Debug.Log("eventFromToolCallback");
        }

        public void Update()
        {
            // The field is written only while IsPlaying is true, so after a stop it keeps the last
            // value shown.
            if (anim != null  && anim.IsPlaying())
            {
                m_currentFrameTextfield.text = anim.GetCurrenFrame().ToString();
            }
        }

        public void OnPlayClick()
        {
            anim.Play();
        }
        
        /// <summary>
        /// Calls Stop on the current animation.
        /// </summary>
        public void OnPauseClick()
        {
            anim.Stop();
        }

        public void OnClearAllClick()
        {
            Debug.Log("OnClearAllClick");
            GraphicManager.ClearAll();
        }
        
        public void OnAddNewAnimationClick()
        {
            Debug.Log("OnAddNewAnimationClick");
            // The int overload of Random.Range excludes its maximum, so the index runs from 0 to
            // 4. The previous animation stays loaded, and only the reference moves to the new one.
            var animationPath = animations[Random.Range(0,5)];
            anim = GraphicManager.LoadAnimation(animationPath);
            anim.SetRenderToTexture(m_renderTexture);
        }
        
        public void OnLoadBatchClick()
        {
            Debug.Log("OnLoadBatchClick");
            // Keeps the first result of the batch as anim. Unlike the single loaders, it sets no
            // render texture.
            var animationsResonse = GraphicManager.LoadBatch(animations);
            anim = animationsResonse[0];
            Debug.Log("OnLoadBatchClick, animationsResponse  = " + animationsResonse);
        }

        public void OnChangeCurrentFrame(string p_currentFrame)
        {
            // Reads the input field text rather than the p_currentFrame argument, and converts it
            // with the ToInt extension.
            Debug.Log("OnChangeCurrentFrame, m_currentFrameTextfield.text.ToInt() = "+m_currentFrameTextfield.text.ToInt());
            if (anim != null)
            {
                anim.GoToAndStop(m_currentFrameTextfield.text.ToInt());
            }
        }

        public void OnPauseSoundsClick()
        {
            Debug.Log("OnPauseSoundsClick");
            if (anim != null)
            {
                anim.PauseAllSounds();
            }
        }

        public void OnResumeSoundsClick()
        {
            Debug.Log("OnResumeSoundsClick");
            if (anim != null)
            {
                anim.ResumeAllSounds();
            }
        }

        public void OnDestroyLastAnimation()
        {
            if (anim != null)
            {
                GraphicManager.DestroyAnimation(anim);
            }
        }

        /// <summary>
        /// Clears only the loop flag and makes no Stop call.
        /// </summary>
        public void OnStopLoop()
        {
            if (anim != null)
            {
                anim.SetLoop(false);
            }
        }
    }
}
