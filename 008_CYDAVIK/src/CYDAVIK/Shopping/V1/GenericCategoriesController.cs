/*
 * Drives the store's category bar. It builds one category controller per configured store category
 * by cloning a hidden template, waits until every one has reported that it finished populating,
 * then selects a default category and scrolls the bar to it. The default can come from scene
 * navigation parameters. Selecting a category goes through an input-manager process lock,
 * deselects the previous one, loads its items payload from the API unless it is already cached,
 * and raises OnCategoryChanged when ready. The bar slides between a shown and a hidden anchored
 * position, and an item SKU can be preselected inside a loaded category.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using TMPro;
using CYDAVIK.IOC.V1.UI;
using CYDAVIK.Shopping.V1.Interface;
using CYDAVIK.Store.Interface;

namespace CYDAVIK.Shopping.V1
{
    /// <summary>
    /// T is the concrete view; its category RectTransform, ScrollRect and template transform are
    /// what setup, animation and scrolling work on.
    /// </summary>
    public class GenericCategoriesController<T> : ViewController<T>, System.IDisposable, IGenericCategoriesController where T : IGenericCategoriesView
    {

        // Vars: KrakenIoc

        [KrakenIoc.Core.V1.Inject]
        protected IViewFactory _viewFactory;

        [KrakenIoc.Core.V1.Inject]
        protected IStoreAPIService _apiService;

        [KrakenIoc.Core.V1.Inject]
        protected IStoreCategoryFactory _categoryFactory;

        [KrakenIoc.Core.V1.Inject]
        protected IItemFactory _itemFactory;

        [KrakenIoc.Core.V1.Inject]
        protected IInputManager            _inputManager;

		[KrakenIoc.Core.V1.Inject]
		protected IStoreConfig _config;

        /// <summary>
        /// Holds the category list, the current selection and the default; CategorySelected and the
        /// load callbacks read and write it, and CleanUp empties and drops it.
        /// </summary>
        [KrakenIoc.Core.V1.Inject]
        protected ICategoriesModel             Model;



        // Multi-Cast Delegates

        public System.Action<ICategory> OnCategoryChanged { get; set; }



        // Constants

        protected const string PROCESS_CATEGORY_CHANGE = "PROCESS_CATEGORY_CHANGE";



        // Animation

        protected Vector2 _positionShow;
        /// <summary>
        /// Show and hide targets are filled by SetupVarsPosition from the bar's anchored position
        /// at setup time.
        /// </summary>
        protected Vector2 _positionHide;

        protected float _durationShow = 0.4f;
        protected float _durationHide = 0.4f;

        /// <summary>
        /// Pending set of category controllers still populating; SetupCategoryPopulateDone removes
        /// each as it reports, and an empty list triggers default selection.
        /// </summary>
        protected List<IGenericCategoryController> populateCategories;



        // Constructor

        public GenericCategoriesController() {
        }



        // Destructor

        ~GenericCategoriesController() {}



        // Dispose

        public virtual void Dispose() {
        }



        // ViewController

        public override void OnViewDestroy() {
            CleanUp();
        }

        /// <summary>
        /// Reached from OnViewSetup after the base call, so View is already assigned when setup
        /// reads its transforms.
        /// </summary>
        protected virtual void Initialize() {
            Setup();
        }



        // Category Interface

        public virtual void CategorySelected(ICategory newCategory) {

            // Cancel if busy.

            if (_inputManager.IsProcess()) { return; }

            // The lock is taken before the same-category check, so the early return below releases
            // it, and on the load path CategoryChanged releases it.
            _inputManager.ProcessSet(PROCESS_CATEGORY_CHANGE);

            // Cancel if same category.

            ICategory currentCategory = Model.CategorySelectedGet();

            // Reselecting the current category changes nothing and only drops the lock.
            if (newCategory == currentCategory) { _inputManager.ProcessRelease(PROCESS_CATEGORY_CHANGE); return; }

            // Deselect previous category if any.

            if (currentCategory != null) { currentCategory.Deselect(); }

            // The previous category's Deselect raises its OnDeselected first; the new selection
            // must be stored before CategoryLoad because every later step reads it back from
            // Model.
            Model.CategorySelectedSet(newCategory);

            // Start selecting new category.

            CategoryLoad();
        }

        public virtual void CategoryDeselected(ICategory category) {}

        // Category Load

        protected virtual void CategoryLoad() {

            // A payload cached by an earlier successful load is reused, so revisiting a category
            // finishes at once without a new API request.
            if (Model.CategorySelectedGet().payload != null) {
                CategoryLoadDone();
                return;
            }

            CategoryLoadPayload();
        }

        protected virtual void CategoryLoadDone() {

            CategoryChanged();
        }

        // API Call - Get Content Json

        protected virtual void CategoryLoadPayload() {

            ICategory category = Model.CategorySelectedGet();

            // Success stores the result and continues the change; the fail and timeout handlers
            // here are empty virtual hooks for subclasses.
            _apiService.GetCategoryInfo(
                category,
                CategoryLoadPayloadSuccess,
                CategoryLoadPayloadFail,
                CategoryLoadPayloadTimeout
            );
        }

        protected virtual void CategoryLoadPayloadFail(ICategory category) {}

        protected virtual void CategoryLoadPayloadTimeout(ICategory category) {}

        protected virtual void CategoryLoadPayloadSuccess(ICategoryItemsPayload payload, ICategory category) {

            // Payload and items are cached on the category object itself, which is what
            // CategoryLoad checks on the next visit.
            category.payload = payload;

            category.items = _itemFactory.CreateItemList(category);

            // A response for a category that is no longer selected only caches its data; only the
            // current selection finishes the change and fires the event.
            if (Model.CategorySelectedGet() == category) {
                CategoryLoadDone();
            }
        }

        protected virtual void CategoryChanged() {

            // Released before the event fires, so listeners already see no process running.
            _inputManager.ProcessRelease(PROCESS_CATEGORY_CHANGE);

            if (OnCategoryChanged != null) { OnCategoryChanged(Model.CategorySelectedGet()); }
        }

        // Show and Hide

        public virtual void OnCategoriesShow() {

            // DOKill stops any running show or hide tween so the two don't compete; a reversal
            // mid-animation starts from the current position.
            View.RectTransformCategories.DOKill();
            View.RectTransformCategories.DOAnchorPos(_positionShow, _durationShow);
        }

        public virtual void OnCategoriesHide() {

            View.RectTransformCategories.DOKill();
            View.RectTransformCategories.DOAnchorPos(_positionHide, _durationHide);
        }

        // Setup

        protected virtual void Setup() {
            SetupVars();
            SetupCategories();
        }

        protected virtual void SetupVars() {

            populateCategories = new List<IGenericCategoryController>();

            SetupVarsPosition();
        }

        protected virtual void SetupVarsPosition() {

            // The shown position is whatever anchored position the bar has when setup runs.
            _positionShow = View.RectTransformCategories.anchoredPosition;

            _positionHide = _positionShow;
            // Hidden sits 180 units above shown, e.g. shown (0, -90) gives hidden (0, 90).
            _positionHide.y = _positionHide.y + 180.0f;
        }

        // Store Categories

        protected virtual void SetupCategories() {

            // The template stays hidden and is only cloned; each clone is reactivated by its own
            // PopulateDone.
            View.TransfromCategoryBase.gameObject.SetActive(false);

            Transform _base          = View.TransfromCategoryBase;
            Transform container = View.TransfromCategoryBase.parent;

            // The loop index becomes ConfigIndex, which Populate uses to read that category's
            // entry from the same platform store payload.
            int storeCategoryCount = _config.platformStorePayload.CategoryCount();

            for (int i = 0; i < storeCategoryCount; i++) {

                GameObject go = MonoBehaviour.Instantiate(_base.gameObject);
                go.transform.SetParent(container);
                // SetParent keeps world position by default, which can change local scale, so
                // scale is reset to one.
                go.transform.localScale = Vector3.one;
                go.name = "Category - " + i;

                // Every clone's OnSelected and OnDeselected route back here, so a selection on any
                // category goes through CategorySelected.
                IGenericCategoryController categoryController = _viewFactory.Create<IGenericCategoryController>(go);
                categoryController.ConfigIndex = i;
                categoryController.OnSelected   += CategorySelected;
                categoryController.OnDeselected += CategoryDeselected;

                // Model receives every category, while populateCategories doubles as the pending
                // set drained by SetupCategoryPopulateDone.
                Model.CategoryAdd(categoryController);
                populateCategories.Add(categoryController);
            }

            // set default to first category.
            Model.CategoryDefaultSet(populateCategories[0]);

            // The default above is taken before populating because this list empties as categories
            // finish, and it needs at least one configured category. Populate runs from last to
            // first; removing the entry just visited would leave lower indices valid. Each
            // callback arrives through a one-frame coroutine.
            int count = populateCategories.Count;
            for (int i = count - 1; i >= 0; i--) {
                populateCategories[i].Populate(SetupCategoryPopulateDone);
            }
        }

        protected virtual void SetupCategoriesDone() {
            CategorySelectDefault();
        }

        /// <summary>
        /// When the pending count reaches zero, default selection runs.
        /// </summary>
        protected virtual void SetupCategoryPopulateDone(IGenericCategoryController category) {

            populateCategories.Remove(category);

            if (populateCategories.Count < 1) {
                SetupCategoriesDone();
            }
        }

        // Select Check Resume Page

        public virtual void CategorySelectDefault() {

            // A scene navigation parameter, when it maps to a category, overrides the
            // first-category default.
            ICategory navigationCategory = CategoryGetFromNavParemeter();

            if (navigationCategory != null) {
                Model.CategoryDefaultSet(navigationCategory);
            }

            // Select raises the category's OnSelected, which leads into CategorySelected and the
            // payload load, so the input lock applies here too.
            Model.CategoryDefaultGet().Select();

            CategorySelectDefaultScroll();
        }

        /// <summary>
        /// Scrolls the bar horizontally so the default category's cell is fully in view when it
        /// lies beyond the first viewport width.
        /// </summary>
        protected virtual void CategorySelectDefaultScroll() {

            ICategory defaultCategory = Model.CategoryDefaultGet();

            Vector3[] viewportCorners = new Vector3[4];
            View.RectTransformCategories.GetWorldCorners(viewportCorners);
            // GetWorldCorners fills bottom-left, top-left, top-right, bottom-right, so corner 3
            // minus corner 1 carries the width in x.
            Vector3 viewportSizeDelta = viewportCorners[3] - viewportCorners[1];
            float viewportWidth = viewportSizeDelta.x;

            Vector3[] contentCorners = new Vector3[4];
            View.ScrollRectCategories.content.GetWorldCorners(contentCorners);
            Vector3 contentSizeDelta = contentCorners[3] - contentCorners[1];
            float contentWidth = contentSizeDelta.x;

            // The target is the selected button's parent, i.e. the whole category cell.
            RectTransform target = defaultCategory.ButtonSelected.AttachedRectTransform.parent.GetComponent<RectTransform>();
            Vector3[] targetCorners = new Vector3[4];
            target.GetWorldCorners(targetCorners);

            Vector3[] localCorners = new Vector3[4];
            // Target corners are made relative to the content's top-left, so x is measured from
            // the content's left edge.
            localCorners[0] = targetCorners[0] - contentCorners[1];
            localCorners[1] = targetCorners[1] - contentCorners[1];
            localCorners[2] = targetCorners[2] - contentCorners[1];
            localCorners[3] = targetCorners[3] - contentCorners[1];

            Vector3 targetSizeDelta = localCorners[3] - localCorners[1];
            // Ten units of margin are added past the cell's right edge.
            float targetWidth = targetSizeDelta.x + 10.0f;

            float right = localCorners[1].x + targetWidth;
            float left = right - viewportWidth;

            // The normalized position that puts that right edge at the viewport's right edge: with
            // viewport 400, content 1000 and a cell at x 700 of width 90, right is 800, left 400,
            // and final is 400/600 ≈ 0.67.
            float final = left / (contentWidth - viewportWidth);

            // Cells whose right edge fits within the first viewport width leave the scroll where
            // it is.
            if (right > viewportWidth) {
                View.ScrollRectCategories.horizontalNormalizedPosition = final;
            }
        }

        protected virtual ICategory CategoryGetFromNavParemeter() {

            bool navigationFound = false;
            string navigation = string.Empty;

            ICategory category = null;

            // Check Resume Parameters.
            var navigateParameters = Core.V1.Scenes.SceneLoader.instance.navigateParameters;

            if (navigateParameters != null) {
                // subpage is checked before zone; if neither key is present, navigation stays
                // empty and is still passed to the model lookup.
                if (!navigationFound && navigateParameters.TryGetValue("subpage", out navigation)) { navigationFound = true; }
                if (!navigationFound && navigateParameters.TryGetValue("zone", out navigation)) { navigationFound = true; }
            }

            category = Model.CategoryGetFromNavParemeter(navigation);

            return category;
        }

        // Cleanup

        public override void OnViewSetup(IView view) {
            // Initialize needs the view assigned by the base call.
            base.OnViewSetup(view);
            Initialize();
        }

        protected virtual void CleanUp() {

            // Model is emptied before its reference is dropped along with the injected services.
            Model.CleanUp();
            Model = null;

            _viewFactory = null;
            _apiService = null;
            _categoryFactory = null;
            _itemFactory = null;
            _inputManager = null;
        }

        public virtual void SelectItemSku(string categoryType, long selectSku) {
            // A category type unknown to the model is ignored.
            ICategory category = Model.CategoryGetFromType(categoryType);

            if (category == null) {
                return;
            }
            SelectItemSku(category, selectSku);
        }

        public virtual void SelectItemSku(ICategory category, long selectSku) {

            if (category == null)
                return;

            // Does nothing until the category's items have been loaded.
            if (category.items == null)
                return;

            bool found = false;

            int itemCount = category.items.Count;
            // Stops at the first SKU match across all items: if item 0 has SKUs [11, 12] and item
            // 1 has [12], selecting 12 sets item 0's currentSku to 1 and leaves item 1 unchanged.
            for (int itemIndex = 0; itemIndex < itemCount; itemIndex++)
            {
                int skuCount = category.items[itemIndex].skus.Count;
                for (int skuIndex = 0; skuIndex < skuCount; skuIndex++)
                {
                    if (category.items[itemIndex].skus[skuIndex].sku == selectSku)
                    {
                        category.items[itemIndex].currentSku = skuIndex;
                        found = true;
                        break;
                    }
                }
                if (found)
                {
                    break;
                }
            }
        }

    }
}
