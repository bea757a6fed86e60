/*
 * Builds the scrolling library list. Populate stores a selection mode, tears down any previous
 * pooled scroller and resolves a new one on the scroll rect from the library context's container.
 * The scroller gets the model's shelves both as its model provider and through a category item
 * mutator, and it uses one of two row prefabs depending on the mode. When a row is instantiated,
 * the matching row controller is created for it, and its callbacks feed the BookSelected and
 * CategorySelected events. Scroll-rect changes are relayed through ScrollValueChanged.
 */
using System;

using CYDAVIK.KrakenIoc.Core.V1;
using CYDAVIK.UIServices.V1.Core;
using CYDAVIK.UIServices.V1.Interfaces;
using CYDAVIK.MyLibrary.V1.Models.Interfaces;
using CYDAVIK.MyLibrary.V1.ViewControllers.Interfaces;
using CYDAVIK.MyLibrary.V1.ItemMutators.Interfaces;
using CYDAVIK.UIComponents.PooledScrollRect.V1.Events;
using CYDAVIK.UIComponents.PooledScrollRect.V1.Interfaces;
using CYDAVIK.Core.V1.Settings;

using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.MyLibrary.V1.ViewControllers
{
  public class BookSelectorViewController : ViewController<IBookSelectorView>, IBookSelectorViewController
  {
    #region Dependency Injection
    [Inject] private ILibraryModel _model;
    [Inject] private IViewFactory _viewFactory;
    #endregion

    public event Action<BookSelectedEventArgs> BookSelected;
    public event Action<string> CategorySelected;
    public event Action<Vector2> ScrollValueChanged;

    private const string ROW_PREFAB_MULTI_CATEGORY = "Prefab/Slot_Main";
    private const string ROW_PREFAB_SINGLE_CATEGORY = "Prefab/Slot_Category";

    private IPooledScrollRect _pooledScroller;
    private BookSelectionMode _selectionMode;
    private Vector2 _previousContentPos;

    public override void OnViewSetup(IView view)
    {
      base.OnViewSetup(view);
      _previousContentPos = View.ScrollRect.content.anchoredPosition;
      height = View.ScrollRectTrans.sizeDelta.y;
    }

    public override void OnViewDestroy()
    {
      base.OnViewDestroy();

      // The scroller is null if Populate never ran.
      if (_pooledScroller != null)
      {
        _pooledScroller.ItemInstantiated -= OnCategoryRowInstantiated;
      }

      View.ScrollRect.onValueChanged.RemoveListener(OnSelectorScrollValueChange);
    }

    public void Populate(BookSelectionMode selectionMode)
    {
      _selectionMode = selectionMode;
      // Clearing first removes the old scroller and its scroll listener; UnityEvent accepts
      // duplicate listeners, so skipping this would raise ScrollValueChanged once per earlier
      // Populate.
      ClearScroller();
      SetupScroller();
    }

    private void SetupScroller()
    {
      var container = MyLibraryContext.GetContext<MyLibraryContext>().Container;
      // Resolved against the scroll rect's GameObject; ClearScroller later destroys it as a
      // Component of that object.
      _pooledScroller = container.Resolve<IPooledScrollRect>(View.ScrollRect.gameObject);

      // Only the top padding is set, at 135.
      _pooledScroller.Padding = new RectOffset(0, 0, 135, 0);

      var itemMutator = container.Resolve<ICategoryCollectionItemMutator>();
      // The mutator and the scroller's model provider share the same shelves collection.
      itemMutator.SetDataProvider(_model.Shelves);
      _pooledScroller.ItemMutator = itemMutator;

      _pooledScroller.ModelProvider = _model.Shelves;
      // MULTI_CATEGORY selects Slot_Main, and any other mode selects Slot_Category.
      var rowPrefabPath = (_selectionMode == BookSelectionMode.MULTI_CATEGORY) ?
          ROW_PREFAB_MULTI_CATEGORY : ROW_PREFAB_SINGLE_CATEGORY;
      _pooledScroller.ItemPrefab = Resources.Load<RectTransform>(rowPrefabPath);
      _pooledScroller.ItemInstantiated += OnCategoryRowInstantiated;

      View.ScrollRect.onValueChanged.AddListener(OnSelectorScrollValueChange);
    }

    private void OnCategoryRowInstantiated(object sender, GameObjectInstantiatedEventArgs e)
    {
      // The mode is read when each row is created, so the controller type matches the prefab
      // chosen in SetupScroller for that same mode.
      if (_selectionMode == BookSelectionMode.MULTI_CATEGORY)
      {
        // Category rows report both book picks and category picks; plain book rows only report
        // books.
        var controller = _viewFactory.Create<ICategoryRowViewController>(e.GameObject);
        controller.BookSelectedCallback = OnBookSelected;
        controller.CategorySelectedCallback = OnCategorySelected;
      }
      else
      {
        var controller = _viewFactory.Create<IBookRowViewController>(e.GameObject);
        controller.BookSelectedCallback = OnBookSelected;
      }
    }

    private void OnBookSelected(BookSelectedEventArgs eventArgs)
    {
      // The null check avoids invoking an event that has no subscribers.
      if (BookSelected != null)
      {
        BookSelected(eventArgs);
      }
    }

    private void OnCategorySelected(string categoryKey)
    {
      if (CategorySelected != null)
      {
        CategorySelected(categoryKey);
      }
    }

    private int IS_EXPANDED_HASH = Animator.StringToHash("IsExpanded");
    private float height;

    private void OnSelectorScrollValueChange(Vector2 value)
    {
      if (ScrollValueChanged != null)
      {
        ScrollValueChanged(value);
      }
    }

    private void ClearScroller()
    {
      if (_pooledScroller != null)
      {
        // The handler is detached, pooled items are cleared, the component is destroyed and the
        // reference is nulled, so OnViewDestroy and the next ClearScroller skip it.
        _pooledScroller.ItemInstantiated -= OnCategoryRowInstantiated;
        _pooledScroller.Clear();
        UnityEngine.Object.Destroy(_pooledScroller as Component);
        _pooledScroller = null;
      }

      // Removed unconditionally, so SetupScroller always leaves exactly one listener.
      View.ScrollRect.onValueChanged.RemoveListener(OnSelectorScrollValueChange);
    }
  }
}
