/*
 * Generic base for pet-park interactions, driven by a typed view. A subclass run calls Begin,
 * which stores the return callback and looks up the interaction's info. It then goes through
 * ActionStart (start analytics) and ActionComplete (completion analytics plus an API call). Every
 * API outcome (success, failure or timeout) ends in ActionCompleteCallBack, which reports
 * INTERACTION_TYPE to the caller. Subclasses override the three type strings and the start and
 * complete steps; CleanUp stops coroutines tagged with ROUTINE_TAG and kills the view.
 */
using CYDAVIK.KrakenIoc.Core.V1;
using CYDAVIK.PetPark.V1.Interfaces;
using CYDAVIK.PetPark.V1.Interfaces.Interactions;
using CYDAVIK.UIServices.V1.Core;
using CYDAVIK.UIServices.V1.Interfaces;
using MovementEffects;

namespace CYDAVIK.PetPark.V1.Interactions
{
	public class PetActionController<T> : ViewController<T>, IPetActionController where T : IPetActionView
	{
		[Inject] protected IViewFactory viewFactory;
		[Inject] protected IWebServicesProviderWithCancel _webServicesProvider;
		[Inject] protected IPetParkAnalyticsService _analyticsService;
		[Inject] protected IPetParkAudioService _audioService;
		[Inject] protected IPetController _petController;
		[Inject] protected IPetParkImageService _imageService;
		[Inject] protected IPetParkAPIService _apiService;
		[Inject] protected IPetParkModel _model;

		/// <summary>
		/// Set in Begin; ActionCompleteCallBack does nothing while it is null.
		/// </summary>
		protected PetActionControllerEventHandler Callback;
		/// <summary>
		/// Stays null (or keeps its earlier value) when the model has no entry for
		/// INTERACTION_TYPE.
		/// </summary>
		protected IInteractionInfoData _interactionInfoData;

		public PetActionController()
		{
		}

		/// <summary>
		/// Tag under which subclasses start MEC coroutines, so CleanUp can kill exactly that group.
		/// </summary>
		protected virtual string ROUTINE_TAG
		{
			get { return "petActionController"; }
		}

		protected virtual string ANALYTICS_ACTION_TYPE
		{
			get
			{
				return "test";
			}
		}

		protected virtual string API_INTERACTION_TYPE
		{
			get
			{
				return "test";
			}
		}

		protected virtual string INTERACTION_TYPE
		{
			get
			{
				return "test";
			}
		}

		/// <summary>
		/// The view must be set before Setup runs, because subclass Setup overrides read View
		/// members.
		/// </summary>
		public override void OnViewSetup(IView view)
		{
			View = (T)view;

			Setup();
		}

		protected virtual void Setup()
		{
		}

		/// <summary>
		/// Does not start the action itself; subclasses call ActionStart after this, directly or
		/// after loading assets.
		/// </summary>
		public virtual void Begin(PetActionControllerEventHandler returnCallback)
		{
			Callback = returnCallback;

			InteractionInfoRetrieve();
		}

		protected virtual void ActionStart()
		{
			AnalyticsStart();
		}

		protected virtual void ActionComplete()
		{
			// Analytics is sent before the API request, so it is recorded even if the request
			// later fails.
			AnalyticsComplete();

			ApiActionComplete();
		}

		protected virtual void ApiActionComplete()
		{
			long petItemId = _model.ActivePet.PetItemId;
			// Success, failure and timeout are all routed back to this class, so the caller's
			// callback fires once whichever way the request ends.
			_apiService.InteractionComplete(petItemId, API_INTERACTION_TYPE, ApiActionCompleteSuccess, ApiActionCompleteFailure, ApiActionCompleteTimeout);
		}

		protected virtual void ApiActionCompleteSuccess(IPetParkInteractionCompletePayload response)
		{
			_model.ActivePet.UpdateCurrentPetValues(response.MoodInfo(), response.MoodMeterValue(), response.PetExpression(), response.BadgeInfo());

			// A null next-activity value leaves the model's previous NextActivityInfo in place.
			if (response.NextActivityInfo() != null)
			{
				_model.NextActivityInfo = response.NextActivityInfo();
			}

			ActionCompleteCallBack();
		}

		protected virtual void ApiActionCompleteFailure()
		{
			ActionCompleteCallBack();
		}

		protected virtual void ApiActionCompleteTimeout()
		{
			// A timeout is treated exactly like a failure.
			ApiActionCompleteFailure();
		}

		protected virtual void ActionCompleteCallBack()
		{
			if (Callback != null)
			{
				Callback(INTERACTION_TYPE);
			}
		}

		protected void InteractionInfoRetrieve()
		{
			var interactions = _model.InteractionInfo.Interactions;
			// The ContainsKey check avoids a lookup exception when this interaction type has no
			// info.
			if (interactions.ContainsKey(INTERACTION_TYPE))
			{
				_interactionInfoData = interactions[INTERACTION_TYPE];
			}
		}

		protected virtual void AnalyticsStart()
		{
			long petThingId = _model.ActivePet.Sku;
			_analyticsService.InteractionStart(petThingId, ANALYTICS_ACTION_TYPE);
		}

		protected virtual void AnalyticsComplete()
		{
			long petThingId = _model.ActivePet.Sku;
			_analyticsService.InteractionComplete(petThingId, ANALYTICS_ACTION_TYPE);
		}

		protected virtual UnityEngine.Vector2 GetInputPosition()
		{
			// Touch input wins over the mouse; only the first touch is used.
			if (UnityEngine.Input.touchCount > 0)
			{
				return UnityEngine.Input.touches[0].position;
			}
			else
			{
				return UnityEngine.Input.mousePosition;
			}
		}

		public virtual void CleanUp()
		{
			// Coroutines are killed before the view, so none keep updating a destroyed view.
			Timing.KillCoroutines(ROUTINE_TAG);
			View.Kill();
		}
	}
}
