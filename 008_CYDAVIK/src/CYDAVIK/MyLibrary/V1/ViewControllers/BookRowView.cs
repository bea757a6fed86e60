/*
 * Exposes a book row's title text and its BOOKS child, which is bound twice by the same path: once
 * as the layout group and once as the RectTransform that holds the books.
 */
using CYDAVIK.MyLibrary.V1.ViewControllers.Interfaces;
using CYDAVIK.UIServices.V1.Core;
using UnityEngine.UI;
using TMPro;
using UnityEngine;

namespace CYDAVIK.MyLibrary.V1.ViewControllers
{
	public class BookRowView : View, IBookRowView
	{
		[ChildReference("BOOKS")]
		public HorizontalLayoutGroup BookLayoutGroup { get; private set; }

		[ChildReference("BOOKS")]
		public RectTransform BookContainer { get; private set; }
		
		[ChildReference("Plaque/Title")]
		public TextMeshProUGUI Title { get; private set; }
	}
}
