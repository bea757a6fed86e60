/*
 * Adds a press effect to a button. On pointer down it grows to 112% of its original scale with a
 * small random tilt over 0.2 s. On pointer up it shrinks back and straightens over 0.1 s. If a
 * click was registered before pointer up, OnButtonClickedAfterShrink runs once the shrink
 * finishes. Only one size coroutine runs at a time, because each pointer event stops the previous
 * one.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;


[ButtonHandlerClass("ButtonInteractionHandler")]
public class ButtonInteractionHandler : ButtonWithParametersHandler
{
    const float EXPANSION_TIME = 0.2f;
    const float CONTRACTION_TIME = 0.1f;
    const float MAX_GROWTH = 1.12f;

    /// <summary>
    /// Cleared on every pointer down. It is read when OnPointerUp starts the shrink, so only a
    /// click reported before pointer up triggers the after-shrink hook.
    /// </summary>
    protected bool m_buttonWasClicked = false;

    private Vector3 m_originalScale;
    private Vector3 m_originalForward;
    private Coroutine m_sizeCoroutine;

    protected override void Awake()
    {
        base.Awake();

        // Captured once, so every grow and shrink is relative to the scale and axis at Awake.
        m_originalScale = transform.localScale;
        m_originalForward = transform.forward;

        //attach handler for pointer down and pointer up
        PointerEventHandler pointerEventHandler = GetComponent<PointerEventHandler>();
        if (pointerEventHandler == null)
        {
            Debug.LogError("No event handler on ButtonInteractionHandler " + gameObject.name);
            // Without a PointerEventHandler, the press effect is never hooked up.
            return;
        }

        pointerEventHandler.OnPointerDownAction += OnPointerDown;
        pointerEventHandler.OnPointerUpAction   += OnPointerUp;
    }

    public override void OnButtonClicked(GameObject sender)
    {
        base.OnButtonClicked(sender);
        m_buttonWasClicked = true;
    }

    protected virtual void OnButtonClickedAfterShrink()
    {

    }

    private void StopCoroutines()
    {
        if (m_sizeCoroutine != null)
        {
            StopCoroutine(m_sizeCoroutine);
        }
    }

    private void OnPointerDown()
    {
        m_buttonWasClicked = false;

        StopCoroutines();

        Quaternion rotation;

        // Picks a tilt direction at random; the integer Range(0, 2) returns 0 or 1. The first
        // branch tilts by 1 to 4 degrees about the original forward axis.
        if (UnityEngine.Random.Range(0, 2) == 0)
        {
            rotation = Quaternion.AngleAxis(UnityEngine.Random.Range(1, 5), m_originalForward);
        }
        else
        {
            rotation = Quaternion.AngleAxis(UnityEngine.Random.Range(-1, -5), m_originalForward);
        }

        m_sizeCoroutine = StartCoroutine(UpdateButton(m_originalScale * MAX_GROWTH, EXPANSION_TIME, rotation, false));
    }

    private void OnPointerUp()
    {
        StopCoroutines();
        // An angle of 0 gives the identity rotation, which removes the tilt.
        m_sizeCoroutine = StartCoroutine(UpdateButton(m_originalScale, CONTRACTION_TIME, Quaternion.AngleAxis(0, m_originalForward), m_buttonWasClicked));
    }

    private IEnumerator UpdateButton(Vector3 destination, float inSeconds, Quaternion rotation, bool invokeClick)
    {
        // Interpolation starts from the current scale and rotation, so an interrupted animation
        // continues from wherever it stopped.
        Vector3 startScale = transform.localScale;
        Quaternion startRotation = transform.localRotation;

        float finalTime = Time.time + inSeconds;
        float lerpTime = 0f;
        while (lerpTime < 1f)
        {
            transform.localScale = Vector3.Lerp(startScale, destination, lerpTime);
            transform.localRotation = Quaternion.Lerp(startRotation, rotation, lerpTime);
            yield return null;
            // Progress comes from time left rather than from frames. For example, with inSeconds
            // 0.2 and 0.15 s left, lerpTime is 1 - 0.15/0.2 = 0.25.
            lerpTime = 1f - (finalTime - Time.time) / inSeconds;

        }
        // Snaps to the exact target, because the loop ends once progress reaches 1 without
        // applying that last value.
        transform.localScale = destination;
        transform.localRotation = rotation;
        if (invokeClick)
        {
            OnButtonClickedAfterShrink();
        }
    }
}
