/*
 * Builds store items and their SKUs from a category's payload, resolving each new instance from
 * the IoC container and filling it by item index or SKU key. CreateItemList walks every item
 * index, CreateItem fills one item and calls CreateSkuList for its SKUs, and CreateSku fills one
 * SKU, adding an asset manifest only when the payload reports a store bundle. Once the SKUs exist,
 * the item's current SKU is picked at random, preferring unowned ones.
 */
using System.Collections.Generic;
using CYDAVIK.KrakenIoc.Core.V1.Interfaces;
using CYDAVIK.Store.Interface;
using UnityEngine;

namespace CYDAVIK.Store
{
    public class ItemFactory : IItemFactory
    {
        private IContainer _container;

        /// <summary>
        /// The constructor is private, so outside code cannot create the factory with new; the
        /// container it receives is used for every later Resolve.
        /// </summary>
        private ItemFactory(IContainer container)
        {
            _container = container;
        }

        public IItem CreateItem()
        {
            IItem outfit = _container.Resolve<IItem>();

            return outfit;
        }

        public IItem CreateItem(ICategory category, int itemIndex)
        {
            IItem outfit = _container.Resolve<IItem>();
            outfit.category = category;
            outfit.id = category.payload.GetItemId(itemIndex);
            outfit.name = category.payload.GetItemName(itemIndex);
            outfit.tickets = category.payload.GetItemTickets(itemIndex);
            outfit.isNew = category.payload.GetItemIsNew(itemIndex);
            outfit.removeHair = category.payload.GetItemPropertHasHair(itemIndex);
            // SKUs are built after the item fields so each SKU can point back to this item, and
            // before currentSku, which is an index into this list rather than a sku value.
            outfit.skus = CreateSkuList(category, outfit, itemIndex);
            outfit.currentSku = SelectRandomUnownedSkuIndex(outfit.skus);
            return outfit;
        }

        public List<IItem> CreateItemList(ICategory category)
        {
            List<IItem> outfitList = new List<IItem>();

            int outfitCount = category.payload.GetItemCount();
            for (int i = 0; i < outfitCount; i++)
            {
                IItem outfit = CreateItem(category, i);
                outfitList.Add(outfit);
            }

            return outfitList;
        }

        public IItemSku CreateSku(ICategory category, IItem item, int itemIndex, string skuKey)
        {
            IItemSku itemSku = _container.Resolve<IItemSku>();
            itemSku.item = item;
            // Convert.ToInt64 throws FormatException for a non-numeric key and OverflowException
            // for one outside the long range, so the whole CreateItem call fails; a null key
            // yields 0.
            itemSku.sku = System.Convert.ToInt64(skuKey);
            itemSku.audioPath = category.payload.GetItemSkuAudioPath(itemIndex, skuKey);
            itemSku.isOwned = category.payload.GetItemSkuIsOwned(itemIndex, skuKey);
            itemSku.storeImage = category.payload.GetItemSkuStoreImage(itemIndex, skuKey);
            itemSku.imagePath = category.payload.GetItemSkuImagePath(itemIndex, skuKey);
            itemSku.offset = category.payload.GetItemSkuImageOffset(itemIndex, skuKey);
            itemSku.swatchImage = category.payload.GetItemSkuSwatchImage(itemIndex, skuKey);
            itemSku.hasBundle = category.payload.GetSkuHasBundle(skuKey);

            // Bundle fields are read only when hasBundle is true and the payload also reports a
            // store bundle; otherwise storeBundlePath and manifest are not set here.
            if (itemSku.hasBundle)
            {
                if (category.payload.GetSkuHasStoreBundle(skuKey))
                {
                    itemSku.storeBundlePath = category.payload.GetSkuBundleStorePath(skuKey);
                    // Each SKU gets its own resolved manifest, and its url is read from the same
                    // store path as storeBundlePath.
                    itemSku.manifest = _container.Resolve<IOC.Interface.IAssetManifest>();
                    itemSku.manifest.crc = category.payload.GetSkuBundleStoreCrc(skuKey);
                    itemSku.manifest.isRequired = category.payload.GetSkuBundleStoreIsRequired(skuKey);
                    itemSku.manifest.key = category.payload.GetSkuBundleStoreKey(skuKey);
                    itemSku.manifest.name = category.payload.GetSkuBundleStoreName(skuKey);
                    itemSku.manifest.storagePriority = category.payload.GetSkuBundleStoreStoragePriority(skuKey);
                    itemSku.manifest.version = category.payload.GetSkuBundleStoreVersion(skuKey);
                    itemSku.manifest.url = category.payload.GetSkuBundleStorePath(skuKey);
                }
            }
            return itemSku;
        }

        public List<IItemSku> CreateSkuList(ICategory category, IItem item, int itemIndex)
        {
            List<IItemSku> itemSkus = new List<IItemSku>();
            // Produces one SKU per key, in the order the payload returns them; an empty key list
            // gives an item with no SKUs.
            List<string> skuKeys = category.payload.GetItemSkuKeys(itemIndex);
            foreach (var key in skuKeys)
            {
                IItemSku itemSku = CreateSku(category, item, itemIndex, key);
                itemSkus.Add(itemSku);
            }

            return itemSkus;
        }

        public void CleanUp()
        {

        }

        /// <summary>
        /// Collects the indexes of unowned SKUs and returns one of them at random; for example,
        /// owned flags [true, false, false] give candidates [1, 2], so the result is 1 or 2.
        /// </summary>
        private int SelectRandomUnownedSkuIndex(List<IItemSku> itemSkus)
        {
            List<int> unownedSkus = new List<int>();
            for(int i=0; i<itemSkus.Count;i++)
            {
                if(itemSkus[i].isOwned == false)
                {
                    unownedSkus.Add(i);
                }
            }

            if(unownedSkus.Count > 0)
            {
                // Unity's integer Random.Range excludes the upper bound, so the pick is always a
                // valid position in unownedSkus.
                return unownedSkus[UnityEngine.Random.Range(0, unownedSkus.Count)];
            }
            else
            {
                // This branch runs when every SKU is owned or the list is empty; with zero SKUs
                // Random.Range(0, 0) returns 0, so currentSku is 0 even though no SKU exists.
                return UnityEngine.Random.Range(0, itemSkus.Count);//select any sku
            }
        }
    }
}
