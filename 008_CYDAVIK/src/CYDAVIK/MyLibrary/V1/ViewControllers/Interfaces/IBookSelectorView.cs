/*
 * Settable references to the book selector's ScrollRect and its RectTransform.
 */
namespace CYDAVIK.MyLibrary.V1.ViewControllers.Interfaces
{
	using UIServices.V1.Interfaces;
	using UnityEngine;
	using UnityEngine.UI;

    public interface IBookSelectorView : IView
    {
        RectTransform ScrollRectTrans { get; set; }
        ScrollRect ScrollRect { get; set; }
	}
}
