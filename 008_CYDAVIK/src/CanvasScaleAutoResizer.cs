using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Keeps a page's CanvasScaler matching the side that fits: on screens narrower than the reference
/// resolution the width is matched, on wider ones the height, so the page never overflows.
/// </summary>
public class CanvasScaleAutoResizer : MonoBehaviour
{
    private CanvasScaler m_scaler;
    private float m_lastAspect;

    void Start()
    {
        m_scaler = GetComponentInChildren<CanvasScaler>();
        if (m_scaler == null)
        {
            m_scaler = GetComponentInParent<CanvasScaler>();
        }
        Resize();
    }

    void Update()
    {
        if (!Mathf.Approximately(m_lastAspect, CanvasScaleInfo.GetAspect()))
        {
            Resize();
        }
    }

    private void Resize()
    {
        m_lastAspect = CanvasScaleInfo.GetAspect();
        if (m_scaler == null || m_scaler.referenceResolution.y <= 0)
        {
            return;
        }
        float screenAspect = (float)Screen.width / Mathf.Max(1, Screen.height);
        float referenceAspect = m_scaler.referenceResolution.x / m_scaler.referenceResolution.y;
        m_scaler.matchWidthOrHeight = screenAspect >= referenceAspect ? 1f : 0f;
    }
}
