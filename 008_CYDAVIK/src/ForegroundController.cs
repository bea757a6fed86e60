/*
 * Fades a full-screen image's alpha in or out over 0.4 seconds with DOTween. An optional callback
 * runs once a fade-in has had time to finish.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ForegroundController : MonoBehaviour
{
    #region config variables
    [SerializeField] private Image m_image = null;
    #endregion

    #region cached members
    private System.Action m_onFadeInEnd = null;
    private readonly float TRANSITION_DURATION = 0.4f;
    private float m_targetValue = 0.0f;
    #endregion

    #region functions

    public void Fade(bool p_in, System.Action p_onEnCallBack = null)
    {
        // A new fade drops any pending callback; a second Fade within 0.4 s stops the earlier
        // fade's coroutine.
        StopAllCoroutines();
        if (m_onFadeInEnd != null)
            m_onFadeInEnd = null;

        if (p_onEnCallBack != null)
            m_onFadeInEnd = p_onEnCallBack;

        m_targetValue = p_in ? 1.0f : 0.0f;
        StartCoroutine(DoFade());
    }

    private IEnumerator DoFade()
    {
        // The tween starts right away, and the coroutine only waits out the same duration before
        // the callback.
        DOTween.ToAlpha(() => m_image.color, x => m_image.color = x, m_targetValue, TRANSITION_DURATION);

        yield return new WaitForSeconds(TRANSITION_DURATION);

        // The callback runs only after a fade-in, so a callback passed with a fade-out is stored
        // but never invoked.
        if (m_onFadeInEnd != null && m_targetValue > 0.0f)
        {
            m_onFadeInEnd();
        }
    }
    #endregion
}
