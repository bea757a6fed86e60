/*
 * Runs the play interaction. ActionStart sends the base start analytics, and the response steps
 * lead to the playtime animation, whose events trigger sounds. When the animation completes,
 * EndPetReaction reaches the base ActionComplete, which sends completion analytics and the play
 * API request; any API outcome then invokes the caller's callback.
 */
using CYDAVIK.KrakenIoc.Core.V1;
using CYDAVIK.PetPark.V1.Interfaces;
using CYDAVIK.PetPark.V1.Interfaces.Interactions;
using CYDAVIK.AnimationLayer.V1.Interfaces;

namespace CYDAVIK.PetPark.V1.Interactions
{
	public class PetActionPlayController : PetActionController<IPetActionPlayView>, IPetActionPlayController
	{
		[Inject] protected IPetParkConstants _constants;

		public PetActionPlayController()
		{
		}

		#region IPetActionController implementation
		protected override string ANALYTICS_ACTION_TYPE
		{
			get
			{
				return _constants.ANALYTICS_ACTION_TYPE_PLAY;
			}
		}

		protected override string API_INTERACTION_TYPE
		{
			get
			{
				return _constants.API_INTERACTION_TYPE_PLAY;
			}
		}

		protected override string INTERACTION_TYPE
		{
			get
			{
				return _constants.INTERACTION_TYPE_PLAY;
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
			// Keeps the base start analytics for this action, unlike the petting and learn
			// controllers.
			base.ActionStart();

			StartPetResponse();
		}

		protected virtual void StartPetResponse()
		{
			EndPetResponse();
		}

		private void StartPetPlayAnimation()
		{
			// Passes both a completion callback and a handler for named animation events.
			_petController.PlayPlaytime(OnPetPlaytimeAnimationComplete, OnPetAnimationEvent);
		}

		protected virtual void EndPetResponse()
		{
			StartPetReaction();
		}

		protected virtual void StartPetReaction()
		{
			StartPetPlayAnimation();
		}

		private void OnPetPlaytimeAnimationComplete()
		{
			EndPetReaction();

			// Runs after EndPetReaction has already started completion analytics and the API
			// request.
			_audioService.StopSoundById(_constants.GENERAL_ACTION_TYPE_PETTING);
		}

		protected virtual void OnPetAnimationEvent(string eventString)
		{
			switch (eventString)
			{
				// Only "playball" is handled; other animation event strings do nothing.
				case "playball":
					_audioService.PlayCommonNonPreloadedSoundById(_constants.GENERAL_ACTION_TYPE_SATISFIED);
					break;
			}
		}

		protected virtual void EndPetReaction()
		{
			// The base ActionComplete sends analytics and the API call, and the caller is notified
			// once the request ends.
			ActionComplete();
		}

		public override void CleanUp()
		{
			base.CleanUp();
		}
	}
}
