/*
 * Pooled scroll rect item mutator for books that receives its IBook list data provider through
 * SetDataProvider.
 */
using CYDAVIK.MyLibrary.V1.DataProviders.Interfaces;
using CYDAVIK.MyLibrary.V1.Models.Interfaces;
using CYDAVIK.UIComponents.PooledScrollRect.V1.Interfaces;

namespace CYDAVIK.MyLibrary.V1.ItemMutators.Interfaces
{
    public interface IBookCollectionItemMutator : IPooledScrollRectItemMutator
    {
        void SetDataProvider(IListDataProvider<IBook> dataProvider);
    }
}
