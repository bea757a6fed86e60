/*
 * Empty BundlePackage subclass with no members beyond the base class.
 */
using UnityEngine;

namespace CYDAVIK.Core.V1.Bundles
{
    public class VideoBundlePackage : BundlePackage
    {

    }
}
