/*
 * Turns a bundle name into a full bundle path through a lazily created singleton built on
 * VariantSelector. SelectBundleName first settles the target source with AssetPathConfig, then
 * gathers perfect-match and default variant names, lets GetExistedMatchNamesList choose one list,
 * and prefixes bundleName with the folder path that list forms. Any exception is reported through
 * ErrorHandler, and both that case and a missing match return null.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using CYDAVIK.Error.V1;

namespace CYDAVIK.Assets.V2
{
    public class AssetBundleVariantSelector : VariantSelector
    {
        static AssetBundleVariantSelector m_instance = null;

        private AssetBundleVariantSelector()
        {
        }

        /// <summary>
        /// Created on the first access through the private constructor; every later access returns
        /// the same object.
        /// </summary>
        public static AssetBundleVariantSelector instance
        {
            get
            {
                if (m_instance == null)
                    m_instance = new AssetBundleVariantSelector();

                return AssetBundleVariantSelector.m_instance;
            }
        }

        public string SelectBundleName(String bundleName, string assetName = null, AssetSourceType recomendedSource = AssetSourceType.REGULAR)
        {
            try
            {
                //====================== TO CALCULATE RELATIVE PATH ======================
                if (assetName == null)
                {
                    assetName = AssetBundleRequest.ExtractDefaultAssetName(bundleName);
                }
                //====================== TO CALCULATE RELATIVE PATH ======================

                AssetSourceType assetTargetSource = AssetPathConfig.instance.DetectTargetAssetsSource(recomendedSource);

                List<string> perfectMatchNamesList = GetPerfectMatchNamesList(bundleName, assetTargetSource);

                List<string> defaultMatchNames = GetDefaultMatchNamesList(assetTargetSource);

                // assetName, derived from the last path segment when omitted, is used only here
                // and in the error text of the catch.
                List<string> selectedListVariants = GetExistedMatchNamesList(perfectMatchNamesList, defaultMatchNames, bundleName, assetName, assetTargetSource);

                if (selectedListVariants == null)
                {
                    Debug.LogError("Can not find bundle for key = " + bundleName);
                    return null;
                }

                // ListToPath forms the folder part, and bundleName is appended after exactly one
                // '/'.
                return ListToPath(selectedListVariants) + "/" + bundleName;
            }
            catch (System.Exception ex)
            {
                String nameExeptionSrc = this.GetType().Name + ": We have error when we select keyName =  " + bundleName + "@" + assetName;

                ErrorHandler.TrackError(CYDAVIK.Error.V1.ErrorCategory.ERROR, "OnSelectBundle", bundleName, nameExeptionSrc, ex);
            }

            return null;
        }
    }
}
