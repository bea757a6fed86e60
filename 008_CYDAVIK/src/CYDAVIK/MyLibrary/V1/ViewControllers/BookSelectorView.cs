/*
 * Holds the book selector's animator, scroll rect and scroll rect transform; these ChildReference
 * attributes give no child path, and the properties have public setters.
 */
using CYDAVIK.MyLibrary.V1.ViewControllers.Interfaces;
using CYDAVIK.UIServices.V1.Core;
using UnityEngine;
using UnityEngine.UI;


namespace CYDAVIK.MyLibrary.V1.ViewControllers
{
	public class BookSelectorView : View, IBookSelectorView
	{
		[ChildReference]
		public Animator Animator { get; set; }

		[ChildReference]
		public ScrollRect ScrollRect { get; set; }

		[ChildReference]
		public RectTransform ScrollRectTrans { get; set; }
	}
}
