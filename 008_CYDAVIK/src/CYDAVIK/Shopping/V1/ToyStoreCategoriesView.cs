/*
 * Categories view that exposes the scroll rect, its RectTransform and the base category transform,
 * each bound to a child path through ChildReference.
 */
using UnityEngine;
using UnityEngine.UI;
using CYDAVIK.IOC.V1.UI;
using CYDAVIK.Shopping.V1.Interface;
using CYDAVIK.KrakenIoc.Core.V1;
using CYDAVIK.Store.IOC.Interface;

namespace CYDAVIK.Shopping.V1
{
	public class ToyStoreCategoriesView : View, IToyStoreCategoriesView
	{
		[ChildReference("Item Categories")]
		public ScrollRect ScrollRectCategories
		{
			get;
			set;
		}

		/// <summary>
		/// Uses the same path as the scroll rect, read as its RectTransform.
		/// </summary>
		[ChildReference("Item Categories")]
		public RectTransform RectTransformCategories
		{
			get;
			set;
		}

		[ChildReference("Item Categories/Item Scroll Area/Category - Base")]
		public Transform TransfromCategoryBase
		{
			get;
			set;
		}
	}
}
