/*
 * Drives the assessment center screen. After the view is set up, Initialize wires the tour and
 * notification buttons, creates the assessment list and breadcrumbs, and starts profile loading.
 * Once family data is available, warnings and messages are requested for the current member,
 * whichever load path is taken. Their responses show warning popups, request notifications, may
 * open the first-time tour, and display header banners. A transmitter listener for notification
 * updates is added in the constructor and removed in OnViewDestroy.
 */
using System;
using System.Linq;
using CYDAVIK.Assessments.V1;
using CYDAVIK.Assessments.V1.Core;
using CYDAVIK.Assessments.V1.WebService;
using CYDAVIK.Assessments.V1.WebService.Payloads;
using CYDAVIK.Core.V1.UI;
using CYDAVIK.Core.Utils.V2;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.KrakenIoc.Core.V1;
using CYDAVIK.KrakenIoc.Core.V1.Interfaces;
using CYDAVIK.PA.V1.UI;
using CYDAVIK.PA.V2;
using CYDAVIK.PA.V3.Notifications;
using CYDAVIK.PA.V4.Center;
using CYDAVIK.UIServices.V1.Interfaces;
using CYDAVIK.WebServices.V1;
using UnityEngine;
using UnityEngine.UI;

namespace CYDAVIK.PA.V3.Center
{
  public class AssessmentCenterViewController : ASMTViewController<IAssessmentCenterView>, IAssessmentCenterViewController
  {
    /// <summary>
    /// Set true in Initialize and read when a parent assessment notification update arrives.
    /// </summary>
    private bool _showNotificationPopUpViewOnUpdate;

    [Inject] 
    private IViewFactory _viewFactory;
    [Inject] 
    private ICommandDispatcher _commandDispatcher;
    [Inject]
    private IProfileService _profileService;
    [Inject] 
    private IAssessmentCenterListViewController _assessmentListControl;
    [Inject] 
    private IAssessmentCenterExperienceService _assessmentExperinceService;
    [Inject] 
    private IAssessmentCenterModalService _assessmentCenterModalService;
    [Inject] 
    private IAssessmentModalService _assessmentModalService;
    [Inject]
    private IAssessmentCenterWebService _assessmentCenterWebService;
    [Inject] 
    private IParentAssessmentNotificationService _notificationService;
    [Inject]
    private IAssessmentLoadingIndicatorService _assessmentLoadingIndicatorService;
    [Inject] 
    private IAssessmentNavigationService _navigationService;

    private ITopBarViewController _topBar;

    private ITransmitter _transmitter;

    private AssessmentLoadingProcess _loadingProcess;
    public bool ShowNotificationPopUpViewOnUpdate
    {
      get { return _showNotificationPopUpViewOnUpdate; }
      set { _showNotificationPopUpViewOnUpdate = value; }
    }

    public UILayer UiLayer { get; set; }
    
    public TabMenu Tabs 
    { 
      get { return View.Tabs; }
    }

    /// <summary>
    /// The listener is registered here, not in Initialize, so it is active from construction until
    /// OnViewDestroy removes it.
    /// </summary>
    public AssessmentCenterViewController(ITransmitter transmitter)
    {
      _transmitter = transmitter;
      _transmitter.AddListener<NotificationService.NotificationsUpdatedSC>(HandleSC);
    }
    
    public override void OnViewDestroy()
    {
      base.OnViewDestroy();
      // The event must be unsubscribed before _profileService is set to null below, or this call
      // would throw.
      _profileService.FamilyDataLoaded -= ProfileServiceOnFamilyDataLoaded;

      _viewFactory = null;
      _commandDispatcher = null;
      _assessmentCenterModalService = null;
      _assessmentModalService = null;
      _assessmentExperinceService = null;
      _assessmentListControl = null;
      _profileService = null;
      _transmitter.RemoveListener<NotificationService.NotificationsUpdatedSC>(HandleSC);
    }

    /// <summary>
    /// The loading process is added before the setup calls and removed after them. Loads started
    /// asynchronously by OnClientLoaded may finish after it is gone.
    /// </summary>
    private void Initialize()
    {
      _loadingProcess = new AssessmentLoadingProcess();
      _assessmentLoadingIndicatorService.AddLoadingProcess(_loadingProcess);
      UiLayer = UILayer.Find();
      View.TakeTourButton.onClick.AddListener(_assessmentCenterModalService.ShowTourPopup);
      View.NotificationToggleButton.onClick.AddListener(_assessmentCenterModalService.ShowNotificationPopUpView);
      ShowNotificationPopUpViewOnUpdate = true;
      // The list controller is built under the parent of NavigationContainer and replaces the
      // injected instance.
      _assessmentListControl = _viewFactory.Create<IAssessmentCenterListViewController>(View.NavigationContainer.transform.parent.gameObject);
      _assessmentListControl.Initialize();
      InitializeTopBar();
      OnClientLoaded();
      _assessmentLoadingIndicatorService.RemoveLoadingProcess(_loadingProcess);
      _loadingProcess = null;
    }

    private void InitializeTopBar()
    {
      _topBar = _viewFactory.Create<ITopBarViewController>(View.Header);
      // Breadcrumbs in display order: parent home, then the center itself.
      var crumbs = new System.Collections.Generic.List<Tuple<Action, string>>();
      crumbs.Add(new Tuple<Action, string>(GoToParentHome, AssessmentCenterConstants.BREADCRUMB_PARENT_HOME));
      crumbs.Add(new Tuple<Action, string>(DoNothing, AssessmentCenterConstants.BREADCRUMB_PA_CENTER));
      _topBar.BuildBreadcrumbs(crumbs);
    }

    /// <summary>
    /// Action for the breadcrumb of the current center page, so choosing it stays put.
    /// </summary>
    private void DoNothing()
    {
      
    }
    private void GoToParentHome()
    {
      _navigationService.NavigateToScene(AssessmentCenterConstants.NAVIGATION_PARENT_HOME);
    }

    /// <summary>
    /// Lists only members whose type is "child", sorted by first name, and preselects the current
    /// member. For members Zoe (current) and Ann, the sorted list is Ann, Zoe and selectedIndex is
    /// 1. If the current member is not a child, index 0 is used.
    /// </summary>
    private void InitializeChildSelector()
    {
      var userIds = _profileService.AllMembers.Where(e => e.m_type_of_user == "child").ToArray();
      var childSelector = View.ChildSelector.GetComponent<IChildSelector>();
      var list = new System.Collections.Generic.List<ProfileComboboxItemData>();
      var selectedIndex = 0;
      for (var i = 0; i < userIds.Length; i++)
      {
        list.Add(new ProfileComboboxItemData(userIds[i].m_id, userIds[i].m_firstname));
      }
      list = list.OrderBy(b => b.text).ToList();
      
      // There is no break, so when ids repeat, the last match is selected.
      for (var i = 0; i < list.Count; i++)
      {
        if (list[i].userId == _profileService.CurrentMember.m_id)
        {
          selectedIndex = i;
        }  
      }
      // The handler is attached before Initialize and SelectItem run.
      childSelector.ItemChanged += OnUserSelected;
      childSelector.Initialize(list.ToArray()); 
      childSelector.SelectItem(selectedIndex);
    }

    private void OnUserSelected(ProfileComboboxItemData data)
    {
      _profileService.ChangeProfile(data.userId);
    }

    /// <summary>
    /// Builds a sprite from the whole texture with a centred pivot. On a null texture it logs and
    /// leaves the current sprite in place.
    /// </summary>
    private void InitializeAvatarSprite()
    {
      var avatarTex = _profileService.UserAvatarSprite;
      if (avatarTex == null)
      {
        CYDAVIKLog.LogWarning(AssessmentLogCat.PACenter,"Avatar Sprite is null");
        return;
      }
      var s = Sprite.Create(avatarTex, new Rect(0, 0, avatarTex.width, avatarTex.height), new Vector2(0.5f, 0.5f));
      View.UserAvatarSprite.sprite = s;
    }

    /// <summary>
    /// If family data is already present, the dependent steps run at once. Otherwise callbacks and
    /// the event handler are attached before LoadFamilyData, so a load that completes during that
    /// call still reaches them.
    /// </summary>
    private void OnClientLoaded()
    {
      if (_profileService.FamilyDataHasLoaded)
      {
        ProfileServiceOnFamilyDataLoaded();
        InitializeChildSelector();
        InitializeAvatarSprite();
      }
      else
      {
        _profileService.Init();
        _profileService.FamilyDataLoading.CallWhenHasData(InitializeChildSelector);
        _profileService.AvatarLoading.CallWhenHasData(InitializeAvatarSprite);
        _profileService.FamilyDataLoaded += ProfileServiceOnFamilyDataLoaded;
        _profileService.LoadFamilyData();
      }
    }

    /// <summary>
    /// Both requests use the current member's id, and their callbacks are independent of each
    /// other.
    /// </summary>
    private void ProfileServiceOnFamilyDataLoaded()
    {
      _assessmentCenterWebService.GetWarnings(_profileService.CurrentMember.m_id, AssessmentCenterWarningsLoaded);
      _assessmentCenterWebService.GetMessages(_profileService.CurrentMember.m_id, AssessmentCenterMessagesLoaded);
    }

    /// <summary>
    /// Popups appear only for a non-empty warnings array, but notifications are requested in every
    /// case. The tour opens when FIRST_TIME_KEY is unset (default 1) or stored as 1.
    /// </summary>
    private void AssessmentCenterWarningsLoaded(CYDAVIKWebServicesResponse<AssessmentCenterWarningModalPayload> cydavikWebServicesResponse)
    {
      if (cydavikWebServicesResponse.m_payload != null && cydavikWebServicesResponse.m_payload.ModalAssessmentCenterWarnings != null && cydavikWebServicesResponse.m_payload.ModalAssessmentCenterWarnings.Length > 0)
      {
        _assessmentModalService.ShowWarningPopups(cydavikWebServicesResponse.m_payload.ModalAssessmentCenterWarnings);  
      }
      _notificationService.RequestNotifications();
      if (PlayerPrefs.GetInt(AssessmentCenterConstants.FIRST_TIME_KEY, 1) == 1) { _assessmentCenterModalService.ShowTourPopup(); }
    }

    /// <summary>
    /// A failed response is only logged. Otherwise every location of every banner is examined, so a
    /// banner listing "banner-header" twice is shown twice.
    /// </summary>
    private void AssessmentCenterMessagesLoaded(CYDAVIKWebServicesResponse<AssessmentCenterMessagesPayload> response)
    {
      if (!response.m_success)
      {
        CYDAVIKLog.Log(AssessmentLogCat.PACenter,"Failed Response");
        return;
      }
      AssessmentCenterBannerPayload[] banners = response.m_payload.Notifications.Banner;
      if (banners != null)
      {
        for (int i = 0; i < banners.Length; i++)
        {
          AssessmentCenterBannerPayload banner = banners[i];

          if (banner.Locations != null)
          {
            for (int k = 0; k < banner.Locations.Length; k++)
            {
              switch (banner.Locations[k].Name)
              {
                case "banner-header":
                    ShowBannerHeader(banner);
                  break;
                default:
                    CYDAVIKLog.LogWarning(AssessmentLogCat.PACenter, "Have unknown banner type");
                  break;
              }
            }
          }
          
        }
        
      }
    }

    /// <summary>
    /// Shown when either title or body is non-empty, with a null part replaced by an empty string.
    /// Title null and Body "Hi" gives Show("", "Hi").
    /// </summary>
    private void ShowBannerHeader(AssessmentCenterBannerPayload bannerPayload)
    {
      CYDAVIKLog.Log(AssessmentLogCat.PACenter,"ShowBannerHeader");
      if (!string.IsNullOrEmpty(bannerPayload.Title) || !string.IsNullOrEmpty(bannerPayload.Body))
      {
        string title = string.Empty;
        if (bannerPayload.Title != null)
        {
          title = bannerPayload.Title;
        }

        string body = string.Empty;
        if (bannerPayload.Body != null)
        {
          body = bannerPayload.Body;
        }
        View.HeaderBanner.Show(title, body);
      }
    }

    private void NotificationsUpdatedHandler()
    {
      if (ShowNotificationPopUpViewOnUpdate)
      {
      }
    }


    public override void OnViewSetup(IView view)
    {
      // The base setup runs first, because Initialize reads View.
      base.OnViewSetup(view);

      Initialize();
    }

    /// <summary>
    /// Only parent assessment notifications with a count above zero are passed on to
    /// NotificationsUpdatedHandler.
    /// </summary>
    public void HandleSC(NotificationService.NotificationsUpdatedSC command)
    {
      
      if (command.NotificationType == NotificationType.ParentAssessmentNotification)
      {
        
        if (
          NotificationService.Instance.GetNotificationPayloadByType<ParentNotificationsPayload>(
            NotificationType.ParentAssessmentNotification).NotificationCount > 0)
        {
          NotificationsUpdatedHandler();
        }
      }
      
    }
  }
}
