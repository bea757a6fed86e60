/*
 * Backs a single category button in the store bar. After view setup it wraps the view's normal and
 * selected buttons. Populate fills label, analytics, API argument, type, audio and navigation tags
 * from the store config entry at ConfigIndex and starts an image download; completion is reported
 * one frame later without waiting for the image. Clicks and holds play the category voice-over,
 * and a normal click also selects; Select and Deselect swap the visible button and raise
 * OnSelected or OnDeselected. CleanUp stops pending work, releases tagged sounds and the image,
 * unhooks the buttons and cleans loaded items.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using CYDAVIK.IOC.V1.UI;
using CYDAVIK.KrakenIoc.Core.V1;
using CYDAVIK.Shopping.V1.Interface;
using CYDAVIK.Store;
using CYDAVIK.Store.Interface;
using CYDAVIK.Store.IOC.Interface;

namespace CYDAVIK.Shopping.V1
{
    /// <summary>
    /// Also serves as the ICategory the categories controller and model pass around; that
    /// controller fills items and payload after its API load.
    /// </summary>
    public class GenericCategoryController : ViewController<IGenericCategoryView>, IGenericCategoryController
    {

        // ICategory Interface

        public int    ConfigIndex { get; set; }
        public string Name        { get; set; }
        public string Type        { get; set; }
        public string Arguments   { get; set; }
        public string AudioPath   { get; set; }

        protected string label;
        /// <summary>
        /// Setting Label writes straight through to both view labels, so it needs the view.
        /// </summary>
        public string Label {
            get { return label; }
            set {
                label = value;
                View.SetLabelText(label);
            }
        }

        public List<CYDAVIK.Store.Interface.IItem> items              { get; set; }
        public ICategoryItemsPayload          payload            { get; set; }
        public event System.Action<ICategory> OnSelected;
        public event System.Action<ICategory> OnDeselected;



        // IStoreCategory Interface

        public string AudioId   { get; set; }
        public string Analytics { get; set; }

        protected IButtonEvents buttonNormal;
        /// <summary>
        /// Assigning subscribes this controller's hold and click handlers to the given buttons;
        /// CleanUp unsubscribes from whichever buttons are held then.
        /// </summary>
        public IButtonEvents ButtonNormal {
            get { return buttonNormal; }
            set {
                buttonNormal = value;
                buttonNormal.OnHold  += ButtonNormalHold;
                buttonNormal.OnClick += ButtonNormalClick;
            }
        }

        protected IButtonEvents buttonSelected;
        public IButtonEvents ButtonSelected {
            get { return buttonSelected; }
            set {
                buttonSelected = value;
                buttonSelected.OnHold  += ButtonSelectedHold;
                buttonSelected.OnClick += ButtonSelectedClick;
            }
        }



        // KrakenIoc

        [KrakenIoc.Core.V1.Inject]
        protected IStoreAnalyticsService _analyticsService;

        [KrakenIoc.Core.V1.Inject]
        protected IStoreAudioService _audioService;

        [KrakenIoc.Core.V1.Inject]
        protected IStoreConfig _config;

        [KrakenIoc.Core.V1.Inject]
        protected IInputManager _inputManager;

        [KrakenIoc.Core.V1.Inject]
        protected CYDAVIK.Store.IOC.Interface.IButtonFactory _buttonFactory;

        [KrakenIoc.Core.V1.Inject]
        protected IStoreWebServicesProvider _webServicesProvider;

        [KrakenIoc.Core.V1.Inject]
        protected IStoreConstants _constants;



        // Constants

        protected const float HOLD_DURATION = 1.0f;



        // protected

        protected System.Action<IGenericCategoryController> OnPopulateDone;

        /// <summary>
        /// Navigation tags from config, kept free of duplicates; NavParameterCheck tests
        /// membership.
        /// </summary>
        protected List<string> navParameters;

        protected bool selected;

        /// <summary>
        /// The image request, kept so CleanUp can unload it.
        /// </summary>
        protected ImageData categoryImage;

        /// <summary>
        /// Non-null only while PopulateDoneWait is pending, so CleanUp knows whether to stop it.
        /// </summary>
        protected IEnumerator populateDoneCoroutine;

        /// <summary>
        /// Tag for voice-over loaded by path, released in CleanUp.
        /// </summary>
        private static readonly string CATEGORY_AUDIO_TAG = "CategoryAudioTag";



        // Constructor

        public GenericCategoryController() {
            // Runs at construction, before injection and before any view exists, so it only sets
            // plain fields.
            Setup();
        }



        // Destructor

        ~GenericCategoryController() {}



        // Dispose

        public void Dispose() {}



        // ViewController

        public override void OnViewDestroy() {
            CleanUp();
        }

        public override void OnViewSetup(IView view) {
            base.OnViewSetup(view);
            Initialize();
        }

        protected virtual void Initialize() {

            // Setting these properties subscribes the click and hold handlers to the factory-made
            // buttons.
            ButtonNormal = _buttonFactory.Create(View.UnselectedButton.gameObject);
            ButtonSelected = _buttonFactory.Create(View.SelectedButton.gameObject);

            // Must disable image component first to preserve memory.

            View.SelectedImage.enabled = false;
            // Both stay disabled until PopulateTextureSuccess assigns the texture; on failure they
            // remain off.
            View.UnselectedImage.enabled = false;
        }



        // Populate

        public virtual void Populate(System.Action<IGenericCategoryController> doneCallback) {

            // Callbacks accumulate with +=; PopulateDoneWait invokes every one registered, and
            // CleanUp clears them.
            OnPopulateDone += doneCallback;

            // ConfigIndex must already be set; every field comes from the same config entry, and
            // Name and Label get the same value.
            Name              = _config.platformStorePayload.CategoryLabel(ConfigIndex);
            Label             = _config.platformStorePayload.CategoryLabel(ConfigIndex);
            Analytics         = _config.platformStorePayload.CategoryAnalytics(ConfigIndex);
            Arguments         = _config.platformStorePayload.CategoryApiArgument(ConfigIndex);
            Type              = _config.platformStorePayload.CategoryType(ConfigIndex);
            AudioPath         = _config.platformStorePayload.CategoryAudio(ConfigIndex);

            // Duplicate tags in config collapse to one entry through NavParameterAdd.
            List<string> nav = _config.platformStorePayload.CategoryNavigation(ConfigIndex);
            int count = nav.Count;
            for (int i = 0; i < count; i++) {
                NavParameterAdd(nav[i]);
            }

            View.SetLabelText(Label);

            string imagePath   = _config.platformStorePayload.CategoryImageSdpi(ConfigIndex);
            // The URL is the CDN content root resolved through the web services provider, followed
            // by the configured image path.
            string scaledImage = _webServicesProvider.GetDomainWithKey(_webServicesProvider.GetCdnContentRootUrl) + imagePath;

            categoryImage = new ImageData();
            categoryImage.path = scaledImage;
            categoryImage.readable = false;
            categoryImage.callback        += PopulateTextureSuccess;
            categoryImage.failureCallback += PopulateTextureFail;
            categoryImage.ImageRequest(_webServicesProvider);

            // Population does not wait for the image; PopulateDone runs right after the request
            // starts.
            PopulateDone();
        }

        protected virtual void PopulateTextureSuccess(Texture2D texture) {
            View.SetImageTexture(texture);
            View.SelectedImage.enabled = true;
            View.UnselectedImage.enabled = true;
        }

        protected virtual void PopulateTextureFail(string path) {
            Debug.LogError("Category Populate Texture Fail = " + Name + " " + path + " " + Time.time);
        }

        protected virtual void PopulateDone() {

            // Reactivates the clone, which inherited the template's inactive state.
            View.gameObject.SetActive(true);

            populateDoneCoroutine = PopulateDoneWait();
            View.CoroutineStart(populateDoneCoroutine);
        }

        /// <summary>
        /// Waiting one frame means callbacks run after the categories controller's Populate loop
        /// has finished.
        /// </summary>
        protected virtual IEnumerator PopulateDoneWait() {
            yield return null;
            if (OnPopulateDone != null) { OnPopulateDone(this); }

            // Cleared so CleanUp won't try to stop a finished coroutine.
            populateDoneCoroutine = null;
        }

        protected void Setup() {

            navParameters = new List<string>();

            selected = false;
        }



        // Interaction.

        public virtual void ButtonNormalClick() {

            // All interactions are ignored while any input process, such as a category change, is
            // running.
            if (_inputManager.IsProcess()) { return; }

            // Select raises OnSelected, which starts the categories controller's change; analytics
            // and voice-over follow.
            Select();

            _analyticsService.SendClickCategory(Analytics);

            AudioPlayVO();
        }

        public virtual void ButtonNormalHold() {

            if (_inputManager.IsProcess()) { return; }

            AudioPlayVO();
        }

        /// <summary>
        /// Clicking the already-selected button only replays the voice-over.
        /// </summary>
        public virtual void ButtonSelectedClick() {

            if (_inputManager.IsProcess()) { return; }

            AudioPlayVO();
        }

        public virtual void ButtonSelectedHold() {

            if (_inputManager.IsProcess()) { return; }

            AudioPlayVO();
        }



        // Audio.

        protected virtual void AudioPlayVO() {

            // The first play with only a path loads the sound under an id derived from Name and
            // the shared tag; later plays reuse that id. With neither set, nothing plays.
            if (AudioId != null) {
                _audioService.PlaySoundById(AudioId);
            }
            else if (AudioPath != null) {
                AudioId = _constants.AudioId(Name);
                _audioService.PlayRolloverSoundByPath(AudioPath, AudioId, CATEGORY_AUDIO_TAG);
            }
        }



        // Cleanup

        public virtual void CleanUp() {

            // Stopping the coroutine keeps OnPopulateDone from firing after cleanup.
            if (populateDoneCoroutine != null) {
                View.CoroutineStop(populateDoneCoroutine);
                populateDoneCoroutine = null;
            }

            if (_audioService != null) {
                _audioService.ReleaseSoundByTag(CATEGORY_AUDIO_TAG);
            }

            if (categoryImage != null) {
                categoryImage.Unload();
                categoryImage = null;
            }

            Name       = null;
            Type       = null;
            Arguments  = null;

            navParameters = null;

            _inputManager = null;

            OnSelected   = null;
            OnDeselected = null;

            OnPopulateDone = null;

            // Requires Initialize to have run, since both buttons are dereferenced here.
            buttonNormal.OnClick -= ButtonNormalClick;
            buttonSelected.OnClick -= ButtonSelectedClick;
            buttonNormal.OnHold -= ButtonNormalHold;
            buttonSelected.OnHold -= ButtonSelectedHold;

            payload = null;

            if (items != null) {
                // Each item cleans itself up before the list is dropped.
                for (int i = 0; i < items.Count; i++) { items[i].CleanUp(); }

                items = null;
            }

            AudioId   = null;
            Analytics = null;

            _analyticsService = null;
            _audioService     = null;
            _config           = null;
            _constants        = null;
            _buttonFactory    = null;
        }



        // Nav Vars

        public virtual void NavParameterAdd(string newNav) {

            if (!navParameters.Contains(newNav)) {
                navParameters.Add(newNav);
            }
        }

        public virtual bool NavParameterCheck(string nav) {
            bool result = false;
            if (navParameters.Contains(nav)) { result = true; }
            return result;
        }



        // Utility

        public void SelectItemBySku(long sku) {

            // Passes the SKU to every item; items must already be loaded.
            for (int i = 0; i < items.Count; i++) {
                items[i].SelectBySku(sku);
            }
        }



        // Interface

        public virtual void Select() {
            // Toggles the wrapped button objects directly, then notifies listeners.
            selected = true;

            ButtonNormal.SetActive(!selected);
            ButtonSelected.SetActive(selected);

            if (OnSelected != null) { OnSelected(this); }
        }

        public virtual void Deselect() {
            selected = false;

            ButtonNormal.SetActive(!selected);
            ButtonSelected.SetActive(selected);

            if (OnDeselected != null) { OnDeselected(this); }
        }
    }
}
