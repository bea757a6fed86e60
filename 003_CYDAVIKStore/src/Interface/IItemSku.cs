/*
 * Describes one SKU of an item: its long SKU, ownership, image, audio and offset data, plus asset
 * bundle fields including a manifest.
 */
using CYDAVIK.Store.IOC.Interface;
using UnityEngine;

namespace CYDAVIK.Store.Interface
{
    public interface IItemSku
    {
        IItem item { get; set; }
        long sku { get; set; }
        bool isOwned { get; set; }
        string swatchImage { get; set; }
        string storeImage { get; set; }
        string imagePath { get; set; }
        /// <summary>
        /// Stored as a Vector3, while ICategoryItemsPayload.GetItemSkuImageOffset returns a
        /// Vector2.
        /// </summary>
        Vector3 offset { get; set; }
        string audioPath { get; set; }

        //Asset Bundle
        bool hasBundle { get; set; }
        string storeBundlePath { get; set; }
        IAssetManifest manifest { get; set; }

        void CleanUp();

    }
}
