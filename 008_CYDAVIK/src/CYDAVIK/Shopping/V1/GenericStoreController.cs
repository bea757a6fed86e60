/*
 * Runs a store screen for a view of type T. When the view is set up, it sends a store page-view
 * event and starts a setup chain. Once SetupConfigComplete runs, the chain starts preloading audio
 * listed by the asset service, seeds the ticket count from the current user, creates category,
 * cart and item sub-controllers from the view's child objects, wires their events to one another
 * and shows the ticket total. The back button claims a shared input-manager process before it
 * signals. On view destroy, that process is released and every subscription and reference is
 * dropped.
 */
namespace CYDAVIK.Shopping.V1 {
	using System;
	using System.Collections.Generic;
	using CYDAVIK.Core.Synapse.V1;
	using CYDAVIK.IOC.V1.Data;
	using CYDAVIK.IOC.V1.UI;
	using CYDAVIK.UnityAudio.V1;
	using CYDAVIK.WebServices.V1;
	using CYDAVIK.KrakenIoc.Core.V1;
	using UnityEngine;
	using CYDAVIK.Store.Interface;
	using CYDAVIK.Shopping.V1.Interface;

	/// <summary>
	/// T must be an IGenericStoreView, which supplies the back button and its event, the three
	/// child game objects for the sub-controllers and the ticket text.
	/// </summary>
	public class GenericStoreController<T> : ViewController<T>, IDisposable, IGenericStoreController where T : IGenericStoreView {
		/// <summary>
		/// Inject fields start null and must be filled by the container before OnViewSetup, because
		/// Setup and its steps use them without null checks.
		/// </summary>
		[Inject] 
		protected IStoreAnalyticsService _analyticsService = null;

		[Inject] 
		protected IStoreAudioService _audioService = null;

		[Inject] 
		protected IUserDataService _userDataService = null;

		[Inject]
		protected IStoreAPIService _apiService = null;

		[Inject]
		protected IStoreConstants _constants = null;

		[Inject]
		protected IStoreConfig config = null;

		[Inject]
		protected IStoreModel Model = null;

		[Inject]
		protected IViewFactory viewFactory = null;

		/// <summary>
		/// The three injected sub-controllers are replaced in SetupComponentsControllers by
		/// instances created on the view's child objects.
		/// </summary>
		[Inject]
		protected IGenericCategoriesController CategoriesController = null;

		[Inject]
		protected IGenericCartController CartController = null;

		[Inject]
		protected IGenericItemsController ItemsController = null;

		[Inject]
		protected IInputManager _inputManager = null;

		/// <summary>
		/// Names the input-manager process held by the back button; ButtonBackPressed sets it and
		/// OnViewDestroy releases it.
		/// </summary>
		protected const string PROCESS_BACK = "PROCESS_BACK";

		public GenericStoreController () { }

		~GenericStoreController () { }

		public virtual void Dispose () { }

		/// <summary>
		/// Releases the back process before Cleanup, so the input manager does not stay held after
		/// the screen is gone.
		/// </summary>
		public override void OnViewDestroy () {
			_inputManager.ProcessRelease(PROCESS_BACK);
			Cleanup();
		}

		#region Button Handlers

		protected virtual void ButtonBackPressed () {
			// A press is ignored while a different process is active, but not while PROCESS_BACK
			// is active, so repeated presses each send the back signal.
			if (_inputManager.IsProcess() && _inputManager.ProcessGet() != PROCESS_BACK) {
				return;
			}
			_inputManager.ProcessSet(PROCESS_BACK);

			Transmitter.instance.Send<NativeBackButtonPressedSC>(new NativeBackButtonPressedSC());
		}

		#endregion

		#region SETUP

		protected virtual void Initialize () {
			Setup();
		}

		protected virtual void AudioPlayBackgroundMusic () {
			// The background asset name is turned into an audio id the same way preloaded sounds
			// get their ids.
			string audio_id = _constants.AudioId(_constants.AUDIO_ASSET_BACKGOUND);
			_audioService.PlaySoundById(audio_id, null, null, false);
		}

		/// <summary>
		/// Sends the page view first, then SetupConfig, which in this class only logs;
		/// SetupConfigComplete, which runs the remaining steps, is not called from this class's
		/// code.
		/// </summary>
		protected virtual void Setup () {
			_analyticsService.SendPageViewStore();
			SetupConfig();
		}

		protected virtual void SetupComplete () { }

		protected virtual void SetupAssets () {
			SetupAssetsPreload();
		}

		protected virtual void SetupConfig () {
			Debug.Log("Setup Config " + Time.time);
		}

		/// <summary>
		/// Asset preloading only starts a request, so the model, components and view are set up and
		/// tickets shown before any audio arrives.
		/// </summary>
		protected virtual void SetupConfigComplete () {
			SetupAssets();
			SetupModel();
			SetupComponents();
			SetupView();
			SetupComplete();
		}

		protected virtual void SetupConfigFail () {
			Debug.LogError("Setup Config Fail " + Time.time);
		}

		protected virtual void SetupConfigTimeout () {
			Debug.LogError("Setup Config Timeout " + Time.time);
		}

		protected virtual void SetupAssetsPreload () {
			_apiService.GetUnityAssets(
				SetupAssetsPreloadSuccess,
				SetupAssetsPreloadFail,
				SetupAssetsPreloadTimeout
			);
		}

		protected virtual void SetupAssetsPreloadFail () {
			Debug.LogError("Setup Assets Preload Fail" + Time.time);
		}

		protected virtual void SetupAssetsPreloadTimeout () {
			Debug.LogError("Setup Assets Preload Timeout " + Time.time);
		}

		/// <summary>
		/// Makes six passes over the asset keys, one per audio group, and preloads each key whose
		/// group check passes. A key that passes several checks is preloaded once per matching
		/// group under the same id.
		/// </summary>
		protected virtual void SetupAssetsPreloadSuccess (IAssetPayload payload) {
			Dictionary<string,string> assets_info = payload.ASSET_INFO[_constants.ASSETS_KEY];
			List<string> keys_list = new List<string>(assets_info.Keys);

			// Background Music
			for (int i = 0; i < keys_list.Count; i++) {
				string current = keys_list[i];
				if (_constants.PreloadAudioBackgroundCheck(current)) {
					SoundConfigParamObject param = new SoundConfigParamObject();
					param.m_uniqueId = _constants.AudioId(current);
					param.m_tag = _constants.AUDIO_PREFIX;
					param.m_groupType = AudioGroupType.BACKGROUND_AUDIO;
					// The asset value is appended directly to the CDN content root, so it must
					// carry any path separator it needs.
					param.m_pathToClip = WebServicesWrapper.instance.GetDomainWithKey(ServicesWrapperBase.DomainKey.CdnContentRootUrl) + assets_info[current];
					param.m_finishedPlayingCallback = _audioService.PreloadedAudioCallback;
					// Each preload reports back through PreloadSoundComplete with its success flag
					// and id.
					UnityAudioPlayerController.instance.PreloadSound(param, PreloadSoundComplete, 0);
				}
			}

			// Content Audio
			for (int i = 0; i < keys_list.Count; i++) {
				string current = keys_list[i];
				if (_constants.PreloadAudioContentCheck(current)) {
					SoundConfigParamObject param = new SoundConfigParamObject();
					param.m_uniqueId = _constants.AudioId(current);
					param.m_tag = _constants.AUDIO_PREFIX;
					param.m_groupType = AudioGroupType.CONTENT_AUDIO;
					param.m_pathToClip = WebServicesWrapper.instance.GetDomainWithKey(ServicesWrapperBase.DomainKey.CdnContentRootUrl) + assets_info[current];
					param.m_finishedPlayingCallback = _audioService.PreloadedAudioCallback;
					UnityAudioPlayerController.instance.PreloadSound(param, PreloadSoundComplete, 0);
				}
			}

			// Effects Audio
			for (int i = 0; i < keys_list.Count; i++) {
				string current = keys_list[i];
				if (_constants.PreloadAudioEffectCheck(current)) {
					SoundConfigParamObject param = new SoundConfigParamObject();
					param.m_uniqueId = _constants.AudioId(current);
					param.m_tag = _constants.AUDIO_PREFIX;
					param.m_groupType = AudioGroupType.EFFECT_AUDIO;
					param.m_pathToClip = WebServicesWrapper.instance.GetDomainWithKey(ServicesWrapperBase.DomainKey.CdnContentRootUrl) + assets_info[current];
					param.m_finishedPlayingCallback = _audioService.PreloadedAudioCallback;
					UnityAudioPlayerController.instance.PreloadSound(param, PreloadSoundComplete, 0);
				}
			}

			// Master Audio
			for (int i = 0; i < keys_list.Count; i++) {
				string current = keys_list[i];
				if (_constants.PreloadAudioMasterCheck(current)) {
					SoundConfigParamObject param = new SoundConfigParamObject();
					param.m_uniqueId = _constants.AudioId(current);
					param.m_tag = _constants.AUDIO_PREFIX;
					param.m_groupType = AudioGroupType.MASTER;
					param.m_pathToClip = WebServicesWrapper.instance.GetDomainWithKey(ServicesWrapperBase.DomainKey.CdnContentRootUrl) + assets_info[current];
					param.m_finishedPlayingCallback = _audioService.PreloadedAudioCallback;
					UnityAudioPlayerController.instance.PreloadSound(param, PreloadSoundComplete, 0);
				}
			}

			// RollOver Audio
			for (int i = 0; i < keys_list.Count; i++) {
				string current = keys_list[i];
				if (_constants.PreloadAudioRolloverCheck(current)) {
					SoundConfigParamObject param = new SoundConfigParamObject();
					param.m_uniqueId = _constants.AudioId(current);
					param.m_tag = _constants.AUDIO_PREFIX;
					param.m_groupType = AudioGroupType.ROLLOVER_AUDIO;
					param.m_pathToClip = WebServicesWrapper.instance.GetDomainWithKey(ServicesWrapperBase.DomainKey.CdnContentRootUrl) + assets_info[current];
					param.m_finishedPlayingCallback = _audioService.PreloadedAudioCallback;
					UnityAudioPlayerController.instance.PreloadSound(param, PreloadSoundComplete, 0);
				}
			}

			// Video Audio
			for (int i = 0; i < keys_list.Count; i++) {
				string current = keys_list[i];
				if (_constants.PreloadAudioVideoCheck(current)) {
					SoundConfigParamObject param = new SoundConfigParamObject();
					param.m_uniqueId = _constants.AudioId(current);
					param.m_tag = _constants.AUDIO_PREFIX;
					param.m_groupType = AudioGroupType.VIDEO_AUDIO;
					param.m_pathToClip = WebServicesWrapper.instance.GetDomainWithKey(ServicesWrapperBase.DomainKey.CdnContentRootUrl) + assets_info[current];
					param.m_finishedPlayingCallback = _audioService.PreloadedAudioCallback;
					UnityAudioPlayerController.instance.PreloadSound(param, PreloadSoundComplete, 0);
				}
			}
		}

		protected virtual void PreloadSoundComplete (bool success, string id) {
			if (success) {
				// Background music starts only when the reported id equals AUDIO_PREFIX, an
				// underscore and the background asset name. Other successful preloads do nothing
				// here.
				if (id == _constants.AUDIO_PREFIX + "_" + _constants.AUDIO_ASSET_BACKGOUND) {
					AudioPlayBackgroundMusic();
				}
			} else {
				Debug.LogWarning("Failed loading: " + id);
			}
		}

		/// <summary>
		/// Controllers are created before the buttons are wired.
		/// </summary>
		protected virtual void SetupComponents () {
			SetupComponentsControllers();
			SetupComponentsButtons();
		}

		protected virtual void SetupComponentsButtons () {
			View.ButtonBackPressed += ButtonBackPressed;
			View.ButtonBack.onClick.AddListener(ButtonBackPressed);
		}

		/// <summary>
		/// Routes events between the sub-controllers. A category change loads items. Item add,
		/// remove and single purchase go to the cart. Cart ticket changes come back to
		/// TicketsAdjust, and cart SKU selection goes to the categories.
		/// </summary>
		protected virtual void SetupComponentsControllers () {
			CategoriesController = viewFactory.Create<IGenericCategoriesController>(View.GameObjectCategories);
			CartController = viewFactory.Create<IGenericCartController>(View.GameObjectCart);
			ItemsController = viewFactory.Create<IGenericItemsController>(View.GameObjectItems);

			CategoriesController.OnCategoryChanged += ItemsController.LoadCategory;
			ItemsController.ItemAdd += CartController.ItemAdd;
			ItemsController.ItemRemove += CartController.ItemRemove;
			ItemsController.SingleItemPurchase += CartController.SingleItemPurchase;
			ItemsController.OnCategoriesShow += CategoriesController.OnCategoriesShow;
			ItemsController.OnCategoriesHide += CategoriesController.OnCategoriesHide;
			CartController.TicketsAdjust += TicketsAdjust;
			CartController.SelectItemSku += CategoriesController.SelectItemSku;
		}

		protected virtual void SetupModel () {
			SetupModelTickets();
		}

		protected virtual void SetupModelTickets () {
			// The model's ticket count starts from the current user's points value.
			int ticketValue = _userDataService.GetCurrentUser().m_points.Value;
			Model.tickets = ticketValue;
		}

		protected virtual void SetupView () {
			Transmitter.instance.Send<ChangeShellPanelSC>(new ChangeShellPanelSC(false));

			// Shows the ticket count that SetupModelTickets stored.
			TicketCountUpdate();
		}

		#endregion

		public override void OnViewSetup (IView view) {
			base.OnViewSetup(view);

			Initialize();
		}

		#region CLEANUP

		/// <summary>
		/// The unsubscriptions mirror SetupComponentsControllers line for line, so any new wiring
		/// must be added in both places. They run before the controller fields are nulled, because
		/// removal needs the same instances.
		/// </summary>
		protected virtual void Cleanup () {
			Model.CleanUp();
			Model = null;

			CategoriesController.OnCategoryChanged -= ItemsController.LoadCategory;
			ItemsController.ItemAdd -= CartController.ItemAdd;
			ItemsController.ItemRemove -= CartController.ItemRemove;
			ItemsController.SingleItemPurchase -= CartController.SingleItemPurchase;
			ItemsController.OnCategoriesShow -= CategoriesController.OnCategoriesShow;
			ItemsController.OnCategoriesHide -= CategoriesController.OnCategoriesHide;
			CartController.TicketsAdjust -= TicketsAdjust;
			CartController.SelectItemSku -= CategoriesController.SelectItemSku;
			CategoriesController = null;
			CartController = null;
			ItemsController = null;
			
			// CleanUpButtons reads View, so it must run while the view is still assigned.
			CleanUpButtons();

			_analyticsService = null;
			_audioService = null;
			_userDataService = null;
			_apiService = null;
			_constants = null;
			Model = null;
			viewFactory = null;
		}

		protected virtual void CleanUpButtons () {
			View.ButtonBackPressed -= ButtonBackPressed;
			View.ButtonBack.onClick.RemoveListener(ButtonBackPressed);
		}

		#endregion

		#region Helpers

		/// <summary>
		/// Adds the delta to the stored user points and to the model, then redraws. For example,
		/// 120 tickets with a delta of -20 shows 100.
		/// </summary>
		protected void TicketsAdjust (int tickets) {
			_userDataService.AddPoints(tickets);
			Model.tickets += tickets;
			TicketCountUpdate();
		}

		protected void TicketCountUpdate () {
			// The n0 format adds group separators and drops decimals, so 12345 shows as "12,345"
			// under an en-US culture.
			View.TextTicketCount.SetText(string.Format("{0:n0}", Model.tickets));
		}
	
		#endregion
	}
}
