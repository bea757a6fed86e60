/*
 * Builds categories by resolving ICategory from the IoC container it was given, so each Create
 * returns whatever the container binds to that interface.
 */
using CYDAVIK.KrakenIoc.Core.V1.Interfaces;
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.Store {
public class CategoryFactory : Interface.ICategoryFactory
{
    private CategoryFactory(IContainer container)
    {
        _container = container;
    }

	public Interface.ICategory Create()
	{
		Interface.ICategory returnValue = _container.Resolve<Interface.ICategory>();
		return returnValue;
	}

	private IContainer _container;
}
}
