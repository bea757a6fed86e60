/*
 * Builds a horizontal set of tabs under this object, and all of them share its ToggleGroup. Tabs
 * are either created from strings through TabElement.Create or adopted from existing TabElements.
 * In both cases each tab's OnButtonPressed is routed to TabChanged, which records the current
 * index and tab and raises OnTabSelected. Awake must have cached the container and group before
 * either Initialize runs. Optionally, TabGeneration resizes the tabs so their label padding is
 * equal across the bar.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.PA.V1.UI
{

  [RequireComponent(typeof(ToggleGroup))]
  public class TabMenu : MonoBehaviour
  {
    // constants <editor-fold desc="Constants">
    private const string CONTAINER_NAME = "TabMenu";

    /// <summary>
    /// The font size given to every tab label before TabGeneration measures text widths.
    /// </summary>
    private static readonly int SIZE_FONT_INIT = 2;
    // </editor-fold>

    // events
    // <editor-fold desc="Events">
    public event TabSelectedDelegate OnTabSelected;
    // </editor-fold>

    // private variables
    // <editor-fold desc="Private Variables">
    [SerializeField]
    private Transform m_tabMenuContainer;
    [SerializeField]
    private TabElement m_currentTab;
    [SerializeField]
    private int m_currentTabIndex;
    [SerializeField]
    private ToggleGroup m_tabGroup;
    /// <summary>
    /// TabChanged looks tabs up here by their Id, so an Id must equal the tab's position in this
    /// list.
    /// </summary>
    [SerializeField]
    private List<TabElement> m_tabItensList = new List<TabElement>();
    // </editor-fold>

    // properties
    // <editor-fold desc="Properties">
    public List<TabElement> tabItemsList
    {
      get => m_tabItensList;
      set => m_tabItensList = value;
    }

    public TabElement currentTab { get => m_currentTab; }

    /// <summary>
    /// The setter only stores the number; it neither selects a tab nor updates currentTab.
    /// </summary>
    public int currentTabIndex { get => m_currentTabIndex; set => m_currentTabIndex = value; }

    public ToggleGroup tabGroup { get => m_tabGroup; }
    // </editor-fold>

    // commands
    // <editor-fold desc="Commands">
    private void Awake()
    {
      m_tabMenuContainer = transform;
      m_tabGroup = m_tabMenuContainer.GetComponent<ToggleGroup>();
    }

    /// <summary>
    /// Resizing has to run after every tab exists, because widths are shares of the total label
    /// length.
    /// </summary>
    public void Initialize(string[] tabs, bool tabGenerationByText = false)
    {
      for (int i = 0; i < tabs.Length; i++)
      {
        AddItem(tabs[i]);
      }

      if (tabGenerationByText)
      {
        TabGeneration();
      }
    }

    /// <summary>
    /// Each element keeps its current label, read from its child text, and gets its array position
    /// as Id. Those Ids match list positions only when the list started empty.
    /// </summary>
    public void Initialize(TabElement[] tabElements)
    {
      for (int i = 0; i < tabElements.Length; i++)
      {
        tabElements[i].Initialize(i, tabElements[i].label, m_tabGroup);
        m_tabItensList.Add(tabElements[i]);
        tabElements[i].OnButtonPressed += TabChanged;
        if (i == 0)
        {
          // Switching a toggle on through isOn fires its onValueChanged when the value changes, so
          // TabChanged(0) runs and OnTabSelected reaches anyone already subscribed.
          tabElements[i].tabButton.isOn = true;
        }
        else
        {
          tabElements[i].tabButton.isOn = false;
        }
      }
    }

    /// <summary>
    /// Uses the current count as the index, so the third tab added gets Id 2, which is its list
    /// position.
    /// </summary>
    public void AddItem(string item)
    {
      AddItem(item, m_tabItensList.Count);
    }

    /// <summary>
    /// The index only sets the Id and whether the toggle starts on. The tab is still appended at
    /// the end of the list and the hierarchy, so the index should equal the current count.
    /// </summary>
    public void AddItem(string item, int index)
    {
      var tabElement = TabElement.Create(m_tabMenuContainer);
      tabElement.Initialize(index, item, m_tabGroup);
      m_tabItensList.Add(tabElement);
      tabElement.OnButtonPressed += TabChanged;
      if (index == 0)
      {
        tabElement.tabButton.isOn = true;
      }
      else
      {
        tabElement.tabButton.isOn = false;
      }
    }

    /// <summary>
    /// tabIndex is used directly as a list position, so an index outside the list throws
    /// ArgumentOutOfRangeException.
    /// </summary>
    public void TabChanged(int tabIndex)
    {
      m_currentTabIndex = tabIndex;
      m_currentTab = m_tabItensList[m_currentTabIndex];

      if (OnTabSelected != null)
      {
        OnTabSelected(tabIndex);
      }
    }
    // </editor-fold>

    #region Private Methods
    // <editor-fold desc="Private Methods">
    private void TabGeneration()
    {
      int maxFont = 0;
      float totalText = 0;
      float tabWidth = 0f;
      float fontAverage = 0f;
      var rect = GetComponent<RectTransform>();
      tabWidth = rect.rect.width;

      foreach (var tabElement in m_tabItensList)
      {
        // Sums the label lengths in characters. For example, "Home" and "Settings" give 12.
        totalText += tabElement.label.Length;
      }

      foreach (var tabElement in m_tabItensList)
      {
        var element = tabElement.GetComponent<LayoutElement>();

        // Gives each tab a share of the bar width that is proportional to its label length. For
        // example, a 600 wide bar gives "Home" 200 and "Settings" 400.
        var width = tabWidth / totalText * tabElement.label.Length;
        element.preferredWidth = width;

        var text = tabElement.GetComponentInChildren<TMPro.TextMeshProUGUI>();
        // Every tab needs a LayoutElement and a TextMeshProUGUI child here, and every label is set
        // to the same font size before its width is read.
        text.fontSize = SIZE_FONT_INIT;

        if (text.fontSize < maxFont || maxFont == 0)
        {
          maxFont = (int)text.fontSize;
        }
      }

      foreach (var tabElement in m_tabItensList)
      {
        var element = tabElement.GetComponent<LayoutElement>();
        var widthLayoutElement = element.preferredWidth;
        var text = tabElement.GetComponentInChildren<TMPro.TextMeshProUGUI>();
        var widthTextPreferred = text.preferredWidth;

        // Adds half of each tab's spare room, which is its allotted width minus its text width.
        // For example, texts 100 and 300 wide in 200 and 400 leave 50 and 50.
        fontAverage += (widthLayoutElement - widthTextPreferred) / 2f;
      }
      fontAverage = fontAverage / m_tabItensList.Count;

      foreach (var tabElement in m_tabItensList)
      {
        var element = tabElement.GetComponent<LayoutElement>();
        var text = tabElement.GetComponentInChildren<TMPro.TextMeshProUGUI>();
        // Each tab ends at its own text width plus the average spare room, so all tabs get equal
        // padding. In the example the widths become 150 and 350.
        element.preferredWidth = text.preferredWidth + fontAverage;
      }
    }
    // </editor-fold>

    #endregion

    // callback delegate
    // <editor-fold desc="Callback Delegate">
    public delegate void TabSelectedDelegate(int index);
    // </editor-fold>
  }
}
