/*
 * Resizes this object's RectTransform, used as a background, to fit a TextMeshPro text within
 * minimum and maximum sizes. Start caches the references, and CalculateBackgroundSize is a
 * coroutine that callers must run with StartCoroutine, re-fetching any reference still missing. In
 * wrapping mode it caps the text's width, then its height, by disabling the text's
 * ContentSizeFitter on that axis. Otherwise it clamps the measured text size directly. The result
 * becomes the background's sizeDelta, followed by a forced layout rebuild.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// Resize the background based on the text objects, it's sizes and parameters
/// </summary>
public class ResizeBackground : MonoBehaviour
{
    #region Variables
    /// <summary>
    /// True wraps the text at the maximum width and caps its height; false only clamps the
    /// background between the two sizes.
    /// </summary>
    public bool m_BreakInMultipleLines;
    public GameObject m_text;
    /// <summary>
    /// In both bounds, x is the width and y is the height.
    /// </summary>
    public Vector2 m_MinWidthHeight;
    public Vector2 m_MaxWidthHeight;

    private float m_widthText;
    private float m_heightText;

    private RectTransform m_RectTransformText;
    private RectTransform m_signRectTransform;
    private TextMeshProUGUI m_textMeshPro;
    #endregion

    #region Functions
    private void Start()
    {
        if (m_text == null)
        {
            Debug.LogError("Insert Text GameObject");
        }
        else
        {
            m_RectTransformText = m_text.GetComponent<RectTransform>();
        }

        m_signRectTransform = GetComponent<RectTransform>();
        m_textMeshPro = m_text.GetComponent<TextMeshProUGUI>();
    }

    /// <summary>
    /// Calculation based on min and max values and parameters
    /// </summary>
    public IEnumerator CalculateBackgroundSize()
    {
        // Waits one frame so the text rect measured below reflects layout done after the text
        // changed.
        yield return null;
        if(m_signRectTransform == null)
        {
            m_signRectTransform = gameObject.GetComponent<RectTransform>();
        }

        if (m_textMeshPro == null)
        {
            m_textMeshPro = m_text.GetComponent<TextMeshProUGUI>();
        }

        if(m_textMeshPro == null)
        {
            Debug.LogError("Insert Text GameObject");
        }
        else 
        {
            m_RectTransformText = m_textMeshPro.rectTransform;
        }
        


        m_widthText = m_RectTransformText.rect.width;

        if (m_BreakInMultipleLines)
        {
            // When the text is too wide, its width is forced to the maximum and the text is
            // rebuilt, then its new height is checked against the maximum height.
            if (m_widthText >= m_MaxWidthHeight.x)
            {
                ContentSizeFitter textContent = m_text.GetComponent<ContentSizeFitter>();
                m_widthText = SetHorizontalTextSettings(textContent);
                m_textMeshPro.overflowMode = TextOverflowModes.Truncate;
                LayoutRebuilder.ForceRebuildLayoutImmediate(m_RectTransformText);

                m_heightText = m_RectTransformText.rect.height;
                if (m_heightText >= m_MaxWidthHeight.y)
                {
                    m_heightText = SetVerticalTextSettings(textContent);
                    // When even the wrapped text is too tall, its height is capped and overflow
                    // mode switches to Overflow, so the text may draw past its rect.
                    m_textMeshPro.overflowMode = TextOverflowModes.Overflow;
                    LayoutRebuilder.ForceRebuildLayoutImmediate(m_RectTransformText);
                }
                else
                {
                    m_heightText = m_RectTransformText.rect.height;
                    LayoutRebuilder.ForceRebuildLayoutImmediate(m_RectTransformText);
                }
            }
            else
            {
                m_widthText = m_RectTransformText.rect.width;
                m_heightText = m_RectTransformText.rect.height;
            }
        }
        else
        {
            if (m_widthText <= m_MinWidthHeight.x)
            {
                m_widthText = m_MinWidthHeight.x;
                // m_heightText is not measured in this branch, so it keeps the previous run's
                // value (0 on the first) and is raised to the minimum height when below it; with
                // minimum (200, 80), text 150 wide gives width 200.
                if (m_heightText <= m_MinWidthHeight.y)
                {
                    m_heightText = m_MinWidthHeight.y;
                }
            }
            else if (m_widthText >= m_MaxWidthHeight.x)
            {
                // With maximum (600, 300), text 700 wide and 350 tall gives a 600×300 background.
                m_widthText = m_MaxWidthHeight.x;
                m_heightText = m_RectTransformText.rect.height;
                if (m_heightText >= m_MaxWidthHeight.y)
                {
                    m_heightText = m_MaxWidthHeight.y;
                }
            }
            else
            {
                m_widthText = m_RectTransformText.rect.width;
                m_heightText = m_RectTransformText.rect.height;
            }
        }

        Vector2 tempSignSize = m_signRectTransform.sizeDelta;

        tempSignSize.x = m_widthText;
        tempSignSize.y = m_heightText;

        m_signRectTransform.sizeDelta = tempSignSize;
        LayoutRebuilder.ForceRebuildLayoutImmediate(m_signRectTransform);
    }

    /// <summary>
    /// To set the width to the max width based on the text
    /// </summary>
    public float SetHorizontalTextSettings(ContentSizeFitter textContent)
    {
        // Disables horizontal fitting so the fitter does not override the width set next; the
        // height stays as measured.
        textContent.horizontalFit = ContentSizeFitter.FitMode.Unconstrained;
        Vector2 sizeDelta = new Vector2(m_MaxWidthHeight.x, m_RectTransformText.rect.height);
        m_RectTransformText.sizeDelta = sizeDelta;
        return m_RectTransformText.rect.width;
    }

    /// <summary>
    /// To set the height to the max height based on the text
    /// </summary>
    public float SetVerticalTextSettings(ContentSizeFitter textContent)
    {
        // The same on the vertical axis: the width stays and the height becomes the maximum.
        textContent.verticalFit = ContentSizeFitter.FitMode.Unconstrained;
        Vector2 sizeDelta = new Vector2(m_RectTransformText.rect.width, m_MaxWidthHeight.y);
        m_RectTransformText.sizeDelta = sizeDelta;
        return m_RectTransformText.rect.height;
    }
    #endregion
}
