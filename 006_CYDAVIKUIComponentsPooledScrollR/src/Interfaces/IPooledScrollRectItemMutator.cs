using UnityEngine;

namespace CYDAVIK.UIComponents.PooledScrollRect.V1.Interfaces {
    /// <summary>
    /// Interface to mutate or populate instantiated models
    /// </summary>
    public interface IPooledScrollRectItemMutator {
        /// <summary>Method to mutate or populate an instantiated gameobject (from ScrollRect Content)</summary>
        /// <param name="item">Gameobject to mutate</param>
        /// <param name="index">Item index to mutate/populate</param>
        bool MutateItem(GameObject item, int index);
    }
}
