/*
 * One numbered level button. Its toggle and label come from serialized fields or are looked up on
 * the object in Awake. A pointer click raises Click with the button itself, and the owner sets the
 * label text and switches between the active and inactive label colors.
 */
using System.Runtime.CompilerServices;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace CYDAVIK.Art.V1.UI
{
    public class LevelSelectButton : MonoBehaviour, IPointerClickHandler
    {
        public static readonly string PREFAB_NAME = "LevelSelectButton";

        public delegate void ClickDelegate(LevelSelectButton levelSelectButton);

        [SerializeField] private int m_Level;
        [SerializeField] private Toggle m_toggle;
        [SerializeField] private TextMeshProUGUI m_label;
        [SerializeField] private Color m_activeColor;
        [SerializeField] private Color m_inactiveColor;

        public event ClickDelegate Click;
        /// <summary>
        /// The owner assigns the level after instantiation, and it is read back through the button
        /// passed to Click.
        /// </summary>
        public int level { get { return m_Level; } set { m_Level = value; } }
        public Toggle toggle { get { return m_toggle; } }

        private void Awake()
        {
            // When there is no toggle on the object, Awake stops here and skips the label lookup
            // and the material step.
            if (m_toggle == null)
            {
                m_toggle = gameObject.GetComponent<Toggle>();
                if (m_toggle == null)
                {
                    return;
                }
            }

            if (m_label == null)
            {
                // Transform.Find searches direct children only, for an object named Label.
                Transform lt = transform.Find("Label");
                
                if (lt != null)
                {
                    m_label = lt.GetComponent<TextMeshProUGUI>();
                }
            }
            
            Material tempMaterial = m_label.fontSharedMaterial;
            // Reassigns the shared material's shader with one looked up by its own name. Because
            // the material is shared, every label using it is affected.
            tempMaterial.shader = Shader.Find (m_label.fontSharedMaterial.shader.name);
        }

        public void OnPointerClick(PointerEventData pointerEventData)
        {
            if (Click != null)
            {
                Click(this);
            }
        }

        public void SetLabel(string label)
        {
            if (m_label != null)
            {
                m_label.text = label;
            }
        }

        public void SetActiveLabel(bool isActive)
        {
            if (isActive)
                m_label.color = m_activeColor;
            else
                m_label.color = m_inactiveColor;
        }
    }
}
