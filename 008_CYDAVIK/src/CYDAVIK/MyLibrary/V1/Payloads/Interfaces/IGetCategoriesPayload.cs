/*
 * Response to a single category request: category infos keyed by string, plus general category
 * audio.
 */
namespace CYDAVIK.MyLibrary.V1.Payloads.Interfaces
{
    using System.Collections.Generic;

    public interface IGetCategoriesPayload
    {
        Dictionary<string, ICategoryInfo> Categories { get; }
        IGeneralCategoryInfo GeneralCategoryInfo { get; }
    }
}
