/*
 * Builds an item variant selector around a given GameObject.
 */
using UnityEngine;

namespace CYDAVIK.Store.Interface
{
    public interface IItemVariantSelectorFactory
    {
        IItemVariantSelector Create(GameObject gameObject);
    }
}
