/*
 * Answers asset bundle queries for one SKU at a time, each keyed by a SKU key string. It reports
 * whether the SKU has a bundle or a store bundle, and gives the store bundle's path, CRC, key,
 * name, labels, URL, Unity version, variance, version, storage priority, and permanent and
 * required flags.
 */
namespace CYDAVIK.Store.Interface
{

    public interface IBundlePayload
    {
        
        bool GetSkuHasBundle( string skuKey );

        bool GetSkuHasStoreBundle( string skuKey );

        string GetSkuBundleStorePath( string skuKey );

        /// <summary>
        /// Returns the CRC as an unsigned 32-bit value.
        /// </summary>
        uint GetSkuBundleStoreCrc( string skuKey );

        bool GetSkuBundleStoreIsPermanent( string skuKey );

        bool GetSkuBundleStoreIsRequired( string skuKey );

        string GetSkuBundleStoreKey( string skuKey );

        string[] GetSkuBundleStoreLables( string skuKey );

        string GetSkuBundleStoreName( string skuKey );

        int GetSkuBundleStoreStoragePriority( string skuKey );

        string GetSkuBundleStoreUnityVersion( string skuKey );

        string GetSkuBundleStoreUrl( string skuKey );

        string GetSkuBundleStoreVariance( string skuKey );

        int GetSkuBundleStoreVersion( string skuKey );

    }

}
