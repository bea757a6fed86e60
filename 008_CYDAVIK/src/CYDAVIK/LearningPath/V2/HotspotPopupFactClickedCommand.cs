/*
 * Carries the fact whose popup star was clicked; it is dispatched before that fact is shown.
 */
using CYDAVIK.KrakenIoc.Core.V1.Interfaces;
using CYDAVIK.LearningPath.V2.Data;


namespace CYDAVIK.LearningPath.V2
{
	public class HotspotPopupFactClickedCommand : ICommand
	{
		public IFactInfo FactInfo { get; private set; }

		public HotspotPopupFactClickedCommand(IFactInfo factInfo)
		{
			FactInfo = factInfo;
		}
	}
}
