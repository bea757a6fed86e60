/*
 * Data holder for one purchasable variant of an item, filled by ItemFactory, with a back reference
 * to its item and an optional bundle manifest.
 */
using UnityEngine;
using CYDAVIK.Store.Interface;
using CYDAVIK.Store.IOC.Interface;

namespace CYDAVIK.Store
{
    public class ItemSku : IItemSku
    {
        public IItem item { get; set; }
        public long sku { get; set; }
        public bool isOwned { get; set; }
        public string swatchImage { get; set; }
        public string storeImage { get; set; }
        public string imagePath { get; set; }
        public Vector3 offset { get; set; }
        public string audioPath { get; set; }
        public bool hasBundle { get; set; }
        public string storeBundlePath {get;set;}
        public IAssetManifest manifest {get;set;}

        /// <summary>
        /// Clears only the back reference, which breaks the item-to-SKU cycle that ItemFactory sets
        /// up; all other fields keep their values.
        /// </summary>
        public void CleanUp()
        {
            item = null;
        }
    }
}
