/*
 * Category payload class that adds nothing to its interface.
 */
namespace CYDAVIK.Store
{
    public class StoreCategoryPayload : CYDAVIK.Store.Interface.ICategoryPayload
    {
    }
}
