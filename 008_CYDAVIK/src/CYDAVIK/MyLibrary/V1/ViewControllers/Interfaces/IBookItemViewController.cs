/*
 * Controls one book tile: Populate binds an IBook, Reset and Hide are its other calls, and
 * BookSelected reports a pick.
 */
namespace CYDAVIK.MyLibrary.V1.ViewControllers.Interfaces
{
    using System;
    using Models.Interfaces;
    using UIServices.V1.Interfaces;

    public interface IBookItemViewController : IViewController
    {
        event Action<BookSelectedEventArgs> BookSelected;

        bool IsLoading { get; }

        void Populate(IBook payload);
        void Reset();
		void Hide();
	}
}
