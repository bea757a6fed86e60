/*
 * View for one combo box entry. A button click toggles its own selected flag and raises OnClick
 * with itself, and any change of selection raises OnSelect. Assigning itemData goes through the
 * virtual Initialize, so subclasses can refresh their view there. isEnabled maps straight onto the
 * button's enabled flag.
 */
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.PA.V1.UI
{
    /// <summary>
    /// Represents item in combobox
    /// </summary>
    public class ComboBoxItem<T> : MonoBehaviour where T : ComboBoxItemData
    {
        [SerializeField]
        protected Button m_itemBtn;

        public delegate void ComboBoxItemDelegate(ComboBoxItem<T> item);

        public event ComboBoxItemDelegate OnClick;
        public event ComboBoxItemDelegate OnSelect;

        private bool m_isSelected;

        public bool isSelected
        {
            get { return this.m_isSelected; }
            // Routes through Select, so OnSelect fires even when the value does not change.
            set { Select(value); }
        }

        public bool isEnabled
        {
            get { return this.m_itemBtn.enabled; }
            set { this.m_itemBtn.enabled = value; }
        }

        private T m_itemData;
        public T itemData
        {
            get
            {
                return this.m_itemData;
            }
            set
            {
                Initialize(value);
            }
        }

        protected virtual void Awake()
        {
            this.m_itemBtn.onClick.AddListener(ItemClicked);
        }

        protected virtual void ItemClicked()
        {
            Select(!isSelected);
            if (OnClick != null)
            {
                OnClick(this);
            }
        }

        protected virtual void Select(bool isItemSelected)
        {
            this.m_isSelected = isItemSelected;
            if (OnSelect != null)
            {
                OnSelect(this);
            }
        }

        public virtual void Initialize(T data)
        {
            this.m_itemData = data;
        }

        /// <summary>
        /// Casts base data to T; on a type mismatch it logs an error and returns null.
        /// </summary>
        protected T Convert(ComboBoxItemData data)
        {
            var typedData = data as T;
            if (typedData == null)
            {
                Debug.LogError("Can't initialize " + this.GetType() + " with data type " + data.GetType());
            }
            return typedData;
        }
    }
}
