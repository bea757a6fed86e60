/*
 * Runs the learn interaction as one synchronous pass. Begin stores the callback, and the response
 * and reaction steps call straight through to the base ActionComplete. That step sends completion
 * analytics and the learn API request, whose result invokes the callback. No animation plays, and
 * no start analytics are sent.
 */
using CYDAVIK.KrakenIoc.Core.V1;
using CYDAVIK.PetPark.V1.Interfaces;
using CYDAVIK.PetPark.V1.Interfaces.Interactions;

namespace CYDAVIK.PetPark.V1.Interactions
{
	public class PetActionLearnController : PetActionController<IPetActionLearnView>, IPetActionLearnController
	{
		[Inject] protected IPetParkConstants _constants;

		public PetActionLearnController()
		{
		}

		#region IPetActionController implementation
		protected override string ANALYTICS_ACTION_TYPE
		{
			get
			{
				return _constants.ANALYTICS_ACTION_TYPE_LEARN;
			}
		}

		protected override string API_INTERACTION_TYPE
		{
			get
			{
				return _constants.API_INTERACTION_TYPE_LEARN;
			}
		}

		protected override string INTERACTION_TYPE
		{
			get
			{
				return _constants.INTERACTION_TYPE_LEARN;
			}
		}

		public override void Begin(PetActionControllerEventHandler returnCallback)
		{
			base.Begin(returnCallback);

			ActionStart();
		}
	#endregion

		/// <summary>
		/// Does not call base.ActionStart, so AnalyticsStart is skipped for this action.
		/// </summary>
		protected override void ActionStart()
		{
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
			EndPetReaction();
		}

		/// <summary>
		/// Uses the base ActionComplete, so the caller is notified only after the API request
		/// succeeds, fails or times out.
		/// </summary>
		protected virtual void EndPetReaction()
		{
			ActionComplete();
		}

		public override void CleanUp()
		{
			base.CleanUp();
		}
	}
}
