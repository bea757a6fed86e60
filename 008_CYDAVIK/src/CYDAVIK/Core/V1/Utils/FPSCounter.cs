/*
 * Shows a smoothed frame rate and frame time in a UI Text label, refreshed at a fixed interval
 * rather than every frame. Each Update folds the frame's duration into an exponential moving
 * average and counts down the interval. When the interval runs out, the label gets an "FPS" line
 * and an "MS" line and is colored by the frame rate.
 */
using UnityEngine;
using UnityEngine.UI;

using System.Text;

namespace CYDAVIK.Core.V1.Utils
{
    public class FPSCounter : MonoBehaviour
    {
        private float m_deltaTime = 0.0f;
        /// <summary>
        /// Starts at zero, so the label is written on the first Update.
        /// </summary>
        private float m_timeLeft;

        [SerializeField]
        private Text m_fpsLabel;

        [SerializeField]
        private float m_updateInterval = 0.5f;

        private void OnAwake()
        {
            if(m_fpsLabel == null)
            {
                Debug.LogError("FPS Label reference not set! GameObject: " + this.name);
            }

            m_deltaTime = 0f;
        }
        
        void Update()
        {
            // Moves the average 10% of the way toward the latest frame time; an average of 0.016 s
            // and a 0.026 s frame give 0.017 s.
            m_deltaTime += (Time.deltaTime - m_deltaTime) * 0.1f;

            m_timeLeft -= Time.deltaTime;

            if ((m_fpsLabel != null) && (m_timeLeft <= 0.0f))
            {
                StringBuilder _sb = new StringBuilder("FPS: ");
                float fps = 1.0f / m_deltaTime;
                float msec = m_deltaTime * 1000.0f;
                _sb.AppendLine(fps.ToString("F2"));
                _sb.Append("MS: "+msec.ToString("F2"));

                m_fpsLabel.text = _sb.ToString();

                // Red below 10 fps, yellow from 10 up to 30, green at 30 and above.
                if(fps < 10)
                {
                    m_fpsLabel.color = Color.red;
                }
                else if(fps < 30)
                {
                    m_fpsLabel.color = Color.yellow;
                }
                else
                {
                    m_fpsLabel.color = Color.green;
                }

                m_timeLeft = m_updateInterval;
            }
        }
    }
}
