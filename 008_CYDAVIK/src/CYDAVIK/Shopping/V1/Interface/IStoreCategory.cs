/*
 * Store category that adds analytics and audio id strings to ICategory.
 */
using CYDAVIK.Store.Interface;

namespace CYDAVIK.Shopping.V1.Interface
{
    public interface IStoreCategory : ICategory
    {
        string Analytics { get; set; }
        string AudioId { get; set; }
    }
}
