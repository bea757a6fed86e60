/*
 * Specialises the shared webview controller for this app. It sizes the webview around the shell
 * navigation bar or a scene container, rewrites the size tokens in the user agent to match, and
 * drives back-button, popup and orientation behaviour. It also runs the video activity flow. A
 * start message creates an ActivityApiHandler; once assets arrive, it configures the media handler
 * reached through ELAAppCallParser.Instance and loads the video. An end message reuses that
 * handler to report the result, then builds ticket data and sends it after the frame ends.
 * Messages arrive through Transmitter listeners added in Awake and removed in OnDestroy.
 */
using UnityEngine;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Core.V1.Settings;
using UnityEngine.SceneManagement;
using System;
using System.Text.RegularExpressions;
using CYDAVIK.DalneTia.Scenes;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using CYDAVIK.WebServices.V1;
using CYDAVIK.Video.V1;
using CYDAVIK.DalneTia.Webview.Components;
using CYDAVIK.DalneTia.Activities.V1;
using static CYDAVIK.DalneTia.Activities.V1.StartActivityArgument;
using static CYDAVIK.DalneTia.Activities.V1.EndActivityArgument;
using CYDAVIK.DalneTia.Activities;
using CYDAVIK.DalneTia.UserData;
using CYDAVIK.DalneTia.Shell;
using System.Collections;
using CYDAVIK.Core.V1.Scenes;
using CYDAVIK.Core.V1.Utils;

namespace CYDAVIK.DalneTia.Webview
{
    public class ELAUnityWebviewController : UnityWebviewController
    {
		/// <summary>
		/// Home-page marker set by WebviewHomePageSC; while it is empty, BackButtonOnHomePage
		/// reports false.
		/// </summary>
		private string _homePage = string.Empty;
		/// <summary>
		/// Created on each video start and reused by the matching end call, so a VideoAppCallEndSC
		/// that arrives before any VideoAppCallStartSC finds it null.
		/// </summary>
		private ActivityApiHandler m_activityApiHandler;

		/// <summary>
		/// Shell visibility captured when a popup opens, and restored on close if it has changed.
		/// </summary>
		private bool m_shellOnUnderPopup = false;

		/// <summary>
		/// Both flags feed SetPluginBool, which combines them whenever either one changes.
		/// </summary>
		bool m_orientationReady = false;
		bool m_shellOn = false; // currValue = !m_shellOn

		/// <summary>
		/// Each listener added here has a matching removal in OnDestroy; keep the two lists in step
		/// so a destroyed controller receives no messages.
		/// </summary>
		protected override void Awake()
		{
			base.Awake();
			Transmitter.instance.AddListener<VideoAppCallEndSC>(HandleSC);
			Transmitter.instance.AddListener<VideoAppCallStartSC>(HandleSC);
			Transmitter.instance.AddListener<PlayAgainSC>(HandleSC);
			Transmitter.instance.AddListener<WebviewHomePageSC>(HandleSC);
		}

		protected override void OnDestroy()
		{
			base.OnDestroy();
			Transmitter.instance.RemoveListener<VideoAppCallEndSC>(HandleSC);
			Transmitter.instance.RemoveListener<VideoAppCallStartSC>(HandleSC);
			Transmitter.instance.RemoveListener<PlayAgainSC>(HandleSC);
			Transmitter.instance.RemoveListener<WebviewHomePageSC>(HandleSC);
		}

		public void HandleSC(VideoAppCallStartSC command)
		{
            // Only the video id comes from the message; every other argument gets a zero, empty or
            // null default.
            StartActivityArgumentsBuilder builder = new StartActivityArgumentsBuilder(
                command.m_videoId, 
                string.Empty, 
                0, 
                0, 
                0, 
                string.Empty, 
                string.Empty, 
                string.Empty, 
                0, 
                string.Empty, 
                null
            );

            int pathId;
            // The path id is set only when the string parses as an integer: "12" sets 12, while
            // "abc" or an empty string leaves the builder default.
            if (!string.IsNullOrEmpty(command.m_pathIdStr) && int.TryParse(command.m_pathIdStr, out pathId))
            {
                builder.pathId(pathId);
            }

            StartActivityArgument args = builder.Build();


            // Replaces any previous handler, so a later end message reports through the most
            // recent start.
            m_activityApiHandler = new ActivityApiHandler();
            m_activityApiHandler.StartActivity<CYDAVIKWebServicesResponse<ActivityVideoPayload>>(args, OnReceivedAssets);
		}

        /// <summary>
        /// Callback for StartActivity; it does nothing when the payload is null.
        /// </summary>
        void OnReceivedAssets(CYDAVIKWebServicesResponse<ActivityVideoPayload> payload)
        {
            ELAAppCallParser appCallParser = ELAAppCallParser.Instance;
            if (payload.m_payload != null)
            {
                // Stores the game result id for the later end call and turns off looping. The
                // three player callbacks are assigned before Load so they are in place when the
                // video loads.
                appCallParser.mediaAppCalls.gameResultId = payload.m_payload.m_game;
                appCallParser.mediaAppCalls.m_videoPlayerController.mediaCtrlPlayer.m_bLoop = false;
                appCallParser.mediaAppCalls.m_videoPlayerController.mediaCtrlPlayer.OnReady = 
                    appCallParser.mediaAppCalls.videoActivityOnReady;
                appCallParser.mediaAppCalls.m_videoPlayerController.mediaCtrlPlayer.OnEnd = 
                    appCallParser.mediaAppCalls.videoActivityOnEnd;
                appCallParser.mediaAppCalls.m_videoPlayerController.mediaCtrlPlayer.OnVideoFirstFrameReady = 
                    appCallParser.mediaAppCalls.videoFirstFrameReady;
                // Hides the shell panel and the webview before showing the player.
                Transmitter.instance.Send(new ChangeShellPanelSC(false));
                appCallParser.mediaAppCalls.HideWebViewForVideoAppCalls();
                appCallParser.mediaAppCalls.ShowVideoPlayer();
                appCallParser.mediaAppCalls.m_videoPlayerController.mediaCtrlPlayer.Load(
                    appCallParser.mediaAppCalls.videoUrl
                );
            }
        }

		public void HandleSC(VideoAppCallEndSC command)
		{
			// Only the game result id comes from the message; points is -1 and the other values
			// are zero.
			EndActivityArgumentsBuilder builder = new EndActivityArgumentsBuilder(
				command.m_gameResultId,  //m_gameResultId
				0,          //percent
				-1,         //points
				0,          //errors
				0,           //timeSpent
				0            //pathLessonIndex
			);

			EndActivityArgument args = builder.Build();

			m_activityApiHandler.EndActivity<CYDAVIKWebServicesResponse<EndActivityPayload>>(args, OnReceivedAssets);
		}

		void OnReceivedAssets(CYDAVIKWebServicesResponse<EndActivityPayload> response)
		{
			if(response.m_payload != null)
			{
				// Reads the pageArea cookie for the primary domain; only "learning path" yields a
				// continue URL, and any other value or a missing cookie leaves it empty.
				string pageArea = m_Webview.GetCookie(m_primaryDomain, "pageArea");

				string continueUrl = string.Empty;
				switch(pageArea)
				{
					case "learning path":
						continueUrl = "/html5/abc/path_section";
						break;
					default:
						continueUrl = string.Empty;
						break;
				}

				// On success, uses the server's total points. Otherwise it falls back to the
				// current user's stored points, whose nullable must hold a value or .Value throws
				// InvalidOperationException.
				int totalTickets = 0;
				if (response.m_success) {
					totalTickets = response.m_payload.total_points;
				}
				else {
					int? userPoints = UserDataManager.instance.GetCurrentUser().m_points;
					totalTickets = userPoints.Value;
				}

				// Server points are adjusted in order: a replay forces 1, then a percent below 0.6
				// forces 0, which wins. Example: a replay at percent 0.5 gives 1, then 0; percent
				// 0.8 without a replay keeps the server value.
				int pointsFloat = response.m_payload.points;
				ELAAppCallParser appCallParser = ELAAppCallParser.Instance;
				if(appCallParser.mediaAppCalls.playedAgain)
				{
					pointsFloat = 1;//so the user still gets a ticket
				}
				if(appCallParser.mediaAppCalls.percent < 0.6f) {
                    pointsFloat = 0; //so the user does not get a ticket
                }
                
                // activityCompleted is true when the adjusted points are positive or percent
                // exceeds 0.6. At exactly 0.6 with zero server points, it is false.
                TicketMachineData ticketMachineData = new TicketMachineData
                {
                    numberOfTickets = pointsFloat,
                    totalNumOfTickets = totalTickets,
                    continueImg = string.Empty,
                    continueSound = string.Empty,
                    continueUrl = continueUrl,
                    currentCid = appCallParser.mediaAppCalls.videoId,
                    moreImage = string.Empty,
                    moreSound = string.Empty,
                    moreText = "More " + response.m_payload.meta_type,
                    moreType = response.m_payload.meta_type,
                    moreUrl = string.Empty,
                    activityCompleted = ((pointsFloat > 0) || (appCallParser.mediaAppCalls.percent > 0.6f))
                };

				// Sent through a coroutine so the command goes out after the current frame has
				// finished.
				StartCoroutine(CallTicketMachine(ticketMachineData));
			}
		}

		private IEnumerator CallTicketMachine(TicketMachineData ticketMachineData)
        {
			yield return new WaitForEndOfFrame();
			TicketMachinePersistentDataSC ticketMachineDataCommand = new TicketMachinePersistentDataSC(ticketMachineData);
			Transmitter.instance.Send(ticketMachineDataCommand);
			yield return null;
		}
		 /// <summary>
		 /// Restarts the video activity through the parser's media handler when both exist; any
		 /// exception is logged rather than passed back to the Transmitter.
		 /// </summary>
		 public void HandleSC(PlayAgainSC command)
		{
			try {
				if(ELAAppCallParser.Instance != null && ELAAppCallParser.Instance.mediaAppCalls != null)
				{
					ELAAppCallParser.Instance.mediaAppCalls.videoActivityStart();
				}
			}
			catch (Exception e) {
				Debug.LogException(e);
			}
		}

		

        // ========================================
		// INSETS
		// ========================================

		protected override void UpdateInsets()
        {
            // Target left inset compared further down; the first and last branches set it, while
            // the middle branch returns before the comparison.
            int leftInset = 0;

			// Insets are zero when there is no shell, when onboarding is unfinished while online,
			// or when the target page does not use the shell.
			if(Shell.Shell.instance == null || (!HasUserFinishedOnboarding() && !m_offline) || !TargetPageNeedsShell()) {
                leftInset = 0;
                m_Webview.insets.top = 0;
                m_Webview.insets.bottom = 0;
                m_Webview.insets.right = 0;
                m_Webview.insets.left = 0;
            } else if(ELASceneChecker.IsSceneAParentSectionScene(SceneManager.GetActiveScene().name)) {
				// In parent-section scenes, the webview is fitted to a WebviewContainerRect when
				// one is found. c_SetWebviewToRect waits for the end of the frame, so the insets
				// it computes replace the padding set below once it resumes.
				WebviewContainerRect webviewContainer = FindObjectOfType<WebviewContainerRect>();
				if(webviewContainer != null) {
					webviewContainer.Init(this);
					Debug.Log("Found WebviewContainer!");
					RectTransform rectTransform = webviewContainer.GetComponent<RectTransform>();
					if(rectTransform != null) {
						SetWebviewToRect(rectTransform);
					}
				}

                // Locked to longer horizontal axis
                float longAxisLen = 0;
                float shortAxisLen = 0;
                // Padding is based on the long and short screen axes, so the result does not
                // depend on orientation.
                if(UniWebViewHelper.screenWidth > UniWebViewHelper.screenHeight)
                {
                    longAxisLen = UniWebViewHelper.screenWidth;
                    shortAxisLen = UniWebViewHelper.screenHeight;
                }
                else
                {
                    longAxisLen = UniWebViewHelper.screenHeight;
                    shortAxisLen = UniWebViewHelper.screenWidth;
                }

                // Left and right padding is 6.3 percent of the long axis; for example, a long axis
                // of 2048 gives (int)129.02 = 129.
                float horizontalLimit = QualityManager.GetDeviceType() != HandheldType.PHONE ? 0.063f : 0.063f;
                int leftRightPaddingForIpad = (int) (longAxisLen * horizontalLimit);
                m_Webview.insets.left = leftRightPaddingForIpad;
                m_Webview.insets.right = leftRightPaddingForIpad;

			    // Top and bottom padding is 6 percent of the short axis on non-phones and 7.5
			    // percent on phones; for example, 1536 gives 92 or 115.
			    float vertialLimit = QualityManager.GetDeviceType() != HandheldType.PHONE ? 0.06f : 0.075f;
				int topBottomPaddingForIpad = (int) (shortAxisLen * vertialLimit);
				m_Webview.insets.top = topBottomPaddingForIpad;
				m_Webview.insets.bottom = topBottomPaddingForIpad;
				
                // This branch returns before UpdateInsetsForMinimum, so the safe-area minimum is
                // not applied here.
                UpdateUserAgent();
                return;
            } else {
                m_Webview.insets.top = 0;
                m_Webview.insets.bottom = 0;
                m_Webview.insets.right = 0;
                m_Webview.insets.left = 0;
                // The left inset clears the shell nav bar, converted by screenScale and rounded
                // up; for example, 301 / 2 = 150.5 becomes 151.
                leftInset = Mathf.CeilToInt(Shell.Shell.instance.navBarRealScreenWidth / UniWebViewHelper.screenScale);
            }

            // When the target left inset is already in place, which is always so in the zero
            // branch, the user agent is not refreshed.
            if(m_Webview.insets.left == leftInset)
            {
                UpdateInsetsForMinimum();
                return;
            }

            m_Webview.insets.left = leftInset;
            UpdateInsetsForMinimum();
            UpdateUserAgent();
        }

		public void SetWebviewToRect(RectTransform p_rect) {
			StartCoroutine(c_SetWebviewToRect(p_rect));
		}

		/// <summary>
		/// Converts the rect's screen-space corners into webview insets, with screenScale as screen
		/// pixels per webview unit. GetWorldCorners gives bottom-left first and top-right third,
		/// and right and top are measured from the screen's top-right corner. Example: on a
		/// 2048x1536 screen with scale 2, a rect top-right at (1948,1436) gives right and top
		/// insets of 50.
		/// </summary>
		private IEnumerator c_SetWebviewToRect(RectTransform p_rect) {
			yield return new WaitForEndOfFrame();
			float screenScale = UnityEngine.Screen.height / UniWebViewHelper.screenHeight;
			Vector3[] corners = new Vector3[4];
			p_rect.GetWorldCorners(corners);
			Vector3 bottomLeft = Camera.main.WorldToScreenPoint(corners[0]);
			Vector3 topRight = Camera.main.WorldToScreenPoint(corners[2]);
			Vector3 screenTopRight = new Vector3(UnityEngine.Screen.width, UnityEngine.Screen.height, 0);
			topRight = screenTopRight - topRight;

			m_Webview.insets.left = (int)(bottomLeft.x / screenScale);
			m_Webview.insets.bottom = (int)(bottomLeft.y / screenScale);
			m_Webview.insets.right = (int)(topRight.x / screenScale);
			m_Webview.insets.top = (int)(topRight.y / screenScale);
			m_Webview.Resize();
			UpdateUserAgent();
		}

        /// <summary>
        /// Applies only on WIDE_19_9 aspect with no webview popup visible, and only after
        /// onboarding or when offline. Each inset is raised to at least its safe-area margin (x
        /// left, y top, z right, w bottom), and larger insets stay. For example, left 0 with a
        /// margin of 44 becomes 44, while left 150 stays 150.
        /// </summary>
        private void UpdateInsetsForMinimum()
        {
            if(QualityManager.GetAspect(null) == AspectRatio.WIDE_19_9 && m_persistentSatus != WebviewStatus.WebviewPopupVisible)
            {
                if(HasUserFinishedOnboarding() || m_offline)
                {
                    Vector4 safeArea = QualityManager.GetSafeAreaMarginsForWebviews();

                    if(m_Webview.insets.left < safeArea.x)
                    {
                        m_Webview.insets.left = (int)safeArea.x;
                    }
                    if (m_Webview.insets.top < safeArea.y)
                    {
                        m_Webview.insets.top = (int)safeArea.y;
                    }
                    if (m_Webview.insets.right < safeArea.z)
                    {
                        m_Webview.insets.right = (int)safeArea.z;
                    }
                    if (m_Webview.insets.bottom < safeArea.w)
                    {
                        m_Webview.insets.bottom = (int)safeArea.w;
                    }
                }
            }
        }

        /// <summary>
        /// Rewrites the content-size tokens in the user agent to the webview's visible area. Width
        /// is the screen width minus the left inset, and height is the screen height minus the top
        /// and bottom insets, each divided by the Android display density. Example: a 1920x1080
        /// screen with left 200, top and bottom 0 and density 2 gives 860x540.
        /// </summary>
        protected override void UpdateUserAgent()
        {
            Debug.Log("UnityWebviewController: Updating current user agent, from:\t" + m_Webview.userAgent);

            float widthPixels = UnityEngine.Screen.width;
            float heightPixels = UnityEngine.Screen.height;

            float widthDp = UniWebViewHelper.screenWidth;
            float heightDp = UniWebViewHelper.screenHeight;

            widthPixels = UnityEngine.Screen.width - m_Webview.insets.left;
            heightPixels = UnityEngine.Screen.height - m_Webview.insets.bottom - m_Webview.insets.top;

            widthDp = UnityEngine.Screen.width - m_Webview.insets.left;
            heightDp = UnityEngine.Screen.height - m_Webview.insets.bottom - m_Webview.insets.top;

            widthPixels = widthPixels / DisplayMetricsAndroid.density;
            heightPixels = heightPixels / DisplayMetricsAndroid.density;

            widthDp = widthDp / DisplayMetricsAndroid.density;
            heightDp = heightDp / DisplayMetricsAndroid.density;

            // Each regex replaces the two numbers after its token and keeps the surrounding text;
            // if the token is absent, the string is unchanged. The DIP token is matched on the
            // already-updated string.
            var valuePixels = Regex.Replace(m_Webview.userAgent, @"(.*)\|ctnt-size:(\d+)x(\d+)(.*)", "$1|ctnt-size:" + Mathf.RoundToInt(widthPixels) + "x" + Mathf.RoundToInt(heightPixels) + "$4", RegexOptions.Multiline);
            var valueDp = Regex.Replace(valuePixels, @"(.*)\|ctnt-sizeDIP:(\d+)x(\d+)(.*)", "$1|ctnt-sizeDIP:" + Mathf.RoundToInt(widthDp) + "x" + Mathf.RoundToInt(heightDp) + "$4", RegexOptions.Multiline);

            m_Webview.SetUserAgent(valueDp);

            Debug.Log("UnityWebviewController: Updated user agent, to:\t" + m_Webview.userAgent);
        }

        // ========================================
		// POPUP
		// ========================================

        protected override void LoadPopup(string popupUrl, string continueToCookie, string accountRedirectCookie) {
			// Captured before base.LoadPopup runs, so the stored value reflects the shell as it
			// was before the popup.
			m_shellOnUnderPopup = Shell.Shell.instance != null && Shell.Shell.instance.isActive;
            base.LoadPopup(popupUrl, continueToCookie, accountRedirectCookie);
        }

        public override void CloseWebviewPopup() {
			// Sends a shell change only when the current state differs from the one saved when the
			// popup opened, then lets the base class close the popup.
			if(Shell.Shell.instance != null && m_shellOnUnderPopup != Shell.Shell.instance.isActive) {
				Transmitter.instance.Send(new ChangeShellPanelSC(m_shellOnUnderPopup));
			}
			base.CloseWebviewPopup();
		}

		// ========================================
		// ORIENTATION
		// ========================================

		// because we want to show "currValue = !m_shellOn"
		public override void SetNaturalOrientation(bool b) {
			m_orientationReady = b;
			SetPluginBool();
		}

		public override void IsShellOn(bool b) {
			m_shellOn = b;
			SetPluginBool();
		}

		/// <summary>
		/// Sends 2 only when orientation is ready and the shell is off; every other combination
		/// sends 1.
		/// </summary>
		private void SetPluginBool() {
			if(m_orientationReady && !m_shellOn) {
				m_Webview.SetNaturalOrientation(2);
			}
			else {
				m_Webview.SetNaturalOrientation(1);
			}
		}

        /// <summary>
        /// Determines if is the back button on the main homepage and we exit, if not it will move the webview (Return true to exit else false)
        /// </summary>
        /// <returns></returns>
        public override bool IsValidUnityBackButton() {
            // Checks run in priority order. An open popup is closed first. Then, for a visible
            // webview that can go back, the return-to-scene checks run before the home-page exit
            // and the in-page back.
            if (m_persistentSatus == WebviewStatus.WebviewPopupVisible) {
                CloseWebviewPopup();
                return false;
            }

            if (ShouldWebviewCurrentlyBeVisible()) {
                if (m_Webview.CanGoBack()) {
                    //"back" from the NMHP scene back to the NMHP web page
					if (BackButtonReturnToNMHP()) {
			            Transmitter.instance.Send(new NavigationEventRequestedSC("NonMemberHomePage" + MarketAndLanguage.GetMarketInfoString(), null));
                        return false;
                    }
                    //"back" from the login scene out of the app
                    else if (BackButtonReturnToLogin()) {
                        Transmitter.instance.Send(new NavigationEventRequestedSC("LoginPage", null));
                        return false;
                    }
                    else if (BackButtonOnHomePage()) {
                        return true;
                    }
                    else {
                        m_Webview.GoBack();
                        return false;
                    }
                }
                else if (IsSubscriptionPage && HasPLog) {
                    //ignore back to IU
                    return false;
                }
            }

            // Reached when the webview should not be visible, or cannot go back and is not a
            // subscription page with HasPLog set.
            Debug.Log("BACKBUTTON:  Valid Unity Back");
            return true;
        }

	    private bool BackButtonReturnToNMHP() {
			// Matches either a last scene name containing NonMemberHomePage or an exact match on
			// the page path.
			return SceneLoader.instance.LastSceneName.Contains("NonMemberHomePage") || SceneLoader.instance.LastSceneName.Equals("/home_page.php");
	    }

	    private bool BackButtonReturnToLogin() {
		    return SceneLoader.instance.LastSceneName.Equals("LoginPage");
	    }

	    private bool BackButtonOnHomePage() {
		    // This guard is needed because Contains("") is true for any string, which would treat
		    // every page as the home page.
		    if (string.IsNullOrEmpty(_homePage)) {
				return false;
		    }

		    if (m_Webview.currentUrl.Contains(_homePage)) {
			    return true;
		    }

		    return false;
	    }

	    /// <summary>
	    /// Stores the scene from the message as the home-page marker checked by
	    /// BackButtonOnHomePage.
	    /// </summary>
	    public void HandleSC(WebviewHomePageSC command) {
			_homePage = command.m_scene;
		}
    }
}
