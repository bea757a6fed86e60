/*
 * Controls one category button: Populate binds an ICategory, SetSelected sets its selected state,
 * and OnPress raises a category key.
 */
namespace CYDAVIK.MyLibrary.V1.ViewControllers.Interfaces
{
    using UIServices.V1.Interfaces;
    using Models.Interfaces;

    public interface ICategoryButtonViewController : IViewController
    {
        event CategoryButtonPressHandler OnPress;

        ICategory Category { get; }

        void Populate(ICategory category);
        void SetSelected(bool value);
    }
}
