/*
 * Empty BundlePackage subclass that relies entirely on inherited list lookup.
 */
using UnityEngine;


namespace CYDAVIK.Core.V1.Bundles
{
    public class TextureBundlePackage : BundlePackage
    {

    }
}
