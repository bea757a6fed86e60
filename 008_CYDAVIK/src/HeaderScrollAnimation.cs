/*
 * Moves a header with a scroll view so that it scrolls away with the content and slides back into
 * view. The header's anchored y is kept between 0 and its height plus one. Each scroll event
 * shifts it by the change in the content's y. When the content reaches its top, or moves back by
 * more than the threshold, a coroutine slides the header toward 0 at a clamped speed per frame.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class HeaderScrollAnimation : MonoBehaviour
{
    [SerializeField]
    private RectTransform m_header;
    [SerializeField]
    private RectTransform m_scrollViewContent;
    [SerializeField]
    private RectTransform m_scrollViewport;

    [SerializeField]
    private float m_autoMovingThreshold = 75f;

    /// <summary>
    /// Distance the content has moved in the negative direction since it last moved the other way;
    /// it is reset to 0 on any non-negative change.
    /// </summary>
    private float m_threshholdPassed;

    /// <summary>
    /// The auto-move step is clamped between these values each frame, so every auto-move pushes the
    /// header toward 0. For example, a scroll delta of -30 moves it 18 units per frame, and -4
    /// moves it 6.
    /// </summary>
    private const float MINIMUM_AUTO_SPEED = -6f;
    private const float MAXIMUM_AUTO_SPEED = -18f;

    private float previousY = 1f;
    private float deltaY;
    private float autoMoveDelta = 0f;
    private float m_headerNavPos;

    private bool isAutoMoving;
    private bool isHeadingDown;

    private Vector2 m_resetVector = new Vector2(0f, 0f);

    public void Start()
    {
        m_headerNavPos = (m_header.rect.height + 1f); //The "1f" acts as a unit in case of whole decimals. For example: Header's height is 119.9f. Thus, headerNavPos is now 120.9f;
    }

    public void OnScrollRectValueChange(Vector2 newValue)
    {
        float contentYPos = m_scrollViewContent.anchoredPosition.y;
        deltaY = contentYPos - previousY;
        previousY = contentYPos;

        isHeadingDown = deltaY < 0f;

        // While the content is within the header's height of the top, the header moves by the same
        // delta. At or past the top, the header is slid back instead.
        if (m_scrollViewContent.anchoredPosition.y < m_headerNavPos)
        {
            if (m_scrollViewContent.anchoredPosition.y > 0f)
            {
                SetNewTopNavPos(deltaY);
            }
            else if (!isAutoMoving)
            {
                autoMoveDelta = MINIMUM_AUTO_SPEED;
                StartCoroutine(AutoMoveToGoal());
            }
        }
        else
        {
            // In this range the header can only rise, by a delta clamped to 0..m_headerNavPos.
            if (newValue.y < 1f)
                SetNewTopNavPos(Mathf.Clamp(deltaY, 0f, m_headerNavPos));

            if (isHeadingDown)
            {
                m_threshholdPassed += -deltaY;

                if (m_threshholdPassed > m_autoMovingThreshold)
                {
                    // Skips auto-move when the viewport already reaches the end of the content.
                    if (m_scrollViewport.rect.height + contentYPos < m_scrollViewContent.rect.height && !isAutoMoving)
                    {
                        autoMoveDelta = deltaY;
                        StartCoroutine(AutoMoveToGoal());
                    }
                }
            }
            else
                m_threshholdPassed = 0f;
        }
    }

    public void SetScrollViewContent(RectTransform p_scrollViewContent, RectTransform p_viewPort)
    {
        m_scrollViewContent = p_scrollViewContent;
        m_scrollViewport = p_viewPort;

        //Resets the scroll view
        OnScrollRectValueChange(m_resetVector);
    }

    private void SetNewTopNavPos(float amount)
    {
        Vector2 newPos = m_header.anchoredPosition;
        newPos.y += amount;
        newPos.y = Mathf.Clamp(newPos.y, 0f, m_headerNavPos);
        m_header.anchoredPosition = newPos;
    }

    private IEnumerator AutoMoveToGoal()
    {
        isAutoMoving = true;

        while (isAutoMoving)
        {
            autoMoveDelta = Mathf.Clamp(autoMoveDelta, MAXIMUM_AUTO_SPEED, MINIMUM_AUTO_SPEED);
            SetNewTopNavPos(autoMoveDelta);

            // An exact comparison works here because SetNewTopNavPos clamps to exactly these
            // bounds.
            if (m_header.anchoredPosition.y == 0f || m_header.anchoredPosition.y == m_headerNavPos)
            {
                isAutoMoving = false;
            }

            yield return 0;
        }
    }
}
