/*
 * Controls a shelf row populated from an IBookShelf and its index; book picks leave through the
 * settable BookSelectedCallback.
 */
namespace CYDAVIK.MyLibrary.V1.ViewControllers.Interfaces
{
    using System;
    using Models.Interfaces;
    using UIServices.V1.Interfaces;

    public interface IBookRowViewController : IViewController
    {
        Action<BookSelectedEventArgs> BookSelectedCallback { get; set; }
		
		void Populate(IBookShelf payload, int index);
	}
}
