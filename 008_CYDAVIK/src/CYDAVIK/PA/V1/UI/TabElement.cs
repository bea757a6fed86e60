/*
 * A single toggle-backed tab that a tab bar creates from a Resources prefab and then initializes.
 * Initialize hooks the Toggle's value change to OnButtonClicked and joins the shared ToggleGroup.
 * It also sets the id and label and paints the start colours. When the toggle turns on,
 * OnButtonPressed is raised with the tab's Id. Every state change goes through ChangeTabColor,
 * which stores the state and recolours the background and label. Label text is read from a
 * TextMeshProUGUI child when one exists, and from a legacy Text child otherwise.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.PA.V1.UI
{
  [RequireComponent(typeof(Toggle))]
  public class TabElement : MonoBehaviour
  {
    // constants
    private const string PREFAB_NAME = "TabElement";
    /// <summary>
    /// Only the name set right after instantiation, because the label setter renames the object to
    /// its label once Initialize runs.
    /// </summary>
    private const string CONTAINER_NAME = "TabElement";
    public const string PARENT_TRANSFORM = "TabMenuBar";

    // Events
    public event ButtonPressedDelegate OnButtonPressed;

    // private variables
    [SerializeField]
    private Toggle m_button;
    [SerializeField]
    private bool m_isOn = false;

    /// <summary>
    /// The text colours are fixed here, while the background colours below can also be changed
    /// through public setters.
    /// </summary>
    private Color32 m_normalTextColor = new Color32(19, 95, 188, 255);
    private Color32 m_activeTextColor = new Color32(50, 50, 50, 255);

    private Color32 m_normalColor = new Color32(236, 236, 236, 255);
    private Color32 m_activeColor = new Color32(255, 255, 255, 255);


    // properties
    private int m_id;
    public int Id { get => m_id; set => m_id = value; }

    private string m_label;
    /// <summary>
    /// Reads the child text once and caches it, so later edits to the child text are not seen. The
    /// tab needs a TextMeshProUGUI or Text child, or this throws.
    /// </summary>
    public string label
    {
      get
      {
        if (m_label == null)
        {
          if (GetComponentInChildren<TMPro.TextMeshProUGUI>() != null)
          {
            m_label = GetComponentInChildren<TMPro.TextMeshProUGUI>().text;
          }
          else
          {
            m_label = GetComponentInChildren<Text>().text;
          }
        }
        return m_label;
      }

      // The value is always stored, but the child text and the GameObject name are only updated
      // once m_button is assigned, as Initialize does before setting the label.
      set
      {
        m_label = value;
        if (m_button != null)
        {
          if (GetComponentInChildren<TMPro.TextMeshProUGUI>() != null)
          {
            m_button.GetComponentInChildren<TMPro.TextMeshProUGUI>().text = m_label;
            this.transform.gameObject.name = m_label;
          }
          else
          {
            m_button.GetComponentInChildren<Text>().text = m_label;
            this.transform.gameObject.name = m_label;
          }
        }
      }
    }

    /// <summary>
    /// Writing isOn does not touch the Toggle itself; it only records the state and repaints, so
    /// the ToggleGroup is unaware of it.
    /// </summary>
    public bool isOn { get => m_isOn; set => ChangeTabColor(value); }
    public Toggle tabButton { get => m_button; }

    /// <summary>
    /// Repaints at once with the current state, which dereferences m_button, so set colours only
    /// after Initialize or with the button serialized.
    /// </summary>
    public Color normalColor
    {
      set
      {
        m_normalColor = value;
        ChangeTabColor(isOn);
      }
      get => m_normalColor;
    }

    public Color activeColor
    {
      set
      {
        m_activeColor = value;
        ChangeTabColor(isOn);
      }
      get => m_activeColor;
    }

    // Commads methods
    public static TabElement Create(Transform parent)
    {
      // Loads the prefab by name from a Resources folder. Passing false to SetParent keeps the
      // prefab's local layout values instead of its world position.
      var obj = Instantiate(Resources.Load(PREFAB_NAME)) as GameObject;
      obj.name = CONTAINER_NAME;
      obj.transform.SetParent(parent, false);

      var component = obj.transform.GetComponent<TabElement>();
      if (component == null)
      {
        component = obj.AddComponent<TabElement>();
      }

      return component;
    }

    /// <summary>
    /// Falls back to the Toggle on this object, which RequireComponent guarantees. The button must
    /// be set before the label and colours, because both use it. Each call adds one more listener.
    /// </summary>
    public void Initialize(int index, string label, ToggleGroup group)
    {
      if (m_button == null)
      {
        m_button = this.gameObject.GetComponent<Toggle>();
      }

      m_button.onValueChanged.AddListener(OnButtonClicked);
      m_button.group = group;
      this.Id = index;
      this.label = label;

      ChangeTabColor(m_isOn);
    }

    /// <summary>
    /// Needs a CanvasGroup on this object, which nothing here adds, and the same holds for
    /// EnableTab.
    /// </summary>
    public void DisableTab()
    {
      this.GetComponent<CanvasGroup>().blocksRaycasts = false;
      this.GetComponent<CanvasGroup>().interactable = false;
    }

    public void EnableTab()
    {
      this.GetComponent<CanvasGroup>().blocksRaycasts = true;
      this.GetComponent<CanvasGroup>().interactable = true;
    }

    // private methods 
    private void SetPosition(int index)
    {
      this.transform.SetSiblingIndex(index);
    }

    /// <summary>
    /// The event fires only for a tab turning on. For example, with tab 0 on and tab 2 clicked in
    /// the group, tab 0 just repaints to normal, while tab 2 raises OnButtonPressed(2) and then
    /// repaints to active.
    /// </summary>
    private void OnButtonClicked(bool state)
    {
      if (this.OnButtonPressed != null && state)
      {
        this.OnButtonPressed(this.Id);
      }
      isOn = state;
    }

    private void ChangeTabColor(bool value)
    {
      m_isOn = value;

      if (m_isOn)
      {
        m_button.image.color = m_activeColor;
        if (GetComponentInChildren<TMPro.TextMeshProUGUI>() != null)
        {
          m_button.GetComponentInChildren<TMPro.TextMeshProUGUI>().color = m_activeTextColor;
        }
        else
        {
          m_button.GetComponentInChildren<Text>().color = m_activeTextColor;
        }
      }
      else
      {
        m_button.image.color = m_normalColor;
        if (GetComponentInChildren<TMPro.TextMeshProUGUI>() != null)
        {
          m_button.GetComponentInChildren<TMPro.TextMeshProUGUI>().color = m_normalTextColor;
        }
        else
        {
          m_button.GetComponentInChildren<Text>().color = m_normalTextColor;
        }
      }
    }

    // callback delegate
    public delegate void ButtonPressedDelegate(int index);
  }
}
