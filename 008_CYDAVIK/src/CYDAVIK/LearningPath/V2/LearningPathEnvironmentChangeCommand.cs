/*
 * Carries a Home, Previous or Next request, which the page controller's listener uses to choose
 * which environment to load next.
 */
using CYDAVIK.KrakenIoc.Core.V1.Interfaces;

namespace CYDAVIK.LearningPath.V2
{
	public class LearningPathEnvironmentChangeCommand : ICommand
	{
		public NavigateTo m_navCommand;

		public enum NavigateTo
		{
			Home,
			Previous,
			Next
		}

		public LearningPathEnvironmentChangeCommand(NavigateTo cmd)
		{
			m_navCommand = cmd;
		}
	}
}
