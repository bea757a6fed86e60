/*
 * Button that, once held for MAX_TAP_DURATION (0.5 s) without release or exit, plays its rollover
 * sound once per press.
 */
namespace CYDAVIK.BasicsSubpages.Utils
{
    using UnityEngine;
    using UnityEngine.SceneManagement;
    using UnityEngine.Events;
    using UnityEngine.EventSystems;

    public class BasicsDynamicButton : BasicsButtonBase
    {
        public override void Update()
        {
            if (m_pressed && !m_rollOverState)
            {
                if (Time.timeSinceLevelLoad - m_pressBegin >= MAX_TAP_DURATION)
                {
                    m_rollOverState = true;
                    PlayAudio();
                }
            }
        }
    }
}
