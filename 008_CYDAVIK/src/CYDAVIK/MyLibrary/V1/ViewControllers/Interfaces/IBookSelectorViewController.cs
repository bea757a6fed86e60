/*
 * Controls the scrolling book selector: Populate picks single- or multi-category mode, and events
 * report book picks, category picks and scroll position.
 */
namespace CYDAVIK.MyLibrary.V1.ViewControllers.Interfaces
{
	using System;
	using UIServices.V1.Interfaces;
	using UnityEngine;

    public interface IBookSelectorViewController : IViewController
    {
		event Action<BookSelectedEventArgs> BookSelected;
		event Action<string> CategorySelected;
		event Action<Vector2> ScrollValueChanged;

		void Populate(BookSelectionMode selectionMode);
	}
}
