/*
 * Empty BundlePackage subclass; every behaviour comes from the base class.
 */
using UnityEngine;


namespace CYDAVIK.Core.V1.Bundles
{
    public class MixedBundlePackage : BundlePackage
    {

    }
}
