/*
 * Contract for the pooled scroll list: settable prefab, spacing, mutator and model provider, a
 * read-only item count, and a call that rebuilds every pooled item.
 */
using UnityEngine;

namespace CYDAVIK.UIServices.V1.Interfaces.Components.PooledScrollRect
{
    public interface IPooledScrollRect
    {
        IPooledScrollRectItemMutator ItemMutator { get; set; }
        IPooledScrollRectDataModelProvider ModelProvider { get; set; }
        
        RectTransform ItemPrefab { get; set; }
        float ItemSpacing { get; set; }
        int NumItems { get; }

        void RecreateItems();
    }
}
