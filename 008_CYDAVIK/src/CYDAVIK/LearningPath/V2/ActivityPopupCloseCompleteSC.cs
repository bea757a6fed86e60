/*
 * Carries no data, so only its type identifies the command.
 */
using CYDAVIK.KrakenIoc.Core.V1.Interfaces;

namespace CYDAVIK.LearningPath.V2
{
	public class ActivityPopupCloseCompleteSC : ICommand
	{
		public ActivityPopupCloseCompleteSC()
		{

		}
	}
}
