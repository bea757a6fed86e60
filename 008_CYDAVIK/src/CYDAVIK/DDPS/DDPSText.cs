/*
 * Once the element is placed, writes m_text into a TextMeshProUGUI on the local-path transform. If
 * there is none, it uses a legacy UI Text instead, and with neither component nothing changes.
 */
using UnityEngine;
using Newtonsoft.Json;
using TMPro;

namespace CYDAVIK.DDPS
{
    [System.Serializable]
    public class DDPSText : DDPSElement
    {
        public string m_text;

        public override void Init(Transform p_prefab)
        {
            base.Init(p_prefab);

            TextMeshProUGUI text = m_localPathTransform.GetComponent<TextMeshProUGUI>();

            if(text != null)
            {
                text.text = m_text;
            }
            else
            {
                UnityEngine.UI.Text uiText = m_localPathTransform.GetComponent<UnityEngine.UI.Text>();
                if (uiText != null)
                {
                    uiText.text = m_text;
                }
            }
        }
    }
}
