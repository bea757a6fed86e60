/*
 * One tile in the Just For Me scroll list. Init copies the payload's icon, label text and sound
 * into button info and passes it to the base Init. It then sets an optional completion toggle from
 * the payload's completed flag. ConnectComponents finds the icon and label under the
 * "ActivityContainer" child.
 */
using CYDAVIK.Pages.V1;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.JustForMe.V1
{
    public class JustForMeActivity : ScrollingActivityButton<JustForMeActivityPayload>
    {
        public void Init(JustForMeActivityPayload payload)
        {
            ActivityButtonInfo<JustForMeActivityPayload> info = new ActivityButtonInfo<JustForMeActivityPayload>();
            // When called from JustForMePage, m_icon has already been rewritten to a full URL.
            info.m_fullIconUrl = payload.m_icon;
            info.m_labelText = payload.m_icontext;
            info.m_fullSoundUrl = payload.m_sound;
            info.m_info = payload;

            Init(info);

            HandleCheckbox(payload.m_activity_completed);
        }

        protected override void ConnectComponents()
        {
            base.ConnectComponents();
            m_objectRoot = transform.Find("ActivityContainer").gameObject;
            m_buttonImage = m_objectRoot.transform.Find("Icon").GetComponent<Image>();
            m_label = m_objectRoot.transform.Find("Label").GetComponent<TextMeshProUGUI>();
        }

        protected void HandleCheckbox(bool complete)
        {
            // Relies on m_objectRoot having been set by ConnectComponents.
            Transform checkToggle = m_objectRoot.transform.Find("CheckToggle");

            // A tile without a "CheckToggle" child simply shows no completion state.
            if (checkToggle != null)
            {
                checkToggle.GetComponent<Toggle>().isOn = complete;
            }
        }
    }
}
