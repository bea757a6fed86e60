/*
 * Builds the library screen's state from web payloads: user info, the ordered category list, and
 * the shelves shown in a scroll list. The build-library payload fills all of these, while a
 * category payload rebuilds only Shelves by cutting that category's books into fixed-size shelves.
 * Every model and list is resolved from MyLibraryContext's container. That container binds this
 * class as a singleton, so a Categories list built once stays in place across later Populate
 * calls.
 */
using System.Collections.Generic;
using CYDAVIK.KrakenIoc.Core.V1;
using CYDAVIK.Core.V1.Settings;
using CYDAVIK.MyLibrary.V1.DataProviders.Interfaces;
using CYDAVIK.MyLibrary.V1.Models.Interfaces;
using CYDAVIK.MyLibrary.V1.Payloads.Interfaces;

namespace CYDAVIK.MyLibrary.V1.Models
{
    public class LibraryModel : ILibraryModel
    {
        public IUserInfo UserInfo { get; private set; }

        public List<ICategory> Categories { get; private set; }

        public IGeneralCategoryInfo GeneralCategoryInfo { get; set; }

        public IListDataProvider<IBookShelf> Shelves { get; private set; }

        public ICategoryInfo SelectedCategory { get; set; }

        /// <summary>
        /// Keeps the order of the categories array. Each key must exist in the collection, or the
        /// dictionary indexer throws KeyNotFoundException.
        /// </summary>
        public void SetCategories(string[] categories, Dictionary<string, ICategoryKeyInfo> categoryInfoCollection)
        {
            Categories = new List<ICategory>();

            var container = Context.GetContext<MyLibraryContext>().Container;

            for(int i = 0; i < categories.Length; i++)
            {
                var category = container.Resolve<ICategory>();
                var key = categories[i];
                var info = categoryInfoCollection[key];

                category.Populate(info);
                Categories.Add(category);
            }
        }

        public void Populate(IBuildLibraryPayload payload)
        {
            var container = Context.GetContext<MyLibraryContext>().Container;
            UserInfo = container.Resolve<IUserInfo>();
            UserInfo.Populate(payload.ChildInfo, payload.IsFirstVisit);

            GeneralCategoryInfo = payload.GeneralCategoryInfo;

            // Categories is built only from the first build payload. Later payloads keep the
            // existing list even if their category keys differ.
            if(Categories == null)
            {
                SetCategories(payload.Categories, payload.CategoryInfo);
            }

            Shelves = container.Resolve<IListDataProvider<IBookShelf>>();
            // Shelf order follows payload.Shelves, and each key must be present in ShelvesInfo.
            for (int i = 0; i < payload.Shelves.Length; i++)
            {
                var shelf = container.Resolve<IBookShelf>();
                var key = payload.Shelves[i];
                var info = payload.ShelvesInfo[key];
                shelf.Populate(info);
                Shelves.Add(shelf);
            }
        }

        public void Populate(ICategoryInfo categoryInfo)
        {
            var container = Context.GetContext<MyLibraryContext>().Container;
            Shelves = container.Resolve<IListDataProvider<IBookShelf>>();

            // Seven books fit a shelf, and six on wide phones. Zero books produce an empty Shelves
            // list.
            int booksPerShelf = 7;
            if(QualityManager.IsWidePhone)
            {
                booksPerShelf = 6;
            }
            var books = new List<IBookInfo>(categoryInfo.BookInfo);
            var numOfBooks = books.Count;
            for(int i = 0; i < numOfBooks; i += booksPerShelf)
            {
                var shelf = container.Resolve<IBookShelf>();
                var endIndex = i + booksPerShelf;
                // After this line endIndex holds a count, not an index, as GetRange expects. For
                // example, with 15 books and 7 per shelf, i runs 0, 7 and 14, and the counts are
                // 7, 7 and 15 - 14 = 1.
                endIndex = endIndex > numOfBooks ? numOfBooks - i : booksPerShelf;
                var rangeOfBooks = books.GetRange(i, endIndex);
                shelf.Populate(rangeOfBooks);
                Shelves.Add(shelf);
            }
        }
    }
}
