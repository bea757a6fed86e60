using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// Custom slider that can have its value passed by animations. 
/// </summary>
public class AnimatableSlider : MonoBehaviour
{
    [Serializable]
    public class SliderEvent : UnityEngine.Events.UnityEvent<float> { }

    // Event delegates triggered when the value changes.
    [HideInInspector]
    [SerializeField]
    protected SliderEvent m_OnValueChanged;

    // Minimum value that the slider can be
    [SerializeField]
    protected float m_MinValue = 0;

    // Maximum value that the slider can be
    [SerializeField]
    protected float m_MaxValue;

    // Current position of the slider that can be passed by animation
    [HideInInspector]
    [SerializeField]
    protected float m_Value;

    public virtual float Value { get { return m_Value; } set { Set(value); } }

    /// <summary>
    /// Unity calls this after an animation writes m_Value directly, which bypasses Set. The clamp
    /// and the event are applied here instead, and the event fires even when the value is
    /// unchanged.
    /// </summary>
    protected void OnDidApplyAnimationProperties()
    {
        m_Value = ClampValue(m_Value); // check to make sure value is within bounds passed by editor
        m_OnValueChanged.Invoke(m_Value); // Invoke change on UI registered user event
    }

    /// <summary>
    /// When user adjusts slider, this function is invoked to clamp the new position and invoke events on 
    /// UI objects to change their position.
    /// </summary>
    /// <param name="input">float value the user has changed the slider position to.</param>
    protected virtual void Set(float input)
    {
        float newValue = ClampValue(input);
        // Exact equality after clamping means repeated or out-of-range writes at a bound raise no
        // event.
        if (m_Value == newValue) // check for any change
        {
            return;
        }

        m_Value = newValue;     // adjust new value
        if (m_OnValueChanged != null)
        {
            m_OnValueChanged.Invoke(m_Value);   // Invoke change on UI registered user event
        }
    }

    /// <summary>
    /// Force input float to be within bounds designated by editor.
    /// </summary>
    /// <param name="input">float value to constrain.</param>
    /// <returns></returns>
    protected float ClampValue(float input)
    {
        // With min 0 and max 10, an input of 12 gives 10. With the default max of 0, every value
        // becomes 0.
        float newValue = Mathf.Clamp(input, m_MinValue, m_MaxValue);
        return newValue;
    }
}
