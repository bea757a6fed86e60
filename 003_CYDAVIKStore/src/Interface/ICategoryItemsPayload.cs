/*
 * Gives item data for a category, read by item index; the per-SKU getters also take a SKU key
 * string. Because it extends IBundlePayload, the same object also answers bundle queries.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CYDAVIK.Store.Interface
{
	public interface ICategoryItemsPayload : IBundlePayload
	{

		int GetItemCount();
		/// <summary>
		/// Returns one item's SKU key strings, the kind of key the two-argument getters below and
		/// the IBundlePayload methods take.
		/// </summary>
		List< string > GetItemSkuKeys( int index );
        int GetItemId(int index);
        string GetItemName(int index);
        int GetItemTickets(int index);
        bool GetItemIsNew(int index);
        bool GetItemPropertHasHair(int index); 
        string GetItemPropertSpecialStuff(int index);
        bool GetItemSkuIsOwned(int index, string skuKey);
        string GetItemSkuSwatchImage(int index, string skuKey);
        string GetItemSkuStoreImage(int index, string skuKey);
        string GetItemSkuImagePath(int index, string skuKey);
        string GetItemSkuAudioPath(int index, string skuKey);
        Vector2 GetItemSkuImageOffset(int index, string skuKey);
	}
}
