/*
 * Fills a scroll item with the book shelf at an index and passes the index on to the item's
 * IBookRowViewController. MutateItem returns false for an index outside 0..NumItems-1. It expects
 * SetDataProvider to have been called first, because it reads NumItems with no null check, and it
 * expects the item to carry that controller.
 */
using CYDAVIK.UI.V1;
using CYDAVIK.UIComponents.PooledScrollRect.V1.Interfaces;
using CYDAVIK.MyLibrary.V1.DataProviders.Interfaces;
using CYDAVIK.MyLibrary.V1.ItemMutators.Interfaces;
using CYDAVIK.MyLibrary.V1.Models.Interfaces;
using CYDAVIK.MyLibrary.V1.ViewControllers.Interfaces;
using UnityEngine;

namespace CYDAVIK.MyLibrary.V1.ItemMutators
{
  public class CategoryCollectionItemMutator : ICategoryCollectionItemMutator
  {
    private IListDataProvider<IBookShelf> _dataProvider;

    public void SetDataProvider(IListDataProvider<IBookShelf> dataProvider)
    {
      _dataProvider = dataProvider;
    }

    public bool MutateItem(GameObject item, int index)
    {
      if (index >= _dataProvider.NumItems || index < 0)
      {
        return false;
      }

      var bookRowItemViewController = item.GetComponent<IBookRowViewController>();
      bookRowItemViewController.Populate(_dataProvider[index], index);

      return true;
    }
  }
}
