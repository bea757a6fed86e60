/*
 * Drives a single book tile. On setup it makes the cover and shadow transparent and attaches a
 * pointer handler to the cover; Populate then stores the book's fields and asks the API service
 * for the cover image. When the image arrives, the success callback builds a sprite, fades the
 * cover and shadow in and clears IsLoading. Reset cancels a pending request, releases rollover
 * audio and returns the tile to its hidden loading state. A hold plays the rollover audio, and a
 * tap raises BookSelected with a path-and-query and analytics built from the fields of the last
 * Populate.
 */
using System;
using System.Collections.Generic;
using static CYDAVIK.Core.V1.Extensions;
using CYDAVIK.KrakenIoc.Core.V1;
using CYDAVIK.MyLibrary.V1.DataProviders.Interfaces;
using CYDAVIK.MyLibrary.V1.Models.Interfaces;
using CYDAVIK.MyLibrary.V1.ViewControllers.Interfaces;
using CYDAVIK.MyLibrary.V1.Services.Interfaces;
using CYDAVIK.UIServices.V1.Core;
using CYDAVIK.UIServices.V1.Interfaces;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.MyLibrary.V1.ViewControllers
{
  public class BookItemViewController : ViewController<IBookItemView>, IBookItemViewController
  {
    #region Dependency Injection
    [Inject] protected IMyLibraryAPIService _apiService;
    [Inject] protected IMyLibraryAudioService _audioService;
    [Inject] protected ILibraryModel _model;
    #endregion

    #region View Perperties
    /// <summary>
    /// True from Populate until the image success callback or Reset runs; Populate checks it to
    /// cancel a still-pending request before starting another.
    /// </summary>
    public bool IsLoading { get; private set; }
    #endregion

    public event Action<BookSelectedEventArgs> BookSelected;

    private PointerEventHandler _pointerEventHandler;
    private string _imagePath;
    private string _rolloverAudioPath;
    private bool _played;
    private int _pathId;
    private long _lessonId;
    private string _url;

    public BookItemViewController()
    {
    }

    public override void OnViewSetup(IView view)
    {
      base.OnViewSetup(view);

      // DOFade with a zero duration sets the alpha at once, so the cover and shadow stay invisible
      // until an image has loaded.
      View.CoverImage.DOFade(0, 0);
      View.BookShadow.DOFade(0, 0);

      // The handler sits on the cover's GameObject, so only presses on the cover image raise hold
      // or tap.
      _pointerEventHandler = View.CoverImage.gameObject.AddComponent<PointerEventHandler>();
      _pointerEventHandler.OnHoldAction += OnBookHold;
      _pointerEventHandler.OnTapAction += OnBookPress;
    }

    public override void OnViewDestroy()
    {
      base.OnViewDestroy();
      _pointerEventHandler.OnHoldAction -= OnBookHold;
      _pointerEventHandler.OnTapAction -= OnBookPress;
      // Reset also cancels any image request that still targets this controller's callbacks.
      Reset();
    }

    public void Populate(IBook payload)
    {
      // Reset cancels the request by the old _imagePath, so it has to run before that field is
      // overwritten below; otherwise the old callback could still fire and show the previous
      // cover.
      if (IsLoading)
      {
        Reset();
      }

      View.LoadingShadow.gameObject.SetActive(true);
      // Leading slashes are stripped, so "/a/b.mp3" becomes "a/b.mp3"; both ReleaseAudio in Reset
      // and OnBookHold use this trimmed path.
      _rolloverAudioPath = payload.RolloverAudio.TrimStart('/');
      _imagePath = payload.ImagePath;

      _played = payload.Played;
      _pathId = payload.PathId;
      _lessonId = payload.LessonId;
      _url = payload.Url;

      // Set before the request starts, so a second Populate that comes before the image arrives
      // sees the pending load.
      IsLoading = true;
      _apiService.RequestImage(
        APIDomain.REAL_CDN_ROOT,
        _imagePath,
        OnBookImageDownloadSuccess,
        OnBookImageDownloadFailure
      );
    }

    public void Reset()
    {
      View.LoadingShadow.SetActive(true);
      View.CoverImage.gameObject.SetActive(false);
      View.CoverImage.DOFade(0, 0);

      View.BookShadow.gameObject.SetActive(false);
      View.BookShadow.DOFade(0, 0);

      View.IsCompleteIndicator.SetActive(false);

      // Audio is released only when a path was stored by an earlier Populate.
      if (!string.IsNullOrEmpty(_rolloverAudioPath))
      {
        _audioService.ReleaseAudio(_rolloverAudioPath);
      }

      // The cancel passes the same domain, path and callbacks that RequestImage received; emptying
      // _imagePath afterwards makes a later Reset skip the cancel.
      if (!string.IsNullOrEmpty(_imagePath))
      {
        _apiService.CancelImageRequest(
          APIDomain.REAL_CDN_ROOT,
          _imagePath,
          OnBookImageDownloadSuccess,
          OnBookImageDownloadFailure
        );

        _imagePath = string.Empty;
      }

      IsLoading = false;
    }

    public void Hide()
    {
      View.GameObject.SetActive(false);
    }

    // API Event Handlers

    private void OnBookImageDownloadSuccess(Texture2D bookImageTexture)
    {
      // Hide deactivates the whole tile, so a reused tile becomes visible again once its new cover
      // arrives.
      if (!View.GameObject.activeInHierarchy)
      {
        View.GameObject.SetActive(true);
      }

      // The rect spans the whole texture, so a 256x384 texture gives Rect(0, 0, 256, 384); a pivot
      // of Vector2.zero is the bottom-left corner.
      View.CoverImage.sprite = Sprite.Create(
        bookImageTexture,
        new Rect(0, 0, bookImageTexture.width, bookImageTexture.height),
        Vector2.zero
      );

      View.CoverImage.gameObject.SetActive(true);
      View.BookShadow.gameObject.SetActive(true);
      // The cover fades over 0.25 s, and the shadow fades over the same time after a 0.1 s delay,
      // so it finishes at 0.35 s.
      View.CoverImage.DOFade(1, 0.25f);
      View.BookShadow.DOFade(1, 0.25f)
        .SetDelay(0.1f);
      View.LoadingShadow.SetActive(false);
      View.IsCompleteIndicator.SetActive(_played);

      IsLoading = false;
    }

    private void OnBookImageDownloadFailure(string errorMessage)
    {
    }

    // UI Event Handlers

    private void OnBookHold()
    {
      _audioService.PlayRolloverAudio(_rolloverAudioPath, APIDomain.REAL_CDN_ROOT);
    }

    private void OnBookPress()
    {
      // Invoking the event with no subscribers would throw, since the delegate is null.
      if (BookSelected != null)
      {
        BookSelected(BuildBookArgs());
      }
    }

    private BookSelectedEventArgs BuildBookArgs()
    {
      // For lesson 42 and path 7 this gives "lessonid=42&pathid=7".
      var queryParams = string.Format("lessonid={0}&pathid={1}",
                                     _lessonId,
                                     _pathId);

      var builder = new UriBuilder("http://www.learning-site.example/" + _url);

      // The UriBuilder.Query getter includes the leading "?", so a length above 1 means a query
      // already exists; Substring(1) drops the "?" before the ids are appended, so "?x=1" becomes
      // "x=1&lessonid=42&pathid=7".
      if (builder.Query != null && builder.Query.Length > 1)
      {
        builder.Query = builder.Query.Substring(1) + "&" + queryParams;
      }
      else
      {
        builder.Query = queryParams;
      }

      var analyticsData = new Dictionary<string, string> {
        { "continueTo", "LibraryExperience" },
        { "pathId", _pathId.ToString() },
        { "lessonid", _lessonId.ToString() }
      };

      // The "zone" entry is added only while the model has a selected category.
      if (_model.SelectedCategory != null)
      {
        analyticsData.Add("zone", _model.SelectedCategory.Info.CategoryKey);
      }

      // Only the path and query are returned, so the fixed host is dropped; "book?x=1" yields
      // "/book?x=1&lessonid=42&pathid=7".
      return new BookSelectedEventArgs(builder.Uri.PathAndQuery, analyticsData);
    }
  }
}
