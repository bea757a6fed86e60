/*
 * Empty BundlePackage subclass that inherits all storage and lookup behaviour.
 */
using UnityEngine;

namespace CYDAVIK.Core.V1.Bundles
{
    public class LayoutBundlePackage : BundlePackage
    {

    }
}
