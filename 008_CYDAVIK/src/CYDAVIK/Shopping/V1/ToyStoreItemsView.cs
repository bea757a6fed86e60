/*
 * Items view that exposes the scroll object, found by child path, and a scroll controller set from
 * outside.
 */
using UnityEngine;
using UnityEngine.UI;
using CYDAVIK.IOC.V1.UI;
using CYDAVIK.Shopping.V1.Interface;
using CYDAVIK.Store.IOC.Interface;

namespace CYDAVIK.Shopping.V1
{
	public class ToyStoreItemsView : View, IGenericItemsView
	{
		[ChildReference("Items Shop Scroll")]
		public GameObject ScrollGameObject
		{
			get;
			set;
		}

		public IScrollController ScrollController
		{
			get;
			set;
		}
	}
}
