/*
 * Binds a category button's label from its Text child, and an icon image, through ChildReference,
 * with private setters.
 */
using CYDAVIK.MyLibrary.V1.ViewControllers.Interfaces;
using CYDAVIK.UIServices.V1.Core;
using TMPro;
using UnityEngine.UI;

namespace CYDAVIK.MyLibrary.V1.ViewControllers
{
	public class CategoryButtonView : View, ICategoryButtonView
	{
		[ChildReference("Text")]
		public TextMeshProUGUI Label { get; private set; }

		[ChildReference]
		public Image Icon { get; private set; }
	}
}
