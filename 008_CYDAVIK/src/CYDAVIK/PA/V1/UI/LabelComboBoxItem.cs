/*
 * Combo box item that shows a text label and swaps its background and label colours on selection.
 * The colours set in the prefab are captured in Awake and restored on deselection.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.PA.V1.UI
{
    public class LabelComboBoxItem<T>: ComboBoxItem<T> where T : LabelComboboxItemData
    {

        [SerializeField] 
        protected TextMeshProUGUI m_itemLabel;

        [SerializeField] 
        protected Color32 m_selectedBgColor = Color.white;
        [SerializeField] 
        protected Color32 m_selectedTextColor = Color.black;

        private Color32 m_originBgColor;
        private Color32 m_originTextColor;

        protected override void Awake()
        {
            base.Awake();

            // These colours are captured before any selection happens, so deselecting restores the
            // prefab's look and not the selected colours.
            m_originBgColor = m_itemBtn.image.color;
            m_originTextColor = m_itemLabel.color;
        }

        protected override void Select(bool isSelected)
        {
            base.Select(isSelected);

            m_itemBtn.image.color = isSelected ? m_selectedBgColor : m_originBgColor;
            m_itemLabel.color = isSelected ? m_selectedTextColor : m_originTextColor;
        }

        public override void Initialize(T data)
        {
            base.Initialize(data);

            var _data = data;
            // With null data, base.Initialize still runs, but the label keeps its current text.
            if (data == null)
                return;

            m_itemLabel.text = _data.text;
        }
    }

    /// <summary>
    /// Item data that carries the text shown by LabelComboBoxItem.
    /// </summary>
    public class LabelComboboxItemData :ComboBoxItemData
    {
        public string text;

        public LabelComboboxItemData(string itemText)
        {
            text = itemText;
        }
    }
}
