/*
 * Places the popup beside a parent marker. SetContainerValues picks the horizontal side and the
 * vertical pivot from the parent's anchored position, matches the container to the popup's size,
 * and mirrors the pointer to face the parent. AnimationInit then fires the configured Animator
 * trigger.
 */
using UnityEngine;

/// <summary>
/// Responsable for positioning the popup container
/// </summary>
public class PopupDynamicContainer : MonoBehaviour
{
    //-----------------------------
    // Editor Fields
    [SerializeField]
    private RectTransform m_dynamicContainer;

    [SerializeField]
    private RectTransform m_popupContainer;

    [SerializeField]
    private RectTransform m_pointer;

    [SerializeField]
    private string m_animationStartTrigger;

    private RectTransform m_parentDot;

    //--------------------------------
    // Constants
    private const float CEILING = -30f;
    private const float PIVOTOFFSET = 0.235f;

    //--------------------------------
    public void SetContainerValues(RectTransform parent)
    {
        Vector2 pivot = m_dynamicContainer.pivot;
        Vector2 anchorMin = m_dynamicContainer.anchorMin;
        Vector2 anchorMax = m_dynamicContainer.anchorMax;
        Vector3 pointerScale = m_pointer.localScale;

        // A null parent leaves the container untouched.
        if (parent != null)
        {
            // Below CEILING the pivot sits low; otherwise it takes the mirrored value 0.765 (1
            // minus PIVOTOFFSET). For example, y = -40 gives 0.235 and y = -10 gives 0.765.
            if (parent.anchoredPosition.y < CEILING)
            {
                pivot.y = PIVOTOFFSET;
            }
            else
            {
                pivot.y = 0.765f;
            }

            // When the parent is left of zero, the container is anchored right with a left pivot
            // and the pointer unflipped. Otherwise it is the mirror image, with the pointer scaled
            // by -1.
            if (parent.anchoredPosition.x < 0)
            {
                pivot.x = 0.0f;
                anchorMin.x = 1.0f;
                anchorMax.x = 1.0f;
                pointerScale.x = 1.0f;
            }
            else
            {
                pivot.x = 1.0f;
                anchorMin.x = 0.0f;
                anchorMax.x = 0.0f;
                pointerScale.x = -1.0f;
            }

            m_dynamicContainer.pivot = pivot;
            m_dynamicContainer.anchorMin = anchorMin;
            m_dynamicContainer.anchorMax = anchorMax;
            m_dynamicContainer.anchoredPosition = Vector2.zero;
            m_dynamicContainer.sizeDelta = m_popupContainer.rect.size;
            m_pointer.localScale = pointerScale;
        }
    }


    public void AnimationInit()
    {
        // Needs an Animator on this GameObject.
        Animator anim = GetComponent<Animator>();
        anim.SetTrigger(m_animationStartTrigger);
    }

}
