/*
 * Fires the active or inactive Animator trigger for the Toggle state passed to OnValueChanged.
 */
using UnityEngine;
using UnityEngine.UI;

public class ToggleAnimator : MonoBehaviour
{
	[SerializeField] private string m_activeTrigger;
	[SerializeField] private string m_inactiveTrigger;

	private Toggle m_toggle;
	private Animator m_anim;

	private void Awake()
	{
		m_toggle = GetComponent<Toggle>();
		m_anim = GetComponent<Animator>();

		// Only a toggle that starts on fires a trigger at startup; OnValueChanged assumes an
		// Animator was found.
		if (m_toggle != null && m_anim != null && m_toggle.isOn) 
		{
			m_anim.SetTrigger(m_activeTrigger);
		}
	}
	public void OnValueChanged(bool toggleState)
	{
		if (toggleState) 
		{
			m_anim.SetTrigger(m_activeTrigger);
		}
		else 
		{
			m_anim.SetTrigger(m_inactiveTrigger);
		}
	}
}
