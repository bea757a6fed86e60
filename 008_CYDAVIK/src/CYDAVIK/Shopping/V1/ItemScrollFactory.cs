/*
 * Makes scroll controllers: each Create resolves an IScrollController from the container and
 * initializes it on the given GameObject before returning it.
 */
using CYDAVIK.KrakenIoc.Core.V1.Interfaces;
using CYDAVIK.Store;
using CYDAVIK.Store.IOC.Interface;
using CYDAVIK.Store.Interface;
using CYDAVIK.Shopping.V1.Interface;
using UnityEngine;

namespace CYDAVIK.Shopping.V1
{
    public class ItemScrollFactory : IScrollFactory
    {
        private IContainer _container;

        private ItemScrollFactory(IContainer container)
        {
            _container = container;
        }

        public IScrollController Create(GameObject gameObject) 
        {
            // Create new Scroller Controller
            IScrollController scrollController = _container.Resolve<IScrollController>();
            // Initialize adds the scroller to gameObject, so callers receive a ready controller.
            scrollController.Initialize(gameObject);

            return scrollController;
        }

        public void CleanUp()
        { 
        
        }
    }
}
