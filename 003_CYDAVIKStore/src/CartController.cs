/*
 * Logs cart additions and removals with the SKU and Unity's Time.time; both handlers are virtual,
 * so a subclass overrides them to give the cart real behavior.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.Store {
public class CartController : Interface.ICartController
{
	public CartController() {}
	private Interface.ICartModel _model;
	public Action<int> TicketsAdjust { get; set; }

	public virtual void ItemAdd(Interface.IItemSku sku)
	{
		UnityEngine.Debug.Log("ItemAdd = " + sku.sku + " " + Time.time);
	}

	public virtual void ItemRemove(Interface.IItemSku sku)
	{
		UnityEngine.Debug.Log("ItemRemove = " + sku.sku + " " + Time.time);
	}

	public void PurchasesItems(List<Interface.IItemSku> itemSkus)
	{
		
	}
}
}
