using System;
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Turns pointer events into tap, hold, hover and release callbacks; hold and hover fire after the
/// pointer stays for CLICK_THRESHOLD seconds.
/// </summary>
public class PointerEventHandler : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler
{
	private const float CLICK_THRESHOLD = 0.5f; //If click has been picked for half a second, do nothing
	private const float TAP_RATE = 0.5f;

    public Action OnHoldAction;
    public Action OnHoverAction;
    public Action OnTapAction;
    public Action OnReleaseAction;

    public Action OnPointerEnterAction;
    public Action OnPointerExitAction;
    public Action OnPointerDownAction;
    public Action OnPointerUpAction;
    public Action OnStopInteractingAction;
    public Action OnStartDragAction;
	public bool useTapRate
	{
		set{ m_useTapRate = value; }
	}

	public PointerEventData LastEventData
	{
		get
		{
			return m_lastEventData;
		}
	}

	//On Pointer Enter
	static PointerEventHandler m_lastTouchedObject;
	public void OnPointerEnter(PointerEventData eventData)
	{
		if(m_lastTouchedObject != null && m_lastTouchedObject.OnStopInteractingAction != null)
		{
			m_lastTouchedObject.OnStopInteractingAction();
		}
		m_lastEventData = eventData;
        m_lastTouchedObject = this;

        if(OnPointerEnterAction != null) OnPointerEnterAction();

        // Hover fires only if no exit, or enter on another object, moves m_lastTouchedObject off this one
        // within the threshold.
        StartCoroutine(WaitForHover(this));

	}

	public void OnPointerExit(PointerEventData eventData)
	{
        m_lastEventData = eventData;
        // Clearing this also cancels a pending hover and blocks a tap on a later pointer up.
        m_lastTouchedObject = null;

        if (OnPointerExitAction != null) OnPointerExitAction();
        if (OnReleaseAction != null) OnReleaseAction();
        if (OnStopInteractingAction != null) OnStopInteractingAction();
	}

	private float m_lastTapTime;
	private bool m_isHolding;
	private bool m_useTapRate;
	private float m_startClickTime;
	//On Pointer Down
	public void OnPointerDown(PointerEventData eventData)
	{
        m_lastEventData = eventData;
        m_lastTouchedObject = this;
        m_isHolding = true;
		m_startClickTime = Time.time;

        if (OnPointerDownAction != null) OnPointerDownAction();

        StartCoroutine(WaitForHold(this));
		 
	}
	//On Pointer Up
	private PointerEventData m_lastEventData;
	public void OnPointerUp(PointerEventData eventData)
	{
        m_lastEventData = eventData;
        m_isHolding = false;

		//Test if we are still on the same objet and did not hold.. etc		
		if(Time.time - m_startClickTime < CLICK_THRESHOLD)
		{

			// We have to press twice / not a double click
			if(!m_useTapRate || Time.time - m_lastTapTime > TAP_RATE)
			{
				//Do the tap action if this is still the same touched object

                if (m_lastTouchedObject != null && !eventData.dragging && OnTapAction != null)
                    OnTapAction();
				
				m_lastTapTime = Time.time;
			}
			
		}

        // A drag is reported only once the pointer is released.
        if (eventData.dragging)
        {
            if (OnStartDragAction != null) OnStartDragAction();
        }

        if (OnPointerUpAction != null) OnPointerUpAction();
        if (OnReleaseAction != null) OnReleaseAction();
        if (OnStopInteractingAction != null) OnStopInteractingAction();
    }

	protected virtual void OnDestroy()
	{
		//Remove touch
		if(m_lastTouchedObject == this)
		{
			m_lastTouchedObject = null;
		}
	}

  

	/// <summary>
	/// Hold fires once the pointer stays down for the whole threshold; pointer up before then stops
	/// it. The check runs after each frame's wait.
	/// </summary>
	private IEnumerator WaitForHold(PointerEventHandler currentObject)
	{
		var startTime = Time.time; 
		while(Time.time - startTime < CLICK_THRESHOLD)
		{

			yield return new WaitForEndOfFrame();

            if (!m_isHolding)
            {
                yield break;
            }


        }
        if (OnHoldAction != null) OnHoldAction();
	}


	private IEnumerator WaitForHover(PointerEventHandler currentObject)
	{
		var startTime = Time.time;
	 
		while(Time.time - startTime < CLICK_THRESHOLD)
		{

			yield return new WaitForEndOfFrame();

            // The shared field is checked, so a pointer entering any other handler also cancels
            // this hover.
            if (m_lastTouchedObject != currentObject)
            {
                yield break;
            }

        }

        if (m_lastTouchedObject != currentObject)
        {
            yield break;
        }

        if (OnHoverAction != null) OnHoverAction();

	}
}
