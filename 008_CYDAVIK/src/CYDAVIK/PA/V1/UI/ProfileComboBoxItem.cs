/*
 * Profile entry in a combo box: a label item that also shows a hidden panel while selected. Its
 * data pairs a user id with the displayed name.
 */
using DG.Tweening;
using UnityEngine;

namespace CYDAVIK.PA.V1.UI
{
    public class ProfileComboBoxItem : LabelComboBoxItem<ProfileComboboxItemData>
    {
        [SerializeField]
        GameObject m_hiddenPanel;

        public override void Initialize(ProfileComboboxItemData data)
        {
            base.Initialize(data);

            var _data = data;
            if (data == null)
                return;

            m_itemLabel.text = _data.text;
        }

        protected override void Select(bool isSelected)
        {
            base.Select(isSelected);

            // The hidden panel is active exactly while the item is selected.
            m_hiddenPanel.SetActive(isSelected);
        }
    }

    public class ProfileComboboxItemData : LabelComboboxItemData
    {
        public string userId;

        /// <summary>
        /// The name becomes the label text, and the id is kept for lookup.
        /// </summary>
        public ProfileComboboxItemData(string id,string name) : base(name)
        {
            userId = id;
        }
    }
}
