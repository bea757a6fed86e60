/*
 * Runs the petting interaction. ActionStart records a petting click, and the response steps pass
 * through to StartPetReaction, which plays the petting animation and sound. When the animation
 * completes, the sound stops and ActionComplete invokes the caller's callback directly. No
 * completion analytics or API request are sent.
 */
using CYDAVIK.KrakenIoc.Core.V1;
using CYDAVIK.PetPark.V1.Interfaces;
using CYDAVIK.PetPark.V1.Interfaces.Interactions;
using CYDAVIK.AnimationLayer.V1.Interfaces;

namespace CYDAVIK.PetPark.V1.Interactions
{
	public class PetActionPettingController : PetActionController<IPetActionPettingView>, IPetActionPettingController
	{
		[Inject] protected IPetParkConstants _constants;

		public PetActionPettingController()
		{
		}

		#region IPetActionController implementation
		protected override string ANALYTICS_ACTION_TYPE
		{
			get
			{
				return _constants.ANALYTICS_ACTION_TYPE_PETTING;
			}
		}

		protected override string API_INTERACTION_TYPE
		{
			get
			{
				// Empty because the ActionComplete override never reaches the API call.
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
			long petThingId = _model.ActivePet.Sku;
			// Replaces the base start analytics with a petting-click event carrying the analytics
			// type.
			_analyticsService.SendClickPettingPet(petThingId, ANALYTICS_ACTION_TYPE);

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
			_petController.PlayPetting(OnPettingAnimationComplete);
			// The sound is started after the animation request and is stopped in the animation's
			// completion callback.
			_audioService.PlayCommonNonPreloadedSoundById(_constants.GENERAL_ACTION_TYPE_PETTING);
		}

		private void OnPettingAnimationComplete()
		{
			_audioService.StopSoundById(_constants.GENERAL_ACTION_TYPE_PETTING);
			EndPetReaction();
		}

		protected virtual void EndPetReaction()
		{
			ActionComplete();
		}

		/// <summary>
		/// Skips completion analytics and the API call; the pet's values are not updated from a
		/// server response.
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
