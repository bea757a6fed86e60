/*
 * On Awake, uses DOTween to move the Slider on this object from its current value to m_targetValue
 * over m_duration seconds. AnimateSliderTween can be called again later, but it relies on Awake
 * having found a Slider.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class SliderTween : MonoBehaviour
{
    [SerializeField]
    private Ease m_easeType;
    [SerializeField]
    private float m_targetValue;
    [SerializeField]
    private float m_duration = 1;
    private Slider m_slider;

    private void Awake()
    {
        m_slider = GetComponent<Slider>();

        if (m_slider != null)
        {
            AnimateSliderTween();
        }
    }

    public void AnimateSliderTween()
    {
        m_slider.DOValue(m_targetValue, m_duration);
    }
}
