/*
 * Paints a target graphic with the active or inactive color, chosen by the sibling Toggle's isOn
 * whenever ToggleColorSwitch is called.
 */
using UnityEngine;
using UnityEngine.UI;

public class ToggleColor : MonoBehaviour
{
	private Toggle m_toggle;
	[SerializeField] private Graphic m_targetGraphic;
	[SerializeField] private Color32 m_activeColor;
	[SerializeField] private Color32 m_inactiveColor;

	private void Awake()
	{
		m_toggle = GetComponent<Toggle>();
	}
	/// <summary>
	/// Nothing sets the color at startup; it changes only on this call.
	/// </summary>
	public void ToggleColorSwitch()
	{
		if (m_toggle.isOn) 
		{
			m_targetGraphic.color = m_activeColor;
		}
		else 
		{
			m_targetGraphic.color = m_inactiveColor;
		}
	}
}
