/*
 * Response to the build-library request, taken by ILibraryModel.Populate. It carries user and
 * first-visit data, general category audio, and category and shelf key arrays, each paired with a
 * string-keyed info dictionary.
 */
namespace CYDAVIK.MyLibrary.V1.Payloads.Interfaces
{
    using System.Collections.Generic;

    public interface IBuildLibraryPayload
    {
        IChildInfoPayload ChildInfo { get; }
        bool IsFirstVisit { get; }
        IGeneralCategoryInfo GeneralCategoryInfo { get; }
        string[] Categories { get; }
        Dictionary<string, ICategoryKeyInfo> CategoryInfo { get; }
        string[] Shelves { get; }
        Dictionary<string, ICategoryInfo> ShelvesInfo { get; }
    }
}
