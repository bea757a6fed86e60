/*
 * Tracks an On/Off/Middle toggle and keeps an animator and three groups of game objects in step
 * with it. m_toggleState records the requested state at once, because the animator lags behind.
 * m_dirty records that a change was made through a dirtying call, until ResetDirty clears it.
 * SetActive fires a trigger only on a real state change, when updateDirty is false, or after
 * SetMiddle. SetMiddle shows only the middle objects and plays its own trigger without changing
 * m_toggleState.
 */
using UnityEngine;

/// <summary>
/// Animator controller for toggle behaviours.
/// </summary>
public class ToggleButtonAnimatorController : ButtonAnimatorController
{
	public enum ToggleStateValues
	{
		On,
		Off,
		Middle
	}

	[SerializeField]
	private GameObject[] m_objectsOn;

	[SerializeField]
	private GameObject[] m_objectsOff;

	[SerializeField]
	private GameObject[] m_objectsMiddle;
	
	private string m_activeState = "ToggleActive";
	private string m_inactiveState = "ToggleInactive";
	
	//Keep track of toggle desired state.. as animator will take a moment to catch up
	private ToggleStateValues m_toggleState = ToggleStateValues.Off;
	
	/// <summary>
	/// Set by an On or Off change made with updateDirty true, never set by SetMiddle, and cleared
	/// only by ResetDirty.
	/// </summary>
	private bool m_dirty = false;

	/// <summary>
	/// True from SetMiddle until the next On or Off request handled by SetActive.
	/// </summary>
	private bool m_middleShown = false;

	/// <summary>
	/// Gets the state of the toggle.
	/// </summary>
	/// <value>The state of the toggle.</value>
	public ToggleStateValues ToggleState
	{
		get { return m_toggleState; }
	}

	public bool IsDirty
	{
		get {return m_dirty;}
	}

	public void ResetDirty()
	{
		m_dirty = false;
	}

	private void SetActive(bool value, bool updateDirty = true)
	{
		// Objects are switched before the state-name check and even when no trigger fires.
		// Repeating the current state therefore still reshows the on or off objects and hides the
		// middle ones.
		SetActiveObjects(value);

		if (string.IsNullOrEmpty(m_activeState) || string.IsNullOrEmpty(m_inactiveState))
		{
			Debug.LogError("Active/Inactive state names not set in ButtonAnimatorController for gameObject " + gameObject.name);
			return;
		}

		if (value)
		{
			// Example: with the state already On, SetToggleState(On) fires no trigger and leaves
			// dirty unchanged. With updateDirty false the trigger fires again and dirty keeps its
			// previous value.
			if(m_toggleState == ToggleStateValues.Off || !updateDirty || m_middleShown)
			{
				SetTrigger(m_animator, m_activeState, updateDirty);
				m_middleShown = false;
				m_toggleState = ToggleStateValues.On;
				m_dirty = updateDirty ? true : m_dirty;
			}
		}
		else
		{
			// After SetMiddle the trigger always fires so the animator leaves the middle animation.
			if(m_toggleState == ToggleStateValues.On || !updateDirty || m_middleShown)
			{
				SetTrigger(m_animator, m_inactiveState, updateDirty);
				m_middleShown = false;
				m_toggleState = ToggleStateValues.Off;
				m_dirty = updateDirty ? true : m_dirty;
			}
		}
		
	}

	private void SetActiveObjects(bool toggleIsOn)
	{
		if(m_objectsMiddle != null && m_objectsMiddle.Length > 0){ foreach(GameObject obj in m_objectsMiddle){obj.SetActive(false);} }
		if(m_objectsOn != null && m_objectsOn.Length > 0){ foreach(GameObject obj in m_objectsOn){obj.SetActive(toggleIsOn);} }
		if(m_objectsOff != null && m_objectsOff.Length > 0){ foreach(GameObject obj in m_objectsOff){obj.SetActive(!toggleIsOn);} }
	}

	public void SetToggleState(ToggleStateValues state, bool updateDirty = true)
	{
		switch(state)
		{
			case ToggleStateValues.Middle:
				SetMiddle();
				break;
			case ToggleStateValues.Off:
				SetActive(false, updateDirty);
				break;
			case ToggleStateValues.On:
				SetActive(true, updateDirty);
				break;
		}
	}

	public void SetMiddle()
	{
		if(m_objectsOn != null && m_objectsOn.Length > 0){ foreach(GameObject obj in m_objectsOn){obj.SetActive(false);} }
		if(m_objectsOff != null && m_objectsOff.Length > 0){ foreach(GameObject obj in m_objectsOff){obj.SetActive(false);} }
		if(m_objectsMiddle != null && m_objectsMiddle.Length > 0){ foreach(GameObject obj in m_objectsMiddle){obj.SetActive(true);} }
		
		// The animator check comes after the objects are switched, so with no animator the middle
		// objects still show but m_middleShown stays false.
		if (m_animator == null)
		{
			Debug.LogError("Animator not set on ButtonAnimatorController for gameObject " + gameObject.name);
			return;
		}

		m_middleShown = true;
		SetTrigger(m_animator, "ToggleMiddle", true);
	}

	/// <summary>
	/// notification from button that the input was clicked
	/// </summary>
	public override void OnClicked()
	{
		// Middle is handled like Off, so a click from either state moves to On.
		ToggleStateValues newToggleState = (m_toggleState == ToggleStateValues.Off || m_toggleState == ToggleStateValues.Middle) ?
			ToggleStateValues.On : ToggleStateValues.Off;
		SetToggleState(newToggleState);
	}

}
