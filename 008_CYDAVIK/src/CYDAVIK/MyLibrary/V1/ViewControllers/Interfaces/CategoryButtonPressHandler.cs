/*
 * Handler raised by a category button with the pressed category's key.
 */
namespace CYDAVIK.MyLibrary.V1.ViewControllers.Interfaces
{
    public delegate void CategoryButtonPressHandler(string categoryKey);
}
