/*
 * Holds the top-level shop view. It gives child objects for the items, categories and cart areas,
 * the back button, the ticket count text and a scroll rect, each found by a ChildReference path,
 * plus an event raised when the native back button command arrives.
 */
using System;
using CYDAVIK.IOC.V1.UI;
using CYDAVIK.Shopping.V1.Interface;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.Shopping.V1
{
	public class BoysClothingStoreView : View, IClothingStoreView
	{
		public event Action ButtonBackPressed;

		[ChildReference("Content/Shop Items Content")]
		public GameObject GameObjectItems { get; set; }
		
		[ChildReference("Content/Shop Category Content")]
		public GameObject GameObjectCategories { get; set; }

		[ChildReference("Content/Shop Basket Content")]
		public GameObject GameObjectCart { get; set; }
		
		[ChildReference("Content/ButtonWithParameters/BackButton")]
		public Button ButtonBack { get; set; }

		[ChildReference("Content/Shop UI Content/Overhead UI/My tickets text")]
		public TextMeshProUGUI TextTicketCount { get; set; }

		[ChildReference("Content/Items Shop Scroll")]
		public ScrollRect ScrollRectCategoryDisplay { get; set; }

		public void HandleSC(NativeBackButtonPressedSC command)
		{
			// Skipped when nothing is subscribed, so a back press with no listeners does not
			// throw.
			if (ButtonBackPressed != null)
			{
				ButtonBackPressed();
			}
		}
	}
}
