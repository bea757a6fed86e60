/*
 * Fills a pooled item with the data for an index and reports success.
 */
using UnityEngine;

namespace CYDAVIK.UIServices.V1.Interfaces.Components.PooledScrollRect
{
    public interface IPooledScrollRectItemMutator
    {
        bool MutateItem(GameObject item, int index);
    }
}
