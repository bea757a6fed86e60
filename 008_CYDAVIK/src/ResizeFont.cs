/*
 * Sets a TextMeshPro font size from the height of its own RectTransform. Heights between the min
 * and max content sizes map linearly onto the min and max font sizes, clamped at both ends. Runs
 * once, 0.1 s after Start.
 */
using UnityEngine;
using TMPro;

public class ResizeFont : MonoBehaviour
{
    public Vector2 m_minMaxTextContentSize;
    public Vector2 m_minMaxFontSize;

    private RectTransform m_textPanelRectTransform;
    private TextMeshProUGUI m_textMeshProContent;

    private void Start()
    {
        // Invoke looks the method up by this string, so it must match ResetFontSize.
        Invoke("ResetFontSize", 0.1f);
    }

    void Update()
    {

    }

    public void ResetFontSize()
    {
        m_textPanelRectTransform = GetComponent<RectTransform>();
        m_textMeshProContent = GetComponent<TextMeshProUGUI>();
        float panelHeight = m_textPanelRectTransform.rect.height;
        // InverseLerp clamps to 0-1; e.g. sizes (100, 300), fonts (20, 40), height 200 give t 0.5
        // and font 30.
        float lerpNum = Mathf.InverseLerp(m_minMaxTextContentSize.x, m_minMaxTextContentSize.y, panelHeight);
        float newFont = Mathf.Lerp(m_minMaxFontSize.x, m_minMaxFontSize.y, lerpNum);
        m_textMeshProContent.fontSize = newFont;
    }
}
