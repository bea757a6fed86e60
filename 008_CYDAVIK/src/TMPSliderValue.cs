/*
 * Shows the Slider's value as percent text on this GameObject's TextMeshProUGUI; for example, 42
 * gives "42%". OnValueChanged does nothing until both references exist.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using TMPro;

public class TMPSliderValue : MonoBehaviour
{
    //-----------------------------
    //Editor Fields
    [SerializeField]
    private Slider m_slider;

    private TextMeshProUGUI m_text;

    //-----------------------------
    private void Awake()
    {
        m_text = GetComponent<TextMeshProUGUI>();
    }

    public void OnValueChanged()
    {
        if(m_slider != null && m_text != null)
        {
            m_text.text = m_slider.value.ToString() + "%";
        }
    }

}
