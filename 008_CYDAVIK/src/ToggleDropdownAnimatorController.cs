using UnityEngine;

/// <summary>
/// Animator controller for popup dropdowns.. only has on/off states
/// </summary>
public class ToggleDropdownAnimatorController : ButtonAnimatorController
{
	[SerializeField]
	private Animator[] m_additionalAnimators;

	[SerializeField]
	private GameObject[] m_toggleObjects;

	private bool m_isActive = false;
	
	private string m_activeState = "DrawerOpen";
	private string m_inactiveState = "DrawerClose";


	/// <summary>
	/// The animator game object.. useful for getting button components, etc
	/// </summary>
	/// <value>The animator game object.</value>
	public GameObject AnimatorGameObject
	{
		// Throws if m_animator is unassigned.
		get {return m_animator.gameObject;}
	}

	private void SetActive(bool value)
	{
		if (string.IsNullOrEmpty(m_activeState) || string.IsNullOrEmpty(m_inactiveState))
		{
			Debug.LogError("Active/Inactive state names not set in ButtonAnimatorController for gameObject " + gameObject.name);
			return;
		}


		if (value)
		{
			// The extra animators receive the same trigger so they open and close together with
			// the main drawer.
			SetTrigger(m_animator, m_activeState, true);

			if(m_additionalAnimators != null)
			{
				foreach(Animator ani in m_additionalAnimators)
				{
					SetTrigger(ani, m_activeState, true);
				}
			}
		}
		else
		{
			SetTrigger(m_animator, m_inactiveState, true);

			if(m_additionalAnimators != null)
			{
				foreach(Animator ani in m_additionalAnimators)
				{
					SetTrigger(ani, m_inactiveState, true);
				}
			}
		}
	}

	/// <summary>
	/// Gets a value indicating whether this instance is active.
	/// </summary>
	/// <value><c>true</c> if this instance is active; otherwise, <c>false</c>.</value>
	public bool IsActive
	{
		get {return m_isActive;}
	}

	/// <summary>
	/// Determines whether this instance is animating by looking at animator state
	/// </summary>
	/// <value><c>true</c> if this instance is animating; otherwise, <c>false</c>.</value>
	public bool IsAnimating
	{
		// True while a transition is running or the current state has not yet played past its end.
		get {return m_animator.IsInTransition(0) || m_animator.GetCurrentAnimatorStateInfo(0).normalizedTime <= 1;}
	}

	/// <summary>
	/// notification from button that the input was clicked
	/// </summary>
	public override void OnClicked()
	{
		this.m_isActive = !this.m_isActive;
		this.SetActive(m_isActive);
	}

	/// <summary>
	/// Deactivate this instance.. (public for external tests).
	/// </summary>
	public void DeActivate()
	{
		// Guarded so an already closed drawer does not replay the close trigger.
		if(this.m_isActive)
		{
			this.m_isActive = false;
			this.SetActive(m_isActive);
		}
	}
}
