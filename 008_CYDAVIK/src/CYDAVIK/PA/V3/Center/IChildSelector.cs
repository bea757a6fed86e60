/*
 * Profile picker: Initialize loads the items, SelectItem chooses by index, and ItemChanged reports
 * the chosen item.
 */
namespace CYDAVIK.PA.V3.Center
{
    using System;
    using PA.V1.UI;

    public interface IChildSelector
    {
        event Action<ProfileComboboxItemData> ItemChanged;
		void Initialize(ProfileComboboxItemData[] items);
		void SelectItem(int index);
	}
}
