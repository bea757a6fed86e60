/*
 * Fills a pooled scroll item with the book at an index. After SetDataProvider, MutateItem looks up
 * the item's IBookItemViewController and populates it with that book. It returns false and leaves
 * the item unchanged when no provider is set, when the index is outside 0..NumItems-1, or when the
 * item has no such controller.
 */
using CYDAVIK.UI.V1;
using UnityEngine;
using UnityEngine.UI;
using CYDAVIK.UIComponents.PooledScrollRect.V1.Interfaces;
using CYDAVIK.MyLibrary.V1.DataProviders.Interfaces;
using CYDAVIK.MyLibrary.V1.ItemMutators.Interfaces;
using CYDAVIK.MyLibrary.V1.Models.Interfaces;
using CYDAVIK.MyLibrary.V1.ViewControllers.Interfaces;

namespace CYDAVIK.MyLibrary.V1.ItemMutators
{
  public class BookCollectionItemMutator : IBookCollectionItemMutator
  {
    private IListDataProvider<IBook> _dataProvider;

    public void SetDataProvider(IListDataProvider<IBook> dataProvider)
    {
      _dataProvider = dataProvider;
    }

    public bool MutateItem(GameObject item, int index)
    {
      if (_dataProvider == null || (index >= _dataProvider.NumItems) || index < 0)
      {
        return false;
      }

      var bookItemViewController = item.GetComponent<IBookItemViewController>();
      if (bookItemViewController == null)
      {
        return false;
      }

      bookItemViewController.Populate(_dataProvider[index]);

      return true;
    }
  }
}
