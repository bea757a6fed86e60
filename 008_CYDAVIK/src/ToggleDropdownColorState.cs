/*
 * Fades a settings row's text, chevron, divider and input text between their original colors and
 * one shared disabled color. Awake finds each part by a fixed child path and records its color at
 * that moment in m_objectMap. SetColorState then starts one DOTween color tween per found part,
 * toward either the recorded color or m_disabledColor. Parts whose path or component is missing
 * are skipped by both methods, and Awake must have run before SetColorState is called.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;
using System.Globalization;


/// <summary>
/// assigned to all objects with color components that need to transition from disabled/enabled
/// usually assigned to the placeholder + default text, chevron image and horizontal line for settings age group
/// </summary>
public class ToggleDropdownColorState : MonoBehaviour
{
    /// <summary>
    /// Length of each color tween, in DOTween's time units (seconds by default).
    /// </summary>
    [SerializeField]
    private float m_transitionDuration;

    //setting age_group 
    private const string USERINPUT_PARENT_PATH = "Container/Button/UserInput";
    private const string CHEVRON_PATH = "Container/Icon";
    private const string TEXTPANEL_PATH = "Container/Button/TextPanel/Text";
    private const string HORIZONTAL_LINE_DIVIDER_PATH = "HorizontalLine_divider";

    //components
    private TextMeshProUGUI m_textPanel = null;
    private Image m_chevronImage = null;
    private Image m_horizontalLineImage = null;
    private TextMeshProUGUI m_tmpUserInput = null;
    private Text m_textUserInput = null;

    /// <summary>
    /// Original color per component, captured once in Awake. Color changes made later elsewhere do
    /// not become the enabled color.
    /// </summary>
    private Dictionary<Component, Color> m_objectMap;

    //colors
    private Color m_disabledColor = HexColor("9F9D9EFF");

    private void Awake()
    {
        m_objectMap = new Dictionary<Component, Color>();

        Transform childTransform = null;

        //setting age group text panel
        childTransform = transform.Find(TEXTPANEL_PATH);
        // Find takes a slash-separated path relative to this transform and returns null if any
        // segment is missing.
        if (childTransform != null)
        {
            m_textPanel = childTransform.GetComponent<TextMeshProUGUI>();
            if (m_textPanel != null)
            {
                m_objectMap.Add(m_textPanel, m_textPanel.color);
            }
            childTransform = null;
        }

        //setting age group chevron
        childTransform = transform.Find(CHEVRON_PATH);
        if (childTransform != null)
        {
            m_chevronImage = childTransform.GetComponent<Image>();
            if (m_chevronImage != null)
            {
                m_objectMap.Add(m_chevronImage, m_chevronImage.color);
            }
            childTransform = null;
        }

        //setting age group horizontal divider
        childTransform = transform.Find(HORIZONTAL_LINE_DIVIDER_PATH);
        if (childTransform != null)
        {
            m_horizontalLineImage = childTransform.GetComponent<Image>();
            if (m_horizontalLineImage != null)
            {
                m_objectMap.Add(m_horizontalLineImage, m_horizontalLineImage.color);
            }
        }

        //setting account name userinput field (parent setting)
        childTransform = transform.Find(USERINPUT_PARENT_PATH);
        if (childTransform != null)
        {
            // Both component kinds are searched among the input's children, but only one is
            // recorded. TextMeshPro takes priority, and the legacy Text is recorded only when no
            // TextMeshPro is found.
            m_tmpUserInput = childTransform.GetComponentInChildren<TextMeshProUGUI>();
            m_textUserInput = childTransform.GetComponentInChildren<UnityEngine.UI.Text>();

            if (m_tmpUserInput != null)
            {
                m_objectMap.Add(m_tmpUserInput, m_tmpUserInput.color);
            }
            else if (m_textUserInput != null)
            {
                m_objectMap.Add(m_textUserInput, m_textUserInput.color);
            }
        }

    }

    /// <summary>
    /// The dictionary indexer would throw for a component that was never recorded. SetColorState
    /// passes only components whose fields are non-null, and Awake recorded each of those.
    /// </summary>
    private Color GetTargetColor(bool enabled, Component comp)
    {
        Color targetColor = Color.white;

        if (enabled)
        {
            targetColor = m_objectMap[comp];
        }
        else
        {
            targetColor = m_disabledColor;
        }

        return targetColor;
    }

    public void SetColorState(bool enabled)
    {
        //animate chevron
        if (m_chevronImage != null)
        {
            // Each tween reads the current color as its start value, so a call made during an
            // earlier fade starts from the partly faded color.
            DOTween.To(() => m_chevronImage.color, c => m_chevronImage.color = c, GetTargetColor(enabled, m_chevronImage), m_transitionDuration);
        }

        //animate horizontal divider
        if (m_horizontalLineImage != null)
        {
            DOTween.To(() => m_horizontalLineImage.color, c => m_horizontalLineImage.color = c, GetTargetColor(enabled, m_horizontalLineImage), m_transitionDuration);
        }

        //animate text panel (placeholder and name text)
        if (m_textPanel != null)
        {
            DOTween.To(() => m_textPanel.color, c => m_textPanel.color = c, GetTargetColor(enabled, m_textPanel), m_transitionDuration);
        }

        //animate editable text (in parent menu)
        if (m_tmpUserInput != null)
        {
            // Mirrors Awake: the legacy text is animated only when no TextMeshPro input was found.
            DOTween.To(() => m_tmpUserInput.color, c => m_tmpUserInput.color = c, GetTargetColor(enabled, m_tmpUserInput), m_transitionDuration);
        }
        else if (m_textUserInput != null)
        {
            DOTween.To(() => m_textUserInput.color, c => m_textUserInput.color = c, GetTargetColor(enabled, m_textUserInput), m_transitionDuration);
        }
    }

    /// <summary>
    /// Parses two hex digits per channel from the start of the string; for example, FF8000 gives r
    /// 255, g 128, b 0. A string shorter than six characters makes Substring throw.
    /// </summary>
    private static Color HexColor(string hex)
    {
        byte r = byte.Parse(hex.Substring(0, 2), NumberStyles.HexNumber);
        byte g = byte.Parse(hex.Substring(2, 2), NumberStyles.HexNumber);
        byte b = byte.Parse(hex.Substring(4, 2), NumberStyles.HexNumber);
        return new Color32(r, g, b, 255);
    }
}
