/*
 * Declares two empty BundlePackage subclasses of the same name in separate namespaces.
 */
using UnityEngine;
using CYDAVIK.Core.V1.Bundles;

namespace CYDAVIK.Core.V1.Bundles
{
    public class AudioBundlePackage : BundlePackage
    {

    }
}

namespace CYDAVIK.Core.Bundles.V1B
{
    public class AudioBundlePackage : BundlePackage
    {

    }
}
