/*
 * Settable references to the assessment center UI. These cover the tour button, tab menu, child
 * selector, navigation container, avatar image and the center's canvas group. They also cover the
 * notification toggle, header banner, a banner object needing scaling, and the header.
 */
namespace CYDAVIK.PA.V3.Center
{
    using CYDAVIK.UIServices.V1.Interfaces;
    using UnityEngine;
    using UnityEngine.UI;
	using PA.V1.UI;

	public interface IAssessmentCenterView : IView
    {
        Button TakeTourButton { get; set; }
        TabMenu Tabs { get; set; }
        GameObject ChildSelector { get; set; }
        GameObject NavigationContainer { get; set; }
        Image UserAvatarSprite { get; set; }
        CanvasGroup AssessmentCenter { get; set; }
        Button NotificationToggleButton { get; set; }
        BannerNotification HeaderBanner { get; set; }
        GameObject BannerObjectNeedsScaling { get; set; }
        GameObject Header { get; set; }
    }
}
