using CYDAVIK.UIComponents.PooledScrollRect.V1.Events;
using UnityEngine;

namespace CYDAVIK.UIComponents.PooledScrollRect.V1.Interfaces {
    /// <summary>
    /// Public interface into the PooledScrollRect
    /// </summary>
    public interface IPooledScrollRect {
        /// <summary>Event fired when a new item is instantiated by the scroll rect</summary>
        event GameObjectInstantiatedHandler ItemInstantiated;
        /// <summary>Item mutator instance</summary>
        IPooledScrollRectItemMutator ItemMutator { get; set; }
        /// <summary>Model provider instance</summary>
        IPooledScrollRectDataModelProvider ModelProvider { get; set; }
        /// <summary>Scrollable item prefab</summary>
        RectTransform ItemPrefab { get; set; }
        /// <summary>Padding rect to use around all items</summary>
        RectOffset Padding { get; set; }
        /// <summary>Amount of space between items</summary>
        float ItemSpacing { get; set; }
        /// <summary>Number of scrollable items (as shown by model provider)</summary>
        int NumItems { get; }
        /// <summary>Completely clear and reinstantiate scroll rect items. Use when datamodel instance has changed</summary>
        void RecreateItems();
        /// <summary>Removes all instantiated scrolled items</summary>
        void Clear();
    }
}
