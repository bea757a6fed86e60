/*
 * Switches between the notes-on and notes-off visuals and tells the keyboard manager to show or
 * hide every key name.
 */
using UnityEngine;

public class UIToogleNotes : MonoBehaviour
{
    public GameObject m_notesOnObject;
    public GameObject m_notesOffObject;

    public KeyboardManager m_keyboardManager;

    public void ToogleNotes(bool state)
    {
        // It acts only on a change: asking for on while the on object is already active does
        // nothing, so ShowHideAllNames is not called again.
        if (state && !m_notesOnObject.activeSelf)
        {
            m_notesOnObject.SetActive(true);
            m_notesOffObject.SetActive(false);

            m_keyboardManager.ShowHideAllNames(true);
        }
        else if (!state && !m_notesOffObject.activeSelf)
        {
            m_notesOffObject.SetActive(true);
            m_notesOnObject.SetActive(false);

            m_keyboardManager.ShowHideAllNames(false);
        }
    }
}
