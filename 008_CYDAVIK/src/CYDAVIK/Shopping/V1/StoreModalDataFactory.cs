/*
 * Creates modal data objects by resolving the requested type from the injected container; the
 * constructor is private and CleanUp does nothing.
 */
using CYDAVIK.KrakenIoc.Core.V1.Interfaces;
using CYDAVIK.Shopping.V1.Interface;
using CYDAVIK.Store.IOC.Interface;
using UnityEngine;

namespace CYDAVIK.Shopping.V1
{
	public class StoreModalDataFactory : IStoreModalDataFactory
	{
		private IContainer _container;

		private StoreModalDataFactory(IContainer container)
		{
			this._container = container;
		}

		public T Create<T>() where T : IModalData
		{
			return _container.Resolve<T>();
		}

		public void CleanUp()
		{
			
		}
	}
}
