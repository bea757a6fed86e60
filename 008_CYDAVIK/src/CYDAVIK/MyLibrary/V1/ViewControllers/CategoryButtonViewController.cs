/*
 * Drives one category button. Populate stores the category, sets the label, hides the icon at zero
 * alpha and requests the icon from the content CDN root. On success the icon sprite is built and
 * faded in; a hold plays the category's rollover audio and a tap raises OnPress with the category
 * key. OnViewDestroy detaches the pointer handlers and cancels the icon request by the stored
 * category's icon path, so it relies on Populate having run first.
 */
using static CYDAVIK.Core.V1.Extensions;
using CYDAVIK.MyLibrary.V1.Models.Interfaces;
using CYDAVIK.MyLibrary.V1.ViewControllers.Interfaces;
using CYDAVIK.MyLibrary.V1.Services.Interfaces;
using CYDAVIK.KrakenIoc.Core.V1;
using CYDAVIK.UIServices.V1.Core;
using CYDAVIK.UIServices.V1.Interfaces;

using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.MyLibrary.V1.ViewControllers
{
  public class CategoryButtonViewController : ViewController<ICategoryButtonView>, ICategoryButtonViewController
  {
    #region Dependency Injection
    [Inject] protected IMyLibraryAPIService _apiService;
    [Inject] protected IMyLibraryAudioService _audioService;
    #endregion

    #region View Properties
    /// <summary>
    /// Set only by Populate; the hold, tap and destroy handlers all read it.
    /// </summary>
    public ICategory Category { get; private set; }
    #endregion

    public event CategoryButtonPressHandler OnPress;

    private PointerEventHandler _pointerEventHandler;

    public CategoryButtonViewController()
    {
    }

    public override void OnViewSetup(IView view)
    {
      base.OnViewSetup(view);

      // The handler is added to the whole button object, so a press anywhere on it counts.
      _pointerEventHandler = View.GameObject.AddComponent<PointerEventHandler>();
      _pointerEventHandler.OnHoldAction += OnButtonHold;
      _pointerEventHandler.OnTapAction += OnButtonPress;
    }

    public override void OnViewDestroy()
    {
      base.OnViewDestroy();
      _pointerEventHandler.OnHoldAction -= OnButtonHold;
      _pointerEventHandler.OnTapAction -= OnButtonPress;

      // The cancel uses the same domain, path and callbacks as the request in Populate.
      _apiService.CancelImageRequest(
        APIDomain.CDN_CONTENT_ROOT,
        Category.IconPath,
        OnIconImageDownloadSuccess,
        OnIconImageDownloadFailure
      );
    }

    public void Populate(ICategory category)
    {
      Category = category;

      View.Label.SetText(category.Label);

      View.Icon.gameObject.SetActive(false);
      // A zero duration sets the alpha at once; the final true makes the fade ignore the time
      // scale.
      View.Icon.CrossFadeAlpha(0f, 0f, true);

      _apiService.RequestImage(APIDomain.CDN_CONTENT_ROOT,
                              category.IconPath,
                              OnIconImageDownloadSuccess,
                              OnIconImageDownloadFailure);
    }

    public void SetSelected(bool value)
    {
      if (value)
      {
        // A selected icon is drawn 20% larger, and deselecting restores scale 1.
        View.Icon.transform.localScale = Vector3.one * 1.2f;
      }
      else
      {
        View.Icon.transform.localScale = Vector3.one;
      }
    }

    // API Event Handlers
    private void OnIconImageDownloadSuccess(Texture2D iconImageTexture)
    {
      View.Icon.sprite = Sprite.Create(
        iconImageTexture,
        new Rect(0, 0, iconImageTexture.width, iconImageTexture.height),
        Vector2.zero
      );

      View.Icon.gameObject.SetActive(true);
      // The icon fades to full alpha over half a second, ignoring the time scale.
      View.Icon.CrossFadeAlpha(1f, 0.5f, true);
    }

    private void OnIconImageDownloadFailure(string errorMessage)
    {
    }

    // UI Event Handlers
    private void OnButtonHold()
    {
      _audioService.PlayRolloverAudio(Category.RolloverAudioPath, APIDomain.CDN_CONTENT_ROOT);
    }

    private void OnButtonPress()
    {
      if (OnPress != null)
      {
        // Listeners receive the category key, not the category object.
        OnPress(Category.CategoryKey);
      }
    }
  }
}
