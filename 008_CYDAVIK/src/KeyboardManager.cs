/*
 * Indexes the child key buttons by note name in Awake and applies highlight, clear and show or
 * hide name calls to them. Lookups use each button's m_note, the same ids that HighlightPlayer
 * passes in. Unknown ids are ignored.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class KeyboardManager : MonoBehaviour
{
    private bool m_showingNames;

    private Dictionary<string, KeyButtonInfo> m_keyButtonsInfo;

    private List<KeyButtonInfo> m_currentHighlightedKeys;

    void Awake()
    {
        // Without the includeInactive flag, only active children are collected, so inactive keys
        // are never indexed.
        UIKeyButton[] _keyButtons = GetComponentsInChildren<UIKeyButton>();
        m_keyButtonsInfo = new Dictionary<string, KeyButtonInfo>();
        foreach (UIKeyButton key in _keyButtons)
        {
            // Two buttons with the same m_note make Dictionary.Add throw, and Awake stops at that
            // point.
            m_keyButtonsInfo.Add(key.m_note, new KeyButtonInfo() { KeyButton = key, Button = key.GetComponent<Button>() });
        }

        m_currentHighlightedKeys = new List<KeyButtonInfo>();
    }

    // Use this for initialization
    void Start()
    {
        m_showingNames = false;
    }

    public Dictionary<string, KeyButtonInfo> KeyButtonsInfo
    {
        get
        {
            return m_keyButtonsInfo;
        }
    }

    /// <summary>
    /// Ids with no matching key, such as a note outside the keyboard's range, are skipped silently.
    /// </summary>
    public void HighlightKey(string key)
    {
        if (m_keyButtonsInfo.ContainsKey(key))
        {
            var keyInfo = m_keyButtonsInfo[key];
            keyInfo.KeyButton.HighlightKey();
            m_currentHighlightedKeys.Add(keyInfo);
        }
    }

    public void ClearHighlight(string key)
    {
        if (m_keyButtonsInfo.ContainsKey(key))
        {
            var keyInfo = m_keyButtonsInfo[key];
            keyInfo.KeyButton.ClearKeyHighlight();
        }
    }

    /// <summary>
    /// The flag is stored before the loop, and every key receives the same show or hide call.
    /// </summary>
    public void ShowHideAllNames(bool showingNames)
    {
        m_showingNames = showingNames;
        foreach (var extra in m_keyButtonsInfo)
        {
            if (m_showingNames)
            {
                extra.Value.KeyButton.ShowName();
            }
            else
            {
                extra.Value.KeyButton.HideName();
            }
        }
    }

    /// <summary>
    /// Clears every key, whether or not it was highlighted through HighlightKey.
    /// </summary>
    public void ClearAllNotes()
    {
        foreach (var info in m_keyButtonsInfo)
        {
            var previousHighlightedKeyInfo = info.Value;
            previousHighlightedKeyInfo.KeyButton.ClearKeyHighlight();
        }
    }

    public class KeyButtonInfo
    {
        public UIKeyButton KeyButton;
        public Button Button;
    }
}
