/*
 * Chooses single- or multi-category display; passed to IBookSelectorViewController.Populate.
 */
namespace CYDAVIK.MyLibrary.V1.ViewControllers.Interfaces
{
	public enum BookSelectionMode
	{
		SINGLE_CATEGORY,
		MULTI_CATEGORY
	}
}
