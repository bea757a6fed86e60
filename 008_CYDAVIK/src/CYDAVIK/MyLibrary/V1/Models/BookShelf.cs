/*
 * Builds one shelf row: a label, rollover audio path, category key and a list of books. Each book
 * is resolved from the library context's container and filled from one payload entry. Both
 * Populate overloads start with Init, which assigns a newly resolved book list, so a second
 * Populate call does not add to the earlier books.
 */
using System.Collections.Generic;
using CYDAVIK.KrakenIoc.Core.V1.Interfaces;
using CYDAVIK.MyLibrary.V1.DataProviders.Interfaces;
using CYDAVIK.UIComponents.PooledScrollRect.V1.Interfaces;
using CYDAVIK.KrakenIoc.Core.V1;
using CYDAVIK.MyLibrary.V1.Models.Interfaces;
using CYDAVIK.MyLibrary.V1.Payloads.Interfaces;

namespace CYDAVIK.MyLibrary.V1.Models
{
    public class BookShelf : IBookShelf, IPooledScrollRectDataModel
    {
        public string CategoryKey { get; private set; }

        public string Label { get; private set; }

        public string RolloverAudioPath { get; private set; }

        public IListDataProvider<IBook> Books { get; private set; }

        private IContainer _container;

        public void Populate(ICategoryInfo payload)
        {
            Init();

            Label = payload.Info.Label;
            RolloverAudioPath = payload.Info.RolloverAudioPath;
            CategoryKey = payload.Info.CategoryKey;

            // Book order follows the payload array order, which is the order the books are added
            // to the list.
            for(int i = 0; i < payload.BookInfo.Length; i++)
            {
                var book = _container.Resolve<IBook>();
                book.Populate(payload.BookInfo[i]);
                Books.Add(book);
            }
        }

        /// <summary>
        /// LibraryModel uses this overload to cut a category into shelves. It sets no Label,
        /// RolloverAudioPath or CategoryKey, so they stay null on a fresh shelf.
        /// </summary>
        public void Populate(List<IBookInfo> books)
        {
            Init();

            for(int i = 0; i < books.Count; i++)
            {
                var book = _container.Resolve<IBook>();
                book.Populate(books[i]);
                Books.Add(book);
            }
        }

        /// <summary>
        /// Must run before any book is resolved or added, because _container and Books are assigned
        /// only here.
        /// </summary>
        private void Init()
        {
            _container = Context.GetContext<MyLibraryContext>().Container;
                Books = _container.Resolve<IListDataProvider<IBook>>();
        }
    }
}
