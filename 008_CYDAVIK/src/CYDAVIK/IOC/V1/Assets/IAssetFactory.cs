/*
 * Creates GameObjects three ways: empty, copied from an original, or copied and injected through a
 * given IContainer, where recurseChildren is optional and defaults to false.
 */
using UnityEngine;

using CYDAVIK.KrakenIoc.Core.V1.Interfaces;

namespace CYDAVIK.IOC.V1.Assets
{
    public interface IAssetFactory
    {
        GameObject InstantiateEmpty();
        GameObject Instantiate(GameObject original);
        GameObject InstantiateInjected(IContainer container, GameObject original, bool recurseChildren = false);
    }
}
