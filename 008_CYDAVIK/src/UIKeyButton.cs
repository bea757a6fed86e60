/*
 * Per-key component that holds the note name KeyboardView turns into a sound key. It can show or
 * hide an optional name label, and it swaps an Image between the pressed and normal sprites to
 * highlight the key.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIKeyButton : MonoBehaviour
{
    public string m_note;

    public Sprite m_pressedSprite;
    public Sprite m_normalSprite;

    [SerializeField]
    private GameObject m_name;

    public void ShowName()
    {
        if (m_name != null)
        {
            m_name.gameObject.SetActive(true);
        }
    }

    public void HideName()
    {
        if (m_name != null)
        {
            m_name.gameObject.SetActive(false);
        }
    }

    public void HighlightKey()
    {
        // GetComponentInChildren checks this object before its children, so an Image on the key
        // itself is the one changed.
        Image image = GetComponentInChildren<Image>();
        image.sprite = m_pressedSprite;
    }

    public void ClearKeyHighlight()
    {
        Image image = GetComponentInChildren<Image>();
        image.sprite = m_normalSprite;
    }
}
