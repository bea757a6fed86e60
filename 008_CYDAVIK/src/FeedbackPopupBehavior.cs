/*
 * Keeps the serialized confirm button interactable only while the text passed to OnValueChanged is
 * non-empty.
 */
using UnityEngine;
using UnityEngine.UI;

public class FeedbackPopupBehavior : MonoBehaviour {

    [SerializeField]
    Button m_confirmButton;

    public void OnValueChanged(string value)
    {
        m_confirmButton.interactable = value.Length > 0;
    }

    public void OnEndEdit(string value)
    {
        
    }
	
}
