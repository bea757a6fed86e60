/*
 * A Unity UI Button that raises C# events for press, release, a half-second hold and click, and
 * sets Pressed and Release animator bools from the press and release events. It forwards drag
 * events to the nearest ScrollRect at or above itself, so dragging from the button still scrolls
 * the list. Once a drag starts, that press no longer counts as a click or a hold.
 * ParentGateHandler, for one, listens to OnClick.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// An Animated button that has Press and Release animations
/// </summary>
[RequireComponent(typeof(Animator))]
public class OfflineExperienceAnimatedButton : Button, IDragHandler, IBeginDragHandler, IEndDragHandler
{
    public delegate void OfflineExperienceActions();

    public event OfflineExperienceActions OnDown;
    public event OfflineExperienceActions OnUp;
    public event OfflineExperienceActions OnHold;
    public event OfflineExperienceActions OnClick;

    /// <summary>
    /// The nearest ScrollRect at or above this object, or null. Drag events are forwarded only when
    /// one is found.
    /// </summary>
    private ScrollRect _scrollRect;
    /// <summary>
    /// _canClick is set on each press and cleared by a drag. _pointerDown is set on press, cleared
    /// by a release or a drag, and read by the hold check.
    /// </summary>
    private bool _canClick;
    private bool _pointerDown;
    private Coroutine _holdCoroutine;

    private Animator _buttonAnimator;
    /// <summary>
    /// How many seconds a press must last before OnHold is raised.
    /// </summary>
    private readonly float _holdThreshold = 0.5f;
    private readonly string _pressAnimationTag = "Pressed";
    private readonly string _releaseAnimationTag = "Release";

    protected override void Awake()
    {
        _scrollRect = GetComponentInParent<ScrollRect>();
        _buttonAnimator = GetComponent<Animator>();

        base.Awake();
    }

    /// <summary>
    /// The default animations are added here and removed in OnDestroy, so each press and release
    /// triggers them once.
    /// </summary>
    protected override void Start()
    {
        OnDown += DefaultPressedAnimations;
        OnUp += DefaultReleasedAnimations;

        base.Start();
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        // A drag cancels the pending click and hold, so swiping a list that starts on this button
        // does not also press it.
        _canClick = false;
        _pointerDown = false;

        if (_scrollRect != null)
        {
            _scrollRect.OnBeginDrag(eventData);
        }
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (_scrollRect != null)
        {
            _scrollRect.OnDrag(eventData);
        }
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (_scrollRect != null)
        {
            _scrollRect.OnEndDrag(eventData);
        }
    }

    /// <summary>
    /// After a drag, both OnClick and the base Button click, with its onClick listeners, are
    /// skipped.
    /// </summary>
    public override void OnPointerClick(PointerEventData eventData)
    {
        if (_canClick)
        {
            if (OnClick != null) OnClick();

            base.OnPointerClick(eventData);
        }
    }

    public override void OnPointerDown(PointerEventData eventData)
    {
        _canClick = true;
        _pointerDown = true;
        // One hold check per press. A new press within the threshold stops the earlier coroutine
        // before starting another.
        if (_holdCoroutine != null) StopCoroutine(_holdCoroutine);
        _holdCoroutine = StartCoroutine(OnHoldCoroutine());

        if (OnDown != null) OnDown();

        base.OnPointerDown(eventData);
    }


    /// <summary>
    /// Release does not clear _canClick, so the click that follows a release still fires unless a
    /// drag started.
    /// </summary>
    public override void OnPointerUp(PointerEventData eventData)
    {
        _pointerDown = false;

        if (OnUp != null) OnUp();

        base.OnPointerUp(eventData);
    }

    private IEnumerator OnHoldCoroutine()
    {
        yield return new WaitForSeconds(_holdThreshold);

        // Only the down flag is checked; a re-press within the threshold restarts this coroutine.
        if (_pointerDown && OnHold != null)
        {
            OnHold();
        }
    }

    /// <summary>
    /// Sets the two bools to opposite values, so only one is true at a time.
    /// </summary>
    private void DefaultPressedAnimations()
    {
        _buttonAnimator.SetBool(_pressAnimationTag, true);
        _buttonAnimator.SetBool(_releaseAnimationTag, false);
    }


    private void DefaultReleasedAnimations()
    {
        _buttonAnimator.SetBool(_pressAnimationTag, false);
        _buttonAnimator.SetBool(_releaseAnimationTag, true);
    }

    protected override void OnDestroy()
    {
        OnDown -= DefaultPressedAnimations;
        OnUp -= DefaultReleasedAnimations;

        base.OnDestroy();
    }
}
