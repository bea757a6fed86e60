/*
 * Handler type for the header's CategorySelected event, passing a categoryKeys string.
 */
namespace CYDAVIK.MyLibrary.V1.ViewControllers.Interfaces
{
    public delegate void HeaderCategorySelectedHandler(string categoryKeys);
}
