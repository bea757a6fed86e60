/*
 * Describes one store category: a button for each of two states, name, label, type and argument
 * strings, its items and the payload they come from, and navigation parameters. Select and
 * Deselect pair with the OnSelected and OnDeselected events.
 */
using CYDAVIK.Store.IOC.Interface;
using System.Collections.Generic;
using UnityEngine;
using System;

namespace CYDAVIK.Store.Interface
{
    public interface ICategory
    {
        event Action<ICategory> OnSelected;
        event Action<ICategory> OnDeselected;

        IButtonEvents ButtonNormal { get; set; }
        IButtonEvents ButtonSelected { get; set; }
        string Name { get; set; }
        string Label { get; set; }
        string Type { get; set; }
        string Arguments { get; set; }

        List<IItem> items { get; set; }

        ICategoryItemsPayload payload { get; set; }

        void NavParameterAdd(string newNav);
        bool NavParameterCheck(string nav);
        /// <summary>
        /// Takes a long SKU, the same type as IItemSku.sku and IItem.SelectBySku.
        /// </summary>
        void SelectItemBySku(long sku);

        void Select();
        void Deselect();
        void CleanUp();
        void ButtonNormalHold();
    }
}
