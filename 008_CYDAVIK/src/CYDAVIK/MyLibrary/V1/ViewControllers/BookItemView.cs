/*
 * Binds one book item's cover image, shadow image, completion mark and loading shadow to named
 * children through ChildReference, with private setters so only the binding fills them.
 */
using CYDAVIK.MyLibrary.V1.ViewControllers.Interfaces;
using CYDAVIK.UIServices.V1.Core;
using UnityEngine.UI;
using UnityEngine;

namespace CYDAVIK.MyLibrary.V1.ViewControllers
{
	public class BookItemView : View, IBookItemView
	{
		[ChildReference("Cover")]
		public Image CoverImage { get; private set; }

		[ChildReference("Shadow")]
		public Image BookShadow { get; private set; }

		[ChildReference("CompleteCheck")]
		public GameObject IsCompleteIndicator { get; private set; }

		[ChildReference("LoadingShadow")]
		public GameObject LoadingShadow { get; private set; }
	}
}
