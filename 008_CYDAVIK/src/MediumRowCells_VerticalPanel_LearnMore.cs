/*
 * Toggles an expandable text cell between a short text with a Learn_More link and a long text with
 * a Less link. A click on the matching link is accepted only when the animator rests in the hold
 * state for the current side and its isOpen flag agrees; it then logs an analytics click, flips
 * isOpen, moves the shown text to last sibling and calls ResetLayout. ResetLayout sets the
 * LayoutElement's minimum height from the shown text's height plus a 10-point buffer. OnEnable
 * reapplies this a frame later, and OnDisable returns everything to the short state.
 */
using CYDAVIK.AnimationLayer.V1;
using CYDAVIK.Analytics.V1;
using CYDAVIK.Core.V1.Utils;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class MediumRowCells_VerticalPanel_LearnMore : MonoBehaviour
{
    [SerializeField]
    private Camera m_contentCamera;

    [SerializeField]
    private Animator m_learnMoreAnimator;

    [SerializeField]
    private TextMeshProUGUI m_shortTextPro_withLearnMore, m_longTextPro;

    [SerializeField]
    private RectTransform m_transform_shortTextWithLearnMore, m_transform_longText;

    [SerializeField]
    private LayoutElement m_currentLayoutElement;

    [SerializeField]
    private LearnMoreSizeChangeDetector m_shortTextWithLearnMore_changeDetector, m_shortTextWithoutLearnMore_changeDetector, m_longText_changeDetector;

    [SerializeField]
    private string m_learnMoreAnalyticsString, m_showLessAnalyticsString;

    [SerializeField]
    private UnityEvent m_OnLearnMoreClick;

    /// <summary>
    /// Read from each text's sizeDelta.y by GetMinHeights at the start of every ResetLayout and
    /// OnDisable.
    /// </summary>
    private float m_minHeight_shortTextWithLearnMore, m_minHeight_longText;

    //10 points greater than the measured text
    private const float LEARNMORE_SECTION_BUFFER = 10.0f;

    private bool m_isShowingLongText = false;

    private void OnEnable()
    {
        // Each enable schedules a fresh layout pass instead of keeping the height from the last
        // visit.
        StartCoroutine(Init());
    }

    IEnumerator Init()
    {
        yield return null; //wait a frame to let the text components update themselves

        ResetLayout();
    }

    /// <summary>
    /// A null camera is ignored so the serialized one stays; link clicks need a camera to hit-test
    /// against.
    /// </summary>
    public void SetContentCamera( Camera _camera )
    {
        if( _camera != null )
        {
            m_contentCamera = _camera;
        }
    }

    public void OnShortTextClick()
    {
        if (m_contentCamera != null && m_shortTextPro_withLearnMore != null )
        {
            // Returns the index into textInfo.linkInfo of the link under the mouse, or -1 when
            // none is hit.
            int index = TMP_TextUtilities.FindIntersectingLink( m_shortTextPro_withLearnMore, Input.mousePosition, m_contentCamera );
            if ( index != -1 )
            {
                TMP_LinkInfo linkInfo = m_shortTextPro_withLearnMore.textInfo.linkInfo [index];
                string id = linkInfo.GetLinkID();
                switch ( id )
                {
                    case ( "Learn_More" ):
                        // Both checks mean the drawer is resting closed, so clicks during a
                        // transition are ignored.
                        if( m_learnMoreAnimator.GetCurrentAnimatorStateInfo( 0 ).IsName( "DrawerLessHold" ) && !m_learnMoreAnimator.GetBool( "isOpen" ) )
                        {
                            //Send out analytics click event here
                            if ( !string.IsNullOrEmpty ( m_learnMoreAnalyticsString ) )
                            {
                                AnalyticsReceiver.instance.LogClickEvent (m_learnMoreAnalyticsString);
                            }

                            m_learnMoreAnimator.SetBool("isOpen", true);

                            m_isShowingLongText = true;

                            // As last sibling the long text is drawn over the short one.
                            m_transform_longText.SetAsLastSibling();

                            // Runs after the flag is set so the minimum height follows the long
                            // text.
                            ResetLayout();

                            if ( m_OnLearnMoreClick != null )
                            {
                                m_OnLearnMoreClick.Invoke();
                            }
                        }
                        break;
                    default:
                        break;
                }
            }
        }
    }

    public void OnLongTextClick()
    {
        if ( m_contentCamera != null && m_longTextPro != null )
        {
            int index = TMP_TextUtilities.FindIntersectingLink( m_longTextPro, Input.mousePosition, m_contentCamera );
            if ( index != -1 )
            {
                TMP_LinkInfo linkInfo = m_longTextPro.textInfo.linkInfo[index];
                string id = linkInfo.GetLinkID();
                switch( id )
                {
                    case ( "Less" ):
                        // Mirror of the open case: the drawer must be resting open with isOpen
                        // still true.
                        if (m_learnMoreAnimator.GetCurrentAnimatorStateInfo( 0 ).IsName( "DrawerLearnMoreHold" ) && m_learnMoreAnimator.GetBool( "isOpen" ) )
                        {
                            //Send out analytics click event
                            if ( !string.IsNullOrEmpty ( m_showLessAnalyticsString ) )
                            {
                                AnalyticsReceiver.instance.LogClickEvent (m_showLessAnalyticsString);
                            }

                            m_learnMoreAnimator.SetBool("isOpen", false);

                            m_isShowingLongText = false;

                            m_transform_shortTextWithLearnMore.SetAsLastSibling();

                            ResetLayout();
                        }
                        break;
                    default:
                        break;
                }
            }
        }
    }

    /// <summary>
    /// A transform that is not assigned keeps its previously read height.
    /// </summary>
    public void GetMinHeights()
    {
        if (m_transform_shortTextWithLearnMore != null)
        {
            m_minHeight_shortTextWithLearnMore = m_transform_shortTextWithLearnMore.sizeDelta.y;
        }

        if ( m_transform_longText != null )
        {
            m_minHeight_longText = m_transform_longText.sizeDelta.y;
        }
    }

    public void ResetLayout()
    {
        GetMinHeights();

        if (m_isShowingLongText)
        {
            if (m_currentLayoutElement != null)
            {
                // For example, a long text 240 high gives a minimum height of 250.
                m_currentLayoutElement.minHeight = m_minHeight_longText + LEARNMORE_SECTION_BUFFER;
            }
        }
        else
        {
            if (m_currentLayoutElement != null)
            {
                m_currentLayoutElement.minHeight = m_minHeight_shortTextWithLearnMore + LEARNMORE_SECTION_BUFFER;
            }
        }
    }

    public void OnDisable()
    {
        GetMinHeights();

        if (m_currentLayoutElement != null)
        {
            // Set without the buffer; the next OnEnable's ResetLayout adds it back, so 80 here
            // becomes 90.
            m_currentLayoutElement.minHeight = m_minHeight_shortTextWithLearnMore;
        }

        // restore all the changes we've made to the ui, so it's consistent when we come back into the tool
        m_isShowingLongText = false;
        m_transform_shortTextWithLearnMore.SetAsLastSibling();
        m_learnMoreAnimator.Rebind(); // reset animators when going to the Parent Dashboard dial
    }
}
