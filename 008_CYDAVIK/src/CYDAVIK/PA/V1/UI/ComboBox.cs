/*
 * Generic drop-down that keeps data (T1) apart from item views (T2). Create loads the ComboBox
 * prefab and, if it has no value item, clones the item prefab into the value slot with its button
 * disabled so that it only displays. Initialize clears and rebuilds the list through AddItem. Each
 * item's OnClick routes to OnItemSelected, which marks that item alone as selected, copies its
 * data into the value item and raises OnItemChanged. Open and Close swap the control button's
 * listener so one button toggles the list, scaling it in and out on Y with DOTween.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.PA.V1.UI
{
    /// <summary>
    /// ComBox components. View and data are separated.
    /// Does not have own logic for changing data 
    /// </summary>
    public class ComboBox<T1, T2> : MonoBehaviour
         where T1 : ComboBoxItemData
         where T2 : ComboBoxItem<T1>
    {
        public static readonly string PREFAB_PATH = "ComboBox";
        public static ComboBox<T1, T2> Create(Transform parent)
        {
            ComboBox<T1, T2> comboBox = Create();
            if (comboBox == null)
            {
                return null;
            }
            comboBox.transform.SetParent(parent, false);
            return comboBox;
        }

        /// <summary>
        /// Returns null with a logged error when the prefab is missing or has no component of this
        /// ComboBox&lt;T1, T2&gt; type or a subclass.
        /// </summary>
        public static ComboBox<T1, T2> Create()
        {
            GameObject comboBoxPrefab = Resources.Load(PREFAB_PATH) as GameObject;
            if (comboBoxPrefab == null)
            {
                Debug.LogError("Can't load prefab from path " + PREFAB_PATH);
                return null;
            }
            GameObject comboBoxObject = GameObject.Instantiate<GameObject>(comboBoxPrefab);
            ComboBox<T1, T2> comboBox = comboBoxObject.GetComponent<ComboBox<T1, T2>>();
            if (comboBox == null)
            {
                Debug.LogError("Prefab loaded from " + PREFAB_PATH + " doesn't contain ComboBox component");
                return null;
            }
            if (comboBox.m_valueItem == null)
            {
                comboBox.m_valueItem = GameObject.Instantiate<T2>(comboBox.m_itemPrefab);
                comboBox.m_valueItem.transform.SetParent(comboBox.m_valueItemContainer, false);
                comboBox.m_valueItem.isEnabled = false;
            }
            return comboBox;
        }

        [SerializeField]
        protected RectTransform m_valueItemContainer;

        [SerializeField]
        protected Button m_ControlBtn;

        [SerializeField]
        protected RectTransform m_ItemContainer;

        [SerializeField]
        protected T2 m_itemPrefab;

        [SerializeField]
        protected T2 m_valueItem;

        [SerializeField]
        protected float m_openTime = 0.05f;

        /// <summary>
        /// Null until the first selection, because the value item only receives data in
        /// OnItemSelected.
        /// </summary>
        public ComboBoxItemData selectedData
        {
            get
            {
                return this.m_valueItem.itemData;
            }
        }

        protected List<ComboBoxItem<T1>> m_items = new List<ComboBoxItem<T1>>();

        public delegate void ItemDataActionDelegate(T1 itemData);

        public event ItemDataActionDelegate OnItemChanged;

        /// <summary>
        /// Set by Open and not cleared by Close, so once the list has been opened, every later
        /// selection also closes it.
        /// </summary>
        protected bool isCloseNeeded;

        /// <summary>
        /// Starts with the list hidden and the value item not clickable; the first control click
        /// opens the list.
        /// </summary>
        protected virtual void Start()
        {
            this.m_ItemContainer.gameObject.SetActive(false);
            if (this.m_valueItem != null)
            {
                this.m_valueItem.isEnabled = false;
            }
            m_ControlBtn.onClick.AddListener(Open);
        }

        public virtual void Initialize(T1[] itemsList)
        {
            Clear();
            foreach (T1 item in itemsList)
            {
                AddItem(item);
            }
        }

        public virtual void AddItem(T1 itemData)
        {
            T2 componentItem = GameObject.Instantiate<T2>(this.m_itemPrefab);
            if (componentItem == null)
            {
                Debug.LogWarning("Can't retrieve combo bom item component from setted item prefab");
                return;
            }
            componentItem.Initialize(itemData);
            componentItem.OnClick += OnItemSelected;
            // SetParent keeps the world position here, so scale and local z are reset afterwards
            // rather than taken from the container.
            componentItem.transform.SetParent(this.m_ItemContainer);
            componentItem.transform.localScale = Vector3.one;
            var componentTransformPosition = componentItem.transform.localPosition;
            componentTransformPosition.z = 0;
            componentItem.transform.localPosition = componentTransformPosition;
            m_items.Add(componentItem);
        }

        /// <summary>
        /// Out-of-range indexes only log a warning; with 3 items, index 3 changes nothing.
        /// </summary>
        public virtual void SelectItem(int index)
        {
            if (index >= 0 && index < m_items.Count)
            {
                OnItemSelected(m_items[index]);
            }
            else
            {
                Debug.LogWarning("Can't fing item with index " + index + "in ComboBox " + this.GetType() + " with " + m_items.Count);
            }
        }

        /// <summary>
        /// A click first toggles the item inside ComboBoxItem, then this method resets every item
        /// and selects the clicked one, so it always ends up selected.
        /// </summary>
        protected virtual void OnItemSelected(ComboBoxItem<T1> item)
        {
            foreach (T2 i in this.m_items)
            {
                i.isSelected = false;
            }
            item.isSelected = true;
            this.m_valueItem.itemData = item.itemData;

            if (OnItemChanged != null)
            {
                OnItemChanged(this.m_valueItem.itemData);
            }

            if (isCloseNeeded)
            {
                Close();
            }
        }

        /// <summary>
        /// m_items is emptied first, so SelectItem indexes restart at zero with the next AddItem;
        /// children are destroyed from the last one back.
        /// </summary>
        protected virtual void Clear()
        {
            this.m_items.Clear();
            for (int i = this.m_ItemContainer.childCount - 1; i >= 0; i--)
            {
                Destroy(this.m_ItemContainer.GetChild(i).gameObject);
            }
        }

        public virtual void Open()
        {
            m_ControlBtn.onClick.RemoveListener(Open);
            m_ControlBtn.onClick.AddListener(Close);
            this.m_ItemContainer.gameObject.SetActive(true);
            var tweener = this.m_ItemContainer.transform;
            tweener.localScale = new Vector3(1, 0.0f, 1);
            // Starts from zero height and grows to full height over m_openTime seconds, 0.05 by
            // default.
            tweener.DOScaleY(1, m_openTime);
            m_ControlBtn.targetGraphic.rectTransform.Rotate(0, 0, 0, Space.Self);
            isCloseNeeded = true;
        }

        public virtual void Close()
        {
            print("closing combobox");
            m_ControlBtn.onClick.RemoveListener(Close);
            m_ControlBtn.onClick.AddListener(Open);
            var tweener = this.m_ItemContainer.transform;
            // The list is deactivated only when the shrink tween finishes, so it stays visible
            // while collapsing.
            tweener.DOScaleY(0, m_openTime).OnComplete(() =>
            {
                this.m_ItemContainer.gameObject.SetActive(false);
            });
            m_ControlBtn.targetGraphic.rectTransform.Rotate(0, 0, 180, Space.Self);
        }
    }

    /// <summary>
    /// Data component for ComboBox. Used to display data and combobox value item
    /// </summary>
    public class ComboBoxItemData
    {

    }
}
