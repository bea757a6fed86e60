/*
 * Creates item variant selectors by resolving them from an injected IoC container, passing the
 * target GameObject to the resolve call.
 */
using CYDAVIK.KrakenIoc.Core.V1.Interfaces;
using UnityEngine;

namespace CYDAVIK.Store.IOC
{
    public class ItemVariantSelectorFactory : CYDAVIK.Store.Interface.IItemVariantSelectorFactory
    {
        private IContainer _container;

        /// <summary>
        /// Private, so code outside the class cannot construct it with new.
        /// </summary>
        private ItemVariantSelectorFactory(IContainer container)
        {
            _container = container;
        }

        public CYDAVIK.Store.Interface.IItemVariantSelector Create(GameObject gameObject)
        {
            CYDAVIK.Store.Interface.IItemVariantSelector selector = _container.Resolve<CYDAVIK.Store.Interface.IItemVariantSelector>(gameObject);
            return selector;
        }
    }
}
