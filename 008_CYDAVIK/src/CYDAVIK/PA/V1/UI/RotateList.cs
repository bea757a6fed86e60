/*
 * Shows one string of a list in a label and lets two arrow buttons step through it. Initialize
 * stores the items and the mode, then wires the arrows to Step. Step picks the neighbouring index,
 * wrapping in LOOP mode, and passes it to SelectIndex. SelectIndex drops out-of-range indexes,
 * redraws through UpdateCurrentIndexList and raises OnItemSelected. Add and Clear redraw without
 * raising the event.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.PA.V1.UI
{
  /// <summary>
  /// One label with previous/next arrows that steps through a list of texts. FINITE stops at
  /// both ends (the arrow of that end is disabled); LOOP wraps around.
  /// </summary>
  public class RotateList : MonoBehaviour
  {
    public enum RotateListMode
    {
      FINITE,
      LOOP
    }

    public event Action<int> OnItemSelected;

    [SerializeField]
    private Button m_previousButton;
    [SerializeField]
    private Button m_nextButton;
    [SerializeField]
    private TextMeshProUGUI m_label;

    private readonly List<string> m_items = new List<string>();
    private RotateListMode m_mode;
    private int m_currentIndex;

    public int currentIndex { get => m_currentIndex; }

    public int Count { get => m_items.Count; }

    public static RotateList Create(Transform parent, string prefabName)
    {
      GameObject listObject = Instantiate(Resources.Load(prefabName)) as GameObject;
      listObject.transform.SetParent(parent, false);
      return listObject.GetComponent<RotateList>();
    }

    public void Initialize(IEnumerable<string> items, RotateListMode mode)
    {
      m_mode = mode;
      m_items.Clear();
      if (items != null)
      {
        m_items.AddRange(items);
      }
      m_currentIndex = 0;
      m_previousButton.onClick.AddListener(() => Step(-1));
      m_nextButton.onClick.AddListener(() => Step(1));
      UpdateCurrentIndexList();
    }

    public void Clear()
    {
      m_items.Clear();
      m_currentIndex = 0;
      UpdateCurrentIndexList();
    }

    public void Add(string item)
    {
      m_items.Add(item);
      UpdateCurrentIndexList();
    }

    /// <summary>
    /// Out-of-range indexes are ignored.
    /// </summary>
    public void SelectIndex(int index)
    {
      // In FINITE mode a step past either end yields -1 or Count, which is rejected here, so
      // nothing is redrawn and no event fires.
      if (index < 0 || index >= m_items.Count)
      {
        return;
      }
      m_currentIndex = index;
      UpdateCurrentIndexList();
      if (OnItemSelected != null)
      {
        OnItemSelected(m_currentIndex);
      }
    }

    /// <summary>
    /// Hides the arrows; the label then shows whatever SetTextRotateList gives it.
    /// </summary>
    public void OffRotateList()
    {
      m_previousButton.gameObject.SetActive(false);
      m_nextButton.gameObject.SetActive(false);
    }

    public void SetTextRotateList(string text)
    {
      m_label.text = text;
    }

    /// <summary>
    /// Shows the arrows again with the current item's text.
    /// </summary>
    public void UpdateCurrentIndexList()
    {
      m_previousButton.gameObject.SetActive(true);
      m_nextButton.gameObject.SetActive(true);
      m_label.text = m_items.Count > 0 ? m_items[m_currentIndex] : string.Empty;
      // LOOP with a single item is treated as finite, so both arrows are disabled. With three
      // FINITE items at index 0, only the next arrow is enabled.
      bool loop = m_mode == RotateListMode.LOOP && m_items.Count > 1;
      m_previousButton.interactable = loop || m_currentIndex > 0;
      m_nextButton.interactable = loop || m_currentIndex < m_items.Count - 1;
    }

    private void Step(int direction)
    {
      // Returns before the modulo below, which would divide by zero on an empty list.
      if (m_items.Count == 0)
      {
        return;
      }
      int index = m_currentIndex + direction;
      if (m_mode == RotateListMode.LOOP)
      {
        // Adding Count first keeps the result non-negative. With 3 items, stepping back from 0
        // gives (-1 + 3) % 3 = 2, and stepping forward from 2 gives (3 + 3) % 3 = 0.
        index = (index + m_items.Count) % m_items.Count;
      }
      SelectIndex(index);
    }
  }
}
