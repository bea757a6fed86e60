/*
 * Holds the cart's list of item SKUs, created empty on construction; after CleanUp the list is
 * null.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.Store {
public class CartModel : Interface.ICartModel
{
    public CartModel()
    {
        items = new List<Interface.IItemSku>();
    }
    public List<Interface.IItemSku> items { get; set; }

	public virtual void CleanUp()
	{
		items = null;
	}
}
}
