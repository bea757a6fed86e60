/*
 * Plays a JSAnimation frame by frame. Update adds up frame time at GetFrameRate and calls Advance
 * once for each whole frame; Advance moves the frame index, wraps or stops at the end, and calls
 * Raise for completion, frame and timeline events. Raise filters the listeners added with
 * AddEventListener by type and by their parameters. GetCamera lazily creates an orthographic child
 * camera, enabled according to GraphicManager.isCameraActive, and SetRenderToTexture points that
 * camera at a texture. Initialize must run before Play has any effect; the sound flags are only
 * stored.
 */
using System;
using System.Collections.Generic;
using CYDAVIK.GraphicPlayer.V1.DataModel;
using UnityEngine;

namespace CYDAVIK.GraphicPlayer.V1.Runtime
{
    /// <summary>
    /// One loaded sprite animation: plays its frames at the animation's frame rate (looping or
    /// stopping on the last frame), raises frame, timeline and completion events, and can render
    /// into a texture through its own camera.
    /// </summary>
    public class GraphicAnimation : MonoBehaviour
    {
        /// <summary>
        /// One registration. Its parameters narrow which frame or timeline event reaches the
        /// callback.
        /// </summary>
        private class Listener
        {
            public GraphicAnimationEventParams.GraphicEventType type;
            public Action<GraphicAnimationEventResponse> callback;
            public GraphicAnimationEventParams parameters;
        }

        private readonly List<Listener> m_listeners = new List<Listener>();
        private JSAnimation m_data;
        private Camera m_camera;
        /// <summary>
        /// Seconds gathered toward the next frame. Leftover time carries over into the next Update.
        /// </summary>
        private float m_frameTime;
        private int m_currentFrame;
        private bool m_isPlaying;
        private bool m_loop;
        private bool m_soundsPaused;

        public JSAnimation data
        {
            get { return m_data; }
        }

        public void Initialize(JSAnimation animationData)
        {
            m_data = animationData;
            // Resets the position but leaves the playing and loop flags as they are.
            m_currentFrame = 0;
            m_frameTime = 0f;
        }

        public void Play()
        {
            m_isPlaying = true;
        }

        public void Stop()
        {
            m_isPlaying = false;
        }

        public bool IsPlaying()
        {
            return m_isPlaying;
        }

        public void GoToAndStop(int frame)
        {
            m_isPlaying = false;
            // Clamps into 0..totalFrames-1, and with no frames the upper bound is 0. For example,
            // with 10 frames, GoToAndStop(15) lands on frame 9.
            m_currentFrame = Mathf.Clamp(frame, 0, Mathf.Max(0, GetTotalFrames() - 1));
            m_frameTime = 0f;
        }

        public void SetLoop(bool loop)
        {
            m_loop = loop;
        }

        public int GetCurrenFrame()
        {
            return m_currentFrame;
        }

        public int GetTotalFrames()
        {
            return m_data != null ? m_data.totalFrames : 0;
        }

        public int GetFrameRate()
        {
            // Falls back to 30 when there is no data or the rate is zero or negative, so 1f /
            // GetFrameRate and GetTotalTime never divide by zero.
            return m_data != null && m_data.frameRate > 0 ? m_data.frameRate : 30;
        }

        /// <summary>
        /// Length in seconds.
        /// </summary>
        public float GetTotalTime()
        {
            // For example, 60 frames at 24 fps gives 2.5 seconds.
            return (float)GetTotalFrames() / GetFrameRate();
        }

        public Vector2 GetSize()
        {
            return m_data != null ? new Vector2(m_data.width, m_data.height) : Vector2.zero;
        }

        public Camera GetCamera()
        {
            if (m_camera == null)
            {
                var cameraObject = new GameObject("GraphicCamera");
                cameraObject.transform.SetParent(transform, false);
                m_camera = cameraObject.AddComponent<Camera>();
                m_camera.orthographic = true;
                // A new camera takes the manager's current switch; GraphicManager.SetCameraActive
                // updates cameras that already exist.
                m_camera.enabled = GraphicManager.isCameraActive;
            }
            return m_camera;
        }

        public void SetRenderToTexture(RenderTexture texture)
        {
            GetCamera().targetTexture = texture;
        }

        public void SetRenderToTexture(RenderTexture texture, int layer)
        {
            // Puts the animation on the layer and lets the camera draw only that layer, so other
            // objects stay out of the texture.
            gameObject.layer = layer;
            var camera = GetCamera();
            camera.cullingMask = 1 << layer;
            camera.targetTexture = texture;
        }

        public void AddEventListener(GraphicAnimationEventParams.GraphicEventType type, Action<GraphicAnimationEventResponse> callback, GraphicAnimationEventParams parameters = null)
        {
            m_listeners.Add(new Listener { type = type, callback = callback, parameters = parameters });
        }

        public bool soundsPaused
        {
            get { return m_soundsPaused; }
        }

        public void PauseAllSounds()
        {
            m_soundsPaused = true;
        }

        public void ResumeAllSounds()
        {
            m_soundsPaused = false;
        }

        private void Update()
        {
            // Nothing advances while stopped, before Initialize, or when there are no frames.
            if (!m_isPlaying || m_data == null || GetTotalFrames() <= 0)
            {
                return;
            }
            m_frameTime += Time.deltaTime;
            float frameLength = 1f / GetFrameRate();
            // Several frames can advance in one Update after a long frame: at 30 fps, a delta of
            // 0.1 s gives three advances. The m_isPlaying check ends the loop as soon as a
            // non-looping animation stops.
            while (m_isPlaying && m_frameTime >= frameLength)
            {
                m_frameTime -= frameLength;
                Advance();
            }
        }

        private void Advance()
        {
            // On the last frame, completion is raised first. A non-looping animation then stops on
            // that frame without a frame event, while a looping one wraps to frame 0.
            if (m_currentFrame >= GetTotalFrames() - 1)
            {
                Raise(GraphicAnimationEventParams.GraphicEventType.ANIMATION_COMPLETE_EVENT, null);
                if (!m_loop)
                {
                    m_isPlaying = false;
                    return;
                }
                m_currentFrame = 0;
            }
            else
            {
                m_currentFrame++;
            }
            // Raised for the frame just entered, so frame 0 raises this only after a wrap, not
            // when Play starts.
            Raise(GraphicAnimationEventParams.GraphicEventType.FRAME_EVENT, null);
            if (m_data.events != null)
            {
                foreach (var timelineEvent in m_data.events)
                {
                    // Every entry whose frame matches fires, so several timeline events can fire
                    // on one frame.
                    if (timelineEvent != null && timelineEvent.frame == m_currentFrame)
                    {
                        Raise(GraphicAnimationEventParams.GraphicEventType.TIMELINE_EVENT, timelineEvent.Event);
                    }
                }
            }
        }

        private void Raise(GraphicAnimationEventParams.GraphicEventType type, string eventName)
        {
            // Iterates a copy so callbacks can add listeners without breaking the loop.
            foreach (var listener in m_listeners.ToArray())
            {
                if (listener.type != type)
                {
                    continue;
                }
                // A frame listener needs parameters whose frameEventValue equals the current
                // frame; one added without parameters never fires.
                if (type == GraphicAnimationEventParams.GraphicEventType.FRAME_EVENT
                    && (listener.parameters == null || listener.parameters.frameEventValue != m_currentFrame))
                {
                    continue;
                }
                // A timeline listener without parameters receives every timeline event; one with
                // parameters receives only events with the matching name.
                if (type == GraphicAnimationEventParams.GraphicEventType.TIMELINE_EVENT
                    && listener.parameters != null && listener.parameters.timeLineEventName != eventName)
                {
                    continue;
                }
                listener.callback(new GraphicAnimationEventResponse { animation = this, eventType = type, frame = m_currentFrame, eventName = eventName });
            }
        }
    }
}
