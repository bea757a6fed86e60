/*
 * Response listing the user's category keys and their display info, in the shape
 * ILibraryModel.SetCategories takes.
 */
namespace CYDAVIK.MyLibrary.V1.Payloads.Interfaces
{
    using System.Collections.Generic;

    public interface IGetUserCategoriesPayload
    {
        string[] Categories { get; }
        Dictionary<string, ICategoryKeyInfo> CategoryInfo { get; }
    }
}
