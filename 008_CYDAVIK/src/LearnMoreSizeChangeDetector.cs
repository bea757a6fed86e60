/*
 * Keeps a reference to the learn-more panel, a stored height with a 2.0 threshold, and a coroutine
 * that caches this object's RectTransform after one frame; Start has an empty body.
 */
using CYDAVIK.AnimationLayer.V1;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class LearnMoreSizeChangeDetector : MonoBehaviour
{
    [SerializeField]
    MediumRowCells_VerticalPanel_LearnMore learnMoreManager;

    #region Private Variables
    float m_previousHeight = 0.0f;
    const float DIFF_THRESHOLD = 2.0f;
    RectTransform m_rectTransfrom;
    #endregion //Private Variables

    private void Start()
    {
    }

    IEnumerator Init()
    {
        yield return null; //wait a frame to let the text components update themselves

        if( m_rectTransfrom == null )
        {
            m_rectTransfrom = GetComponent<RectTransform>();
        }
    }
}
