/*
 * Fills one row with book tiles from a shelf and reuses the tile controllers across Populate
 * calls. Populate resets the existing tiles, records the index and starts a coroutine. The
 * coroutine fills one book per frame, creates a tile from the prefab only when the row has fewer
 * tiles than the shelf has books, and then hides the surplus tiles. Each tile's BookSelected is
 * forwarded through BookSelectedCallback, which the owner sets. OnViewDestroy stops the coroutine
 * and detaches the tile subscriptions.
 */
using System;
using System.Collections.Generic;
using CYDAVIK.Core.V1.Settings;
using CYDAVIK.KrakenIoc.Core.V1;
using CYDAVIK.UIServices.V1.Core;
using CYDAVIK.UIServices.V1.Interfaces;
using CYDAVIK.MyLibrary.V1.Models.Interfaces;
using CYDAVIK.MyLibrary.V1.ViewControllers.Interfaces;
using CYDAVIK.MyLibrary.V1.DataProviders.Interfaces;

using MovementEffects;

using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.MyLibrary.V1.ViewControllers
{
  public class BookRowViewController : BookRowViewController<IBookRowView>
  {
    public BookRowViewController()
    {
    }
  }

  public class BookRowViewController<T> : ViewController<T>, IBookRowViewController
    where T : IBookRowView
  {
    #region Dependency Injection
    [Inject] protected IViewFactory _viewFactory;
    #endregion

    protected const string BOOK_PREFAB = "Prefab/Book";

    public Action<BookSelectedEventArgs> BookSelectedCallback { get; set; }

    protected List<IBookItemViewController> _books;
    private CoroutineHandle _populateRoutine;
    /// <summary>
    /// Stays -1 until the first Populate stores the caller's index.
    /// </summary>
    protected int DataProviderIndex = -1;

    public override void OnViewSetup(IView view)
    {
      base.OnViewSetup(view);
      // The list is created here, so OnViewSetup must run before Populate or OnViewDestroy.
      _books = new List<IBookItemViewController>();
    }

    public override void OnViewDestroy()
    {
      base.OnViewDestroy();
      BookSelectedCallback = null;
      // Stops a coroutine that may still be creating or filling tiles on the destroyed view.
      Timing.KillCoroutines(_populateRoutine);

      for (var i = 0; i < _books.Count; i++)
      {
        _books[i].BookSelected -= OnBookItemSelected;
      }
    }

    public virtual void Populate(IBookShelf payload, int index)
    {
      if (QualityManager.IsWidePhone)
      {
        View.BookLayoutGroup.spacing = 25f;
      }

      // Killing the previous coroutine keeps two runs from filling the same tiles, and resetting
      // each tile cancels its pending image load.
      Timing.KillCoroutines(_populateRoutine);
      for (var i = 0; i < _books.Count; i++)
      {
        _books[i].Reset();
      }

      DataProviderIndex = index;
      _populateRoutine = Timing.RunCoroutine(PopulateBooks(payload));
    }

    private IEnumerator<float> PopulateBooks(IBookShelf payload)
    {
      var bookList = payload.Books;
      IBookItemViewController book = null;
      var bookListCount = bookList.Count;
      // The prefab is loaded once per run and instantiated only for books beyond the existing
      // tiles.
      var prefab = Resources.Load<GameObject>(BOOK_PREFAB);

      for (var i = 0; i < bookListCount; i++)
      {
        if (i < _books.Count)
        {
          book = _books[i];
        }
        else
        {
          // Instantiate a new book.
          var container = GameObject.Instantiate(prefab);
          // Passing false keeps the prefab's local layout values instead of preserving its world
          // position.
          container.transform.SetParent(View.BookContainer, false);

          // Setup the book view controller.
          book = _viewFactory.Create<IBookItemViewController>(container);
          // A tile subscribes only when it is created; reused tiles keep that subscription, so it
          // is never added twice.
          book.BookSelected += OnBookItemSelected;
          _books.Add(book);
        }

        // Populate the book contents.
        book.Populate(bookList[i]);
        // Yielding 0f waits one frame per book, so a shelf of 6 books fills over 6 frames.
        yield return 0f;
      }

      // Hide the unused books on the last book row.
      if (bookListCount < _books.Count)
      {
        // With 6 tiles and 4 books, the tiles at indices 4 and 5 are hidden; a hidden tile
        // reactivates itself when a later cover image loads.
        for (int i = 0, numUnusedBooks = _books.Count - bookListCount; i < numUnusedBooks; i++)
        {
          _books[i + bookListCount].Hide();
        }
      }
    }

    protected virtual void OnBookItemSelected(BookSelectedEventArgs bookArgs)
    {
      if (BookSelectedCallback != null)
      {
        BookSelectedCallback(bookArgs);
      }
    }
  }
}
