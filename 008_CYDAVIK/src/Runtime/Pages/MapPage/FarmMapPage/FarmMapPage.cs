/*
 * Dynamic page for the farm map whose OnAllPendingContentInstantiated override does nothing.
 */
using CYDAVIK.Pages.V1;

namespace CYDAVIK.DalneTia.Farm
{
	public class FarmMapPage : DynamicBasePage
	{
		public override void OnAllPendingContentInstantiated () { }
	}
}
