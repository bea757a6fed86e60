/*
 * Assessment center controller exposing its UI layer and tab menu, plus a write-only notification
 * pop-up flag.
 */
namespace CYDAVIK.PA.V3.Center
{
	using CYDAVIK.Core.V1.UI;
    using CYDAVIK.UIServices.V1.Interfaces;
	using PA.V1.UI;

	public interface IAssessmentCenterViewController : IViewController
    {
        UILayer UiLayer { get; set; }
        TabMenu Tabs { get; }
        bool ShowNotificationPopUpViewOnUpdate { set; }
    }
}
