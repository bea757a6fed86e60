/*
 * Shows exactly one of two graphics, chosen by the sibling Toggle's isOn.
 */
using UnityEngine;
using UnityEngine.UI;

public class ToggleSwitch : MonoBehaviour 
{
	private Toggle m_toggle;
	[SerializeField] private Graphic m_activeGraphic;
	[SerializeField] private Graphic m_inactiveGraphic;

	private void Awake()
	{
		m_toggle = GetComponent<Toggle>();

		// Syncing in Awake makes the graphics match the toggle's starting state before any change.
		if (m_toggle != null) 
		{
			ToggleSwitchState();
		}
	}
	public void ToggleSwitchState()
	{
		if (m_toggle.isOn) 
		{
			m_activeGraphic.enabled = true;
			m_inactiveGraphic.enabled = false;
		}
		else 
		{
			m_activeGraphic.enabled = false;
			m_inactiveGraphic.enabled = true;
		}
	}
}
