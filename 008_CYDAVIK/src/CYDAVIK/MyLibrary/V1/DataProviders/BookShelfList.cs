/*
 * The list data provider specialised to IBookShelf, with no added members.
 */
using CYDAVIK.MyLibrary.V1.DataProviders.Interfaces;
using CYDAVIK.MyLibrary.V1.Models.Interfaces;

namespace CYDAVIK.MyLibrary.V1.DataProviders
{
  public class BookShelfList : ListDataProvider<IBookShelf>
  {
  }
}
