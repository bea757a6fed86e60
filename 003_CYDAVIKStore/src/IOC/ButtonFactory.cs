/*
 * Creates button event components by resolving IButtonEvents from the container and passing the
 * target GameObject to the resolve call; CleanUp has nothing to release.
 */
using CYDAVIK.KrakenIoc.Core.V1.Interfaces;
using UnityEngine;

namespace CYDAVIK.Store.IOC {
public class ButtonFactory : Interface.IButtonFactory
{
    private ButtonFactory(IContainer container)
    {
        _container = container;
    }

	public Interface.IButtonEvents Create(GameObject gameObject)
	{
		Interface.IButtonEvents returnValue = _container.Resolve<Interface.IButtonEvents>(gameObject);
		return returnValue;
	}

	public void CleanUp()
	{
	}

	private IContainer _container;
}
}
