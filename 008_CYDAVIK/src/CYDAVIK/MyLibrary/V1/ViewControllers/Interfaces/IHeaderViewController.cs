/*
 * Header controller with a settable open flag, a call to show the category selector, Refresh, and
 * a selection event.
 */
namespace CYDAVIK.MyLibrary.V1.ViewControllers.Interfaces
{
	using UIServices.V1.Interfaces;

	public interface IHeaderViewController : IViewController
	{
		event HeaderCategorySelectedHandler CategorySelected;

		bool IsOpen { get; set; }
		void ShowCategorySelector();
        void Refresh();
	}
}
