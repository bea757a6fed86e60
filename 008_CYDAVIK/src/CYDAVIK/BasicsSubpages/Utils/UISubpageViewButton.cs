/*
 * Subpage view button that plays its rollover sound once per press, after the press has been held
 * for MAX_TAP_DURATION without release or exit.
 */
using CYDAVIK.BasicsSubpages.Utils;
using CYDAVIK.UnityAudio.V1;
using CYDAVIK.WebServices.V1;
using CYDAVIK.BasicsLandingPage.MonoMVC.V1;

using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace CYDAVIK.BasicsSubpages.Utils
{
    public class UISubpageViewButton : BasicsButtonBase
    {
        public override void Update()
        {
            if (m_pressed && !m_rollOverState)
            {
                // Example: pressed at 10.0 s, the sound plays on the first frame at or after 10.5
                // s.
                if (Time.timeSinceLevelLoad - m_pressBegin >= MAX_TAP_DURATION)
                {
                    m_rollOverState = true;
                    PlayAudio();
                }
            }
        }
    }
}
