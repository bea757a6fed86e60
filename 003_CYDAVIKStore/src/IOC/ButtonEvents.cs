/*
 * Unity UI component that turns pointer events into OnClick and OnHold. Pointer down starts a
 * coroutine that waits HOLD_THRESHOLD seconds. Leaving the button or releasing it first stops that
 * coroutine; otherwise it fires OnHold and cancels the pending click. SetActive shows or hides the
 * attached GameObject.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;

namespace CYDAVIK.Store.IOC {

// Button fires events when held and clicked
public class ButtonEvents : MonoBehaviour, Interface.IButtonEvents, IPointerDownHandler, IPointerClickHandler, IPointerExitHandler, IPointerUpHandler
{
	// States
	protected IEnumerator holdRoutine;

	// Callbacks
    public event Action OnHold;
    public event Action OnClick;

	public GameObject AttachedGameObject
	{
		get { return gameObject; }
	}

	public RectTransform AttachedRectTransform
	{
		get { return gameObject.GetComponent<RectTransform>(); }
	}

	/// <summary>
	/// Virtual so a subclass can change the one-second hold delay.
	/// </summary>
	public virtual float HOLD_THRESHOLD 
	{ 
		get { return 1f; }
	}

	public void OnPointerDown(PointerEventData eventData)
	{
		holdRoutine = WaitForHold(eventData);
        StartCoroutine(holdRoutine);
	}

	public void OnPointerClick(PointerEventData eventData) 
	{ 
		Click();
	}

	public void OnPointerExit(PointerEventData eventData) { HoldCancel(); }
	public void OnPointerUp(PointerEventData eventData) { HoldCancel(); }

	private IEnumerator WaitForHold(PointerEventData eventData)
	{
		float time = Time.time;

		// Checks once per frame; pressed at Time.time 2.0 with a threshold of 1, the hold fires on
		// the first frame at or after 3.0.
		while(Time.time - time < HOLD_THRESHOLD)
		{
			yield return 0;
		}

		Hold(eventData);
	}

	protected void Hold(PointerEventData eventData)
	{
		// Marking the event ineligible stops the EventSystem from sending a click on release, so a
		// hold is not also counted as a click.
		eventData.eligibleForClick = false;
		if (OnHold != null) {
			OnHold();
		}
	}

	protected void HoldCancel()
	{
		if (holdRoutine != null) {
			StopCoroutine(holdRoutine);
			holdRoutine = null;
		}
	}

	protected void Click()
	{
		if (OnClick != null) {
			OnClick();
		}
	}

	public void SetActive(bool value)
	{
		gameObject.SetActive(value);
	}
}
}
