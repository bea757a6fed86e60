/*
 * Book row view extended with a scroll rect, an all-books container and button, a book viewport
 * and a plaque image.
 */
namespace CYDAVIK.MyLibrary.V1.ViewControllers.Interfaces
{
	using UIServices.V1.Interfaces;
	using UnityEngine;
	using UnityEngine.UI;

	public interface ICategoryRowView : IBookRowView
    {
        ScrollRect ScrollRect { get; }
        CanvasGroup AllBooksContainer { get; }
        RectTransform AllBooksButton { get; }
		RectTransform BookViewport { get; }
        Image Plaque { get; }
	}
}
