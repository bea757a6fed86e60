using UnityEngine;
using UnityEngine.UI;
using System.Collections;
///<summary> 
/// This class controls setting the height of the header on the layout group --> padding
/// it also handles the control of the header's button's link indicators
///</summary>
public class ScrollViewHeaderOffset : MonoBehaviour
{
    public RectTransform m_header;
    public RectTransform m_buttonPanel;

    private RectTransform m_thisRT;
    private LayoutGroup m_layoutGroup;
    private HorizontalLayoutGroup m_hlg;
    private VerticalLayoutGroup m_vlg;
    private GridLayoutGroup m_glg;
    private float m_scaleFactor;
    private const int m_maxCounter = 10;

    // Refence height of header; header transition animation does not include blob (top of header)
    private const int m_headerRefHeight = 162;

    void Start()
    {
        if(m_header != null){
            StartCoroutine(Init());
        }
    }

    /// <summary>
    /// Coroutine for setup over some frames so layout can rebuild/refresh first
    /// </summary>
    /// <returns></returns>
    private IEnumerator Init()
    {
        // Gives up after about eleven frames (counter 0 to 10) if the components never appear,
        // leaving padding and scale unset.
        int counter = 0;

        // loop waiting for components, generally only 1 frame
        do
        {
            // Yields first so the layout has at least one frame to build before the header height
            // is read.
            yield return null;

            // assignment of components as property of monobehaviour from this
            m_layoutGroup = GetComponent<LayoutGroup>();
            // Both components are required; the loop exits as soon as both are present.
            m_thisRT = GetComponent<RectTransform>();
            
            counter++;
            if(m_layoutGroup != null && m_thisRT != null){break;}

        } while (counter <= m_maxCounter); // max attempts at trying to find components

        // was able to find components throu/past coroutine, do init
        if(m_layoutGroup != null && m_thisRT != null) 
        {
            // sets the top padding of the layout group to match header, layout group evenly space
            // children and adds padding before the layout group is drawn
            m_layoutGroup.padding.top = (int)m_header.rect.height;
                
            // Adjust button scaling based on relationship to app reference height
            ButtonScalingAdjust();

            // will auto-position the scrollview layout group items immediately without waiting
            // for layout rebuild from unity layout group
            LayoutRebuilder.ForceRebuildLayoutImmediate(m_thisRT);
        }
    }

    /// <summary>
    /// Adjust the scaling of the button panel
    /// </summary>
    private void ButtonScalingAdjust()
    {
        // Calculating Header Scale Factor based on current refert to reference height
        m_scaleFactor = m_header.rect.height / m_headerRefHeight;

        // Only x and y scale; z stays 1. Example: a 243-unit header gives a factor of 1.5, and an
        // 81-unit one gives 0.5.
        m_buttonPanel.localScale = new Vector3(m_scaleFactor, m_scaleFactor, 1f);
    }
}
