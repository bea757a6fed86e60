/*
 * Sets this object's LayoutElement preferred height to the laid-out height of a text object plus
 * top and bottom margins, at Start and on each GetLayoutElementData call.
 */
using UnityEngine;
using UnityEngine.UI;

public class LearnMoreContentSizeFitter : MonoBehaviour
{
    private LayoutElement m_textPanelRectTransform;
    private RectTransform m_textRectTransform;
    private float m_textPanelHeight;
    private float m_textContentHeight;

    public GameObject m_textGameObject;

    public float m_topMargin;
    public float m_bottomMargin;

    void Start()
    {
        m_textRectTransform = m_textGameObject.GetComponent<RectTransform>();
        m_textPanelRectTransform = GetComponent<LayoutElement>();

        GetLayoutElementData();
    }

    public void GetLayoutElementData()
    {
        if(m_textRectTransform != null)
        {
            // Forcing the rebuild first makes the rect height reflect the current text instead of
            // the last layout pass.
            LayoutRebuilder.ForceRebuildLayoutImmediate(m_textRectTransform.GetComponent<RectTransform>());

            //works with the TMP versions where the box height is equivalent to the parent height
            m_textContentHeight = m_textRectTransform.GetComponent<RectTransform>().rect.height;

            // For example, text 120 high with margins 8 and 12 gives 140.
            m_textPanelHeight = m_textContentHeight + m_topMargin + m_bottomMargin;

            m_textPanelRectTransform.preferredHeight = m_textPanelHeight;
        }
    }
}
