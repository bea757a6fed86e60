/*
 * A store item with its SKU list and the index of the chosen SKU. SelectBySku points currentSku at
 * a matching SKU, and CleanUp cleans each SKU before dropping the list.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.Store {
public class Item : Interface.IItem
{
    public Item()
    {
        skus= new List<Interface.IItemSku>();
    }
    public Interface.ICategory category { get; set; }
    public int id { get; set; }
    public string name { get; set; }
    public int tickets { get; set; }
    public bool isNew { get; set; }
    public bool removeHair { get; set; }
    public List<Interface.IItemSku> skus { get; set; }
    public int currentSku { get; set; }
    public bool isSelected { get; set; }

    /// <summary>
    /// The loop never breaks, so with duplicate SKU numbers the last match wins; for SKUs 10, 20,
    /// 20 and sku 20, currentSku becomes 2. With no match, currentSku keeps its old value.
    /// </summary>
    public void SelectBySku(long sku)
    {
        for (int i = 0; i < skus.Count; i ++) {
            if (skus[i].sku == sku) {
                currentSku = i;
            }
        }
    }
    public void CleanUp()
    {
        category = null;
        if (skus != null) {
            for (int i = 0; i < skus.Count; i ++) {
                skus[i].CleanUp();
            }
            skus = null;
        }
    }
}
}
