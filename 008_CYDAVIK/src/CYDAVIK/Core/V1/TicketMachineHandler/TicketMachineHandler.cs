/*
 * Hooks the scene's ticket machine Favorite and PlayAgain events to this component's handlers when
 * it starts, and removes them when it is destroyed.
 */
namespace CYDAVIK.Core.V1.TicketMachineHandler
{
	public class TicketMachineHandler : UnityEngine.MonoBehaviour
	{
		private const string SHOPPING_PLAZA = "shopplaza";

		private TicketMachine.TicketMachine m_ticketMachine;

		private void Start()
		{
			m_ticketMachine = TicketMachine.TicketMachine.Find();
			m_ticketMachine.Favorite += OnFavoriteButtonClick;
			m_ticketMachine.PlayAgain += OnPlayAgainButtonClick;
		}

		private void OnDestroy()
		{
			// Unsubscribing mirrors Start, so the machine keeps no delegate pointing at a
			// destroyed component.
			m_ticketMachine.Favorite -= OnFavoriteButtonClick;
			m_ticketMachine.PlayAgain -= OnPlayAgainButtonClick;
		}

		private void OnFavoriteButtonClick()
		{
		}

		private void OnPlayAgainButtonClick()
		{
		}
	}
}
