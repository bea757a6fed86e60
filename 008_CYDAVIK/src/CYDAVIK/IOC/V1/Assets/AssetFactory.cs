/*
 * Creates GameObjects for the IoC layer: empty ones, clones placed at the world origin with no
 * rotation, and clones run through the container's injector.
 */
using CYDAVIK.KrakenIoc.Core.V1.Interfaces;
using System;
using UnityEngine;
namespace CYDAVIK.IOC.V1.Assets
{
	public class AssetFactory : IAssetFactory
	{
		public GameObject InstantiateEmpty()
		{
			return new GameObject();
		}
		public GameObject Instantiate(GameObject original)
		{
			return UnityEngine.Object.Instantiate<GameObject>(original, Vector3.zero, Quaternion.identity);
		}
		public GameObject InstantiateInjected(IContainer container, GameObject original, bool recurseChildren = false)
		{
			GameObject gameObject = this.Instantiate(original);
			// Unity's bool conversion skips injection for a null or destroyed clone, which is
			// returned as is.
			if (gameObject)
			{
				container.Injector.InjectGameObject(gameObject, recurseChildren);
			}
			return gameObject;
		}
	}
}
