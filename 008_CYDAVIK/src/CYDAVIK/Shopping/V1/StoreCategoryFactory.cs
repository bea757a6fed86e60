/*
 * Creates store categories by resolving IStoreCategory from the given container; CleanUp does
 * nothing.
 */
using CYDAVIK.KrakenIoc.Core.V1.Interfaces;
using CYDAVIK.Shopping.V1.Interface;
using UnityEngine;

namespace CYDAVIK.Shopping.V1
{
    public class StoreCategoryFactory : IStoreCategoryFactory
    {
        private IContainer _container;

        /// <summary>
        /// The constructor is private, so only the container can build this class.
        /// </summary>
        private StoreCategoryFactory (IContainer container)
        {
            _container = container;
        }

        public IStoreCategory Create()
        {
            IStoreCategory storeCategory = _container.Resolve<IStoreCategory>();
            if (storeCategory == null) Debug.Log("cat is null ");
            return storeCategory;
        }

        public void CleanUp()
        {
        }
    }
}
