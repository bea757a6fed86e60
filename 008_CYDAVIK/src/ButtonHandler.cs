/*
 * Bridges PointerEventHandler events to overridable virtual hooks, each of which receives this
 * button's GameObject as sender. Awake finds or adds the PointerEventHandler and subscribes
 * private forwarders, and OnDestroy removes them. Subclasses override only the hooks they need.
 * ChangeEffectAlpha is a coroutine helper that fades an Image up and/or down using DOTween.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

[ButtonHandlerClass("ButtonHandler")]
public class ButtonHandler : MonoBehaviour
{
    /// <summary>
    /// Awake only looks up or adds a component when this is still null, so a value already assigned
    /// is kept.
    /// </summary>
    protected PointerEventHandler m_pointerEventHandler;
    
    public WebSound webSound { get; set; }

    protected virtual void Awake()
    {
        if (m_pointerEventHandler == null)
        {
            m_pointerEventHandler = GetComponent<PointerEventHandler>();
            if (m_pointerEventHandler == null)
            {
                m_pointerEventHandler = gameObject.AddComponent<PointerEventHandler>();
            }
        }

        m_pointerEventHandler.OnHoldAction += Hold;
        m_pointerEventHandler.OnHoverAction += Hover;
        // ButtonClicked is made the first tap handler, and any handlers attached earlier are
        // appended after it, so the click hook runs before them.
        Action previousTapAction = m_pointerEventHandler.OnTapAction;
        m_pointerEventHandler.OnTapAction = ButtonClicked;
        m_pointerEventHandler.OnTapAction += previousTapAction;
        m_pointerEventHandler.OnPointerEnterAction += ButtonDown;
        m_pointerEventHandler.OnPointerExitAction += ButtonUp;
        m_pointerEventHandler.OnReleaseAction += Release;
        m_pointerEventHandler.OnPointerDownAction += PointerDown;
        m_pointerEventHandler.OnStartDragAction += StartDrag;
    }

    protected virtual void OnDestroy()
    {
        if (m_pointerEventHandler != null)
        {
            m_pointerEventHandler.OnHoldAction -= Hold;
            m_pointerEventHandler.OnHoverAction -= Hover;
            // Only ButtonClicked is removed, so tap handlers attached before Awake stay on the
            // delegate.
            m_pointerEventHandler.OnTapAction -= ButtonClicked;
            m_pointerEventHandler.OnPointerEnterAction -= ButtonDown;
            m_pointerEventHandler.OnPointerExitAction -= ButtonUp;
            m_pointerEventHandler.OnReleaseAction -= Release;
            m_pointerEventHandler.OnPointerDownAction -= PointerDown;
            m_pointerEventHandler.OnStartDragAction -= StartDrag;
        }
    }
    /// <summary>
    /// Empty hook for subclasses.
    /// </summary>
    public virtual void Initialize()
    {
        
    }

    /// <summary>
    /// Each private forwarder turns a parameterless pointer event into its virtual hook, passing
    /// this GameObject.
    /// </summary>
    void ButtonClicked()
    {
        OnButtonClicked(gameObject);
    }
    public virtual void OnButtonClicked(GameObject sender)
    {

    }
    void ButtonDown()
    {
        OnButtonDown(gameObject);
    }
    public virtual void OnButtonDown(GameObject sender)
    {

    }
    void ButtonUp()
    {
        OnButtonUp(gameObject);
    }
    public virtual void OnButtonUp(GameObject sender)
    {

    }
    void Hold()
    {
        OnHold(gameObject);
    }
    void PointerDown()
    {
        OnPointerDown(gameObject);
    }
    void Hover()
    {
        OnHover(gameObject);
    }
    void StartDrag()
    {
        OnStartDrag(gameObject);
    }
    public virtual void OnHold(GameObject sender)
    {

    }
    public virtual void OnPointerDown(GameObject sender)
    {

    }
    public virtual void OnHover(GameObject sender)
    {

    }
    public virtual void OnStartDrag(GameObject sender)
    {

    }
    void Release()
    {
        OnRelease(gameObject);
    }
    public virtual void OnRelease(GameObject sender)
    {

    }

    /// <summary>
    /// Must be run with StartCoroutine. Without an Image on the button it ends at once. Each phase
    /// tweens over half the interval and waits that long. For example, with 0.4 and both flags set,
    /// alpha rises for 0.2 s, then falls for 0.2 s.
    /// </summary>
    public IEnumerator ChangeEffectAlpha(GameObject button, float touchEffectInterval, bool increase, bool decrease)
    {
        Image img = button.GetComponent<Image>();

        if (img == null)
            yield break;



        if (increase == true)
        {

            float alphaPercent = 1f;
            // An object named "black" uses inverted targets: it fades to 0 on increase and to 0.8
            // on decrease.
            if (img.gameObject.name == "black")
            {
                alphaPercent = 0f;
            }
            DOTween.ToAlpha(() => img.color, x => img.color = x, alphaPercent, touchEffectInterval / 2f);

            yield return new WaitForSeconds(touchEffectInterval / 2);
        }
        if (decrease == true)
        {
            float alphaPercent = 0f;
            if (img.gameObject.name == "black")
            {
                alphaPercent = 0.8f;
            }
            DOTween.ToAlpha(() => img.color, x => img.color = x, alphaPercent, touchEffectInterval / 2f);
            yield return new WaitForSeconds(touchEffectInterval / 2);

        }
    }
}
