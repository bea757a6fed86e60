/*
 * Runs the celebrate interaction as a synchronous chain. Begin stores the callback, and
 * ActionStart sends a mood-meter click event. The response steps pass straight through to the
 * celebrate animation, and its completion callback ends the action. ActionComplete is overridden
 * to only invoke the stored callback, so no completion analytics or API call happen for this
 * action.
 */
using CYDAVIK.KrakenIoc.Core.V1;
using CYDAVIK.PetPark.V1.Interfaces;
using CYDAVIK.PetPark.V1.Interfaces.Interactions;
using CYDAVIK.UIServices.V1.Interfaces;

namespace CYDAVIK.PetPark.V1.Interactions
{
	public class PetActionCelebrateController : PetActionController<IPetActionCelebrateView>, IPetActionCelebrateController
	{
		[Inject] protected IPetParkConstants _constants;

		public PetActionCelebrateController()
		{
		}

		#region IPetActionController implementation
		protected override string ANALYTICS_ACTION_TYPE
		{
			get
			{
				// Returns the petting analytics type, the same value the petting controller uses.
				return _constants.ANALYTICS_ACTION_TYPE_PETTING;
			}
		}

		protected override string API_INTERACTION_TYPE
		{
			get
			{
				// Empty because ActionComplete below never reaches ApiActionComplete, so no API
				// interaction type is sent.
				return string.Empty;
			}
		}

		protected override string INTERACTION_TYPE
		{
			get
			{
				return _constants.INTERACTION_TYPE_PETTING;
			}
		}

		public override void Begin(PetActionControllerEventHandler returnCallback)
		{
			base.Begin(returnCallback);

			ActionStart();
		}
	#endregion

		protected override void ActionStart()
		{
			// Replaces the base start analytics: only the mood-meter click is recorded, keyed by
			// the active pet's Sku.
			long petThingId = _model.ActivePet.Sku;
			_analyticsService.SendClickMoodMeter(petThingId);

			StartPetResponse();
		}

		protected virtual void StartPetResponse()
		{
			EndPetResponse();
		}

		protected virtual void EndPetResponse()
		{
			StartPetReaction();
		}

		protected virtual void StartPetReaction()
		{
			// The chain pauses here until the pet controller calls back at the end of the
			// celebrate animation.
			_petController.PlayCelebrate(OnCelebrationAnimationComplete);
		}

		private void OnCelebrationAnimationComplete()
		{
			EndPetReaction();
		}

		protected virtual void EndPetReaction()
		{
			ActionComplete();
		}

		/// <summary>
		/// Skips base AnalyticsComplete and ApiActionComplete; the model's pet values are not
		/// refreshed from the server for this action.
		/// </summary>
		protected override void ActionComplete()
		{
			ActionCompleteCallBack();
		}

		public override void CleanUp()
		{
			base.CleanUp();
		}
	}
}
