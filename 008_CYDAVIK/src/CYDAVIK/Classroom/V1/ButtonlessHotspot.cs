/*
 * Fades an image between a hidden color and a shown color in response to the press and release
 * events of a MouseEventNotifier. Those events only flip a visibility flag. Each frame, Update
 * moves a 0–1 blend value toward that flag and recolors the image from it.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.Classroom.V1
{
    public class ButtonlessHotspot : MonoBehaviour
    {
        [SerializeField] private MouseEventNotifier m_notifier;
        [SerializeField] private Image m_hotspot;
        private bool m_isVisible;
        private float m_visiblePercent;
        [SerializeField] private Color m_shownColor = Color.white;
        [SerializeField] private Color m_hiddenColor = Color.clear;
        [SerializeField] private float m_fadeDuration = 0.1f;

        private void OnEnable()
        {
            m_notifier.OnDownEvents += ShowHotspot;
            m_notifier.OnUpEvents += HideHotspot;
        }

        private void OnDisable()
        {
            m_notifier.OnDownEvents -= ShowHotspot;
            m_notifier.OnUpEvents -= HideHotspot;
        }

        private void Update()
        {
            float target;
            float dt;

            if (m_isVisible)
            {
                target = 1f;
                // The step is the fraction of the fade covered this frame: with the default 0.1 s
                // duration at 60 fps (deltaTime about 0.0167) it is about 0.167, so a full fade
                // takes about six frames.
                dt = Time.deltaTime / m_fadeDuration;
            }
            else
            {
                target = 0f;
                dt = -Time.deltaTime / m_fadeDuration;
            }

            // Clamp01 lands exactly on 0 or 1, so this exact comparison stops recoloring once the
            // fade completes. At startup the value is already 0 and the flag false, so the image
            // keeps its editor color until the first press.
            if (m_visiblePercent != target)
            {
                m_visiblePercent = Mathf.Clamp01(m_visiblePercent + dt);
                m_hotspot.color = Color.Lerp(m_hiddenColor, m_shownColor, m_visiblePercent);
            }


        }

        private void ShowHotspot()
        {
            m_isVisible = true;
        }

        private void HideHotspot()
        {
            m_isVisible = false;
        }
    }
}
