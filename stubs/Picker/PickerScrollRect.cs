// Stand-in for the Picker UI asset (Picker.PickerScrollRect): a wheel picker whose items are the children of its content; one item is selected,
// and OnValueChanged is raised when the selection changes.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Picker
{
    public class PickerScrollRect : ScrollRect
    {
        public event Action OnValueChanged;

        private int m_Selected = -1;

        private Transform Items { get { return content != null ? (Transform)content : transform; } }
        public int ItemCount { get { return Items.childCount; } }
        public string LastItemName { get { return ItemCount == 0 ? null : Items.GetChild(ItemCount - 1).name; } }

        /// <summary>Selects the first item when nothing valid is selected.</summary>
        public void InitItems()
        {
            if (m_Selected < 0 || m_Selected >= ItemCount) Select(ItemCount > 0 ? 0 : -1, true);
        }

        /// <summary>Stacks the items in order along the picker's axis, each its own height (or width) apart.</summary>
        public void FixLayout()
        {
            float offset = 0f;
            for (int i = 0; i < ItemCount; i++)
            {
                var rt = Items.GetChild(i) as RectTransform;
                if (rt == null) continue;
                rt.anchoredPosition = vertical ? new Vector2(rt.anchoredPosition.x, -offset) : new Vector2(offset, rt.anchoredPosition.y);
                offset += vertical ? rt.rect.height : rt.rect.width;
            }
        }

        public GameObject GetSelectedItem() { return m_Selected >= 0 && m_Selected < ItemCount ? Items.GetChild(m_Selected).gameObject : null; }

        public GameObject GetItemByName(string itemName)
        {
            Transform t = Items.Find(itemName);
            return t != null ? t.gameObject : null;
        }

        public bool HasItem(string itemName) { return GetItemByName(itemName) != null; }

        /// <summary>Selects the named item; false when there is none.</summary>
        public bool ScrollTo(string itemName, bool immediate)
        {
            GameObject item = GetItemByName(itemName);
            if (item == null) return false;
            Select(item.transform.GetSiblingIndex(), false);
            return true;
        }

        /// <summary>Copies the last item as a new last item with the given name (and text).</summary>
        public void AddDuplicateItemFromLast(string itemName)
        {
            if (ItemCount == 0) return;
            Transform last = Items.GetChild(ItemCount - 1);
            GameObject copy = Instantiate(last.gameObject, Items);
            copy.name = itemName;
            Text text = copy.GetComponentInChildren<Text>();
            if (text != null) text.text = itemName;
            FixLayout();
        }

        private void Select(int index, bool quiet)
        {
            if (index == m_Selected) return;
            m_Selected = index;
            if (!quiet && OnValueChanged != null) OnValueChanged();
        }
    }
}
