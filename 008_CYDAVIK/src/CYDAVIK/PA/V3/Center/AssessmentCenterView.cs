/*
 * Declares the parts of the assessment center screen as properties, each tagged with a
 * ChildReference attribute. Most tags give a child path, and the controller reaches these parts
 * through View.
 */
using CYDAVIK.PA.V1.UI;
using CYDAVIK.UIServices.V1.Core;
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.PA.V3.Center
{
  public class AssessmentCenterView : View, IAssessmentCenterView
  {
    [ChildReference("NavigationContainer/Content")]
    public GameObject NavigationContainer { get; set; }
    [ChildReference("NavigationBar/RightSide/TabMenu")] 
    public TabMenu Tabs { get; set; }
    [ChildReference("NavigationBar/Centered/Profile/Avatar/Image/AvatarPicture")]
    public Image UserAvatarSprite { get; set; }
    [ChildReference] 
    public CanvasGroup AssessmentCenter { get; set; }
    [ChildReference("NavigationBar/Centered/Profile/ChildSelector")] 
    public GameObject ChildSelector { get; set; }
    [ChildReference("Header/BottomBar/Right/ParentNotificationsHeaderBadge")]
    public Button NotificationToggleButton { get; set; }
    [ChildReference("Header/BottomBar/Right/TakeTourButton")]
    public Button TakeTourButton { get; set; }
    /// <summary>
    /// The same NavigationBar path is given both for the BannerNotification component and for a
    /// plain GameObject.
    /// </summary>
    [ChildReference("NavigationBar")]
    public BannerNotification HeaderBanner { get; set; }
    [ChildReference("NavigationBar")]
    public GameObject BannerObjectNeedsScaling { get; set; }
    [ChildReference("Header")]
    public GameObject Header { get; set; }

  }
}
