using System;
using System.Linq;
using System.Reflection;
using CYDAVIK.Core.V1.AppData;
using CYDAVIK.Core.V1.Utils;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.DalneTia.Popups;
using CYDAVIK.DalneTia.UserData;
using Server;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace CYDAVIK.Tests.Services
{
    /// <summary>The popups the windows manager opens by their style (the scene's window prefabs), from the start.</summary>
    public class PopupTests : IDisposable
    {
        public PopupTests() { EngineLoop.Reset(); }

        public void Dispose() { EngineLoop.Reset(); }

        static T Open<T>() where T : Window
        {
            App.Run(() => UnityEngine.Object.FindObjectOfType<T>() != null && !WindowsManager.instance.popupIsLoading, typeof(T).Name);
            return UnityEngine.Object.FindObjectOfType<T>();
        }

        static void Press(Component window, string button) =>
            window.GetComponentsInChildren<Button>().First(b => b.name == button).onClick.Invoke();

        [Fact]
        public void TheShellsChangeUserListsTheFamilyAndSwitchesToThePickedChild()
        {
            ServerStandIn server = App.StartAsStudent();
            // What the nav bar's change-user button does (the shell's content names no handler group for the navigation panel).
            CYDAVIK.DalneTia.Shell.Shell.instance.OnChangeUserPressed();
            ChangeUserPopup popup = Open<ChangeUserPopup>();
            App.Run(() => popup.GetComponent<CanvasGroup>().alpha == 1, "the family");
            Button sibling = popup.GetComponentsInChildren<Button>().First(b => b.transform.Find("Username")?.GetComponent<TextMeshProUGUI>().text == "Sibling");
            server.SetAnswer("api/user_change", System.IO.File.ReadAllText(System.IO.Path.Combine(AppContext.BaseDirectory, "ServerData", "api", "user_change.json"))
                .Replace("\"1001\"", "\"1002\"").Replace("\"Student\"", "\"Sibling\""));
            sibling.onClick.Invoke();
            App.Run(() => UserDataManager.instance.GetUserID() == "1002", "the new user");
            Assert.Equal("[\"1002\",\"\"]", server.Requests.Last(r => r.Path == "api/user_change").Form["arguments"]);
            Assert.False(popup);
        }
    
        /// <summary>A CN build whose server says the play time is up: on a web page, the page's refresh brings the expiry popup.</summary>
        static (ServerStandIn, UserTimeLimitExpiredPopup) PlayTimeUp()
        {
            ServerStandIn server = App.StartAsStudent();
            Transmitter.instance.Send(new NavigationEventRequestedSC("/html5/abc/path_section"));
            App.Run(() => !CYDAVIK.DalneTia.Webview.UnityWebviewController.instance.isLoading, "the web page");
            server.SetAnswer("api/user_get_timer_activity", "{ \"success\": true, \"payload\": { \"active\": true, \"timeup\": true, \"timelimit\": 120, \"timeused\": 130 } }");
            typeof(AppData).GetField("m_market", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, MarketInfo.CN);
            CYDAVIK.DalneTia.Webview.UnityWebviewController.instance.m_Webview.ReceiveMessage("unity://call/{\"action\":\"refreshUserInfo\"}");
            return (server, Open<UserTimeLimitExpiredPopup>());
        }

        static void Password(Window popup, string password) => popup.GetComponentInChildren<InputField>().text = password;

        /// <summary>The parent's right password typed into the expiry popup, then one of its buttons.</summary>
        static void WithPassword(ServerStandIn server, UserTimeLimitExpiredPopup popup, string button)
        {
            server.SetAnswer("api/parent_validate_password", "{ \"success\": true, \"payload\": { \"valid\": true } }");
            Password(popup, "parent-pw");
            Press(popup, button);
        }

        [Fact]
        public void WhenPlayTimeIsUpTheParentExtendsItBehindThePassword()
        {
            (ServerStandIn server, UserTimeLimitExpiredPopup expired) = PlayTimeUp();
            WithPassword(server, expired, "AdjustTimeLimitButton");
            UserTimeLimitExtendTimePopup extend = Open<UserTimeLimitExtendTimePopup>();
            Assert.Equal("[\"parent-pw\"]", server.Requests.Last(r => r.Path == "api/parent_validate_password").Form["arguments"]);
            App.Run(() => !expired, "the expiry popup closed");
            Press(extend, "Add15Minutes");
            // From now on the server counts the extended time.
            server.SetAnswer("api/user_get_timer_activity", "{ \"success\": true, \"payload\": { \"active\": true, \"timeup\": false, \"timelimit\": 160, \"timeused\": 130 } }");
            Press(extend, "SubmitButton");
            Open<UserTimeLimitExtendTimeConfirmationPopup>();
            Assert.Equal("[\"1001\",30]", server.Requests.Last(r => r.Path == "api/user_extend_timer_activity").Form["arguments"]);
        }
    
        [Fact]
        public void WhenPlayTimeIsUpTheParentDisablesTheLimitBehindThePassword()
        {
            (ServerStandIn server, UserTimeLimitExpiredPopup expired) = PlayTimeUp();
            WithPassword(server, expired, "DisableTimeLimitButton");
            UserTimeLimitDisableTimeLimitConfirmationPopup confirm = Open<UserTimeLimitDisableTimeLimitConfirmationPopup>();
            bool disabled = false;
            Transmitter.instance.AddListener<UserTimeLimitDisabledSC>(c => disabled = true);
            server.SetAnswer("api/user_get_timer_activity", "{ \"success\": true, \"payload\": { \"active\": false, \"timeup\": false, \"timelimit\": 0, \"timeused\": 130 } }");
            Press(confirm, "YesButton");
            App.Run(() => disabled && !confirm, "the limit disabled");
            // The setting goes as the code writes it (C#'s bool text).
            Assert.Contains("\"site_time_limit_active\":False", server.Requests.Last(r => r.Path == "api/parent_set_user_settings").Form["arguments"]);
        }

        [Fact]
        public void AWrongParentPasswordShowsTheErrorAndOpensNothing()
        {
            (ServerStandIn server, UserTimeLimitExpiredPopup expired) = PlayTimeUp();
            Password(expired, "wrong");
            Press(expired, "AdjustTimeLimitButton");
            Transform error = expired.transform.Find("Content/UIPanel/ErrorText");
            App.Run(() => error.gameObject.activeSelf, "the error text");
            Assert.False(WindowsManager.instance.ContainsOpenWindow(typeof(UserTimeLimitExtendTimePopup)));
            Assert.True(expired);
        }
    
        /// <summary>The page asks for the age gate; the child swipes the handle <paramref name="pixels"/> to the right of its start.</summary>
        static AgeGatePopup SwipeTheAgeGate(float pixels)
        {
            App.Boot();
            App.Run(App.OnNonMemberPage, "the non-member page");
            CYDAVIK.DalneTia.Webview.UnityWebviewController.instance.m_Webview.ReceiveMessage("unity://call/{\"action\":\"displayAgeGate\",\"callback\":\"onGatePassed\"}");
            AgeGatePopup gate = Open<AgeGatePopup>();
            // The gate's camera shows the screen a pixel to a unit (the prefab's setting).
            Camera camera = gate.GetComponentInChildren<Camera>();
            (camera.orthographic, camera.orthographicSize) = (true, Screen.height / 2f);
            PointerEventHandler hitBox = App.Child(gate.transform, "Content/UIPanel/SwipeBackgroundHitBox").GetComponent<PointerEventHandler>();
            Input.mousePosition = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
            hitBox.OnPointerDownAction();
            Input.mousePosition += new Vector3(pixels, 0, 0);
            EngineLoop.RunFrames(2);
            hitBox.OnPointerUpAction();
            EngineLoop.RunFrames(2);
            return gate;
        }

        static bool GatePassed() => CYDAVIK.DalneTia.Webview.UnityWebviewController.instance.m_Webview.EvaluatedJavaScript.Any(js => js == "onGatePassed()");

        [Fact]
        public void ASwipeAcrossTheAgeGateCallsThePageBack()
        {
            AgeGatePopup gate = SwipeTheAgeGate(90);
            Assert.True(GatePassed());
            Assert.False(gate);
        }

        [Fact]
        public void AShortSwipeLeavesTheAgeGateClosedToThePage()
        {
            AgeGatePopup gate = SwipeTheAgeGate(70);
            Assert.False(GatePassed());
            Assert.True(gate);
        }
    
        [Fact]
        public void WhenTheConnectionReturnsTheOnlineWarningRevalidatesTheSessionAndGoesHome()
        {
            ServerStandIn server = App.StartAsStudent();
            // The native plug-in's callbacks: the connection is lost, then back.
            CYDAVIK.Core.ConnectivityManager.ConnectivityManager.Instance.OnConnectivityEvent("false");
            Open<OfflineWarningPopup>();
            CYDAVIK.Core.ConnectivityManager.ConnectivityManager.Instance.OnConnectivityEvent("true");
            OnlineWarningPopup online = Open<OnlineWarningPopup>();
            int requests = server.Requests.Count;
            var asked = new System.Collections.Generic.List<string>();
            Transmitter.instance.AddListener<NavigationEventRequestedSC>(c => asked.Add(c.m_scene));
            Press(online, "ReturnToOnlineButton");
            App.Run(() => !online && asked.Contains("StudentHomepageMain"), "the session back online");
            Assert.Contains(server.Requests.Skip(requests), r => r.Path == "api/member_revalidate");
        }
    
        [Fact]
        public void TheServersRatePopupRecordsTheRatingAndSendsToTheStoreOnlyPastTheAgeGate()
        {
            ServerStandIn server = App.StartAsStudent();
            server.SetAnswer("api/member_revalidate", System.IO.File.ReadAllText(System.IO.Path.Combine(AppContext.BaseDirectory, "ServerData", "api", "member_revalidate.json"))
                .Replace("\"popup\": \"\"", "\"popup\": \"message_popup_rate\""));
            // The session is validated again (the page's refresh): its popup value is the rating.
            CYDAVIK.DalneTia.Webview.UnityWebviewController.instance.m_Webview.ReceiveMessage("unity://call/{\"action\":\"refreshUserInfo\"}");
            RateAppPopup rate = Open<RateAppPopup>();
            Press(rate, "RateButton");
            App.Run(() => server.Requests.Any(r => r.Path == "api/popup_response"), "the rating");
            Newtonsoft.Json.Linq.JArray args = Newtonsoft.Json.Linq.JArray.Parse(server.Requests.Last(r => r.Path == "api/popup_response").Form["arguments"]);
            Assert.Equal(("rateapp", 1, 1), ((string)args[0], (int)args[1]["rated"], (int)args[1]["noshow"]));
            Open<AgeGatePopup>();
            Assert.Null(Application.lastOpenedURL);
        }
    
        /// <summary>The scenes the app asks for from now on.</summary>
        static System.Collections.Generic.List<string> Asked()
        {
            var asked = new System.Collections.Generic.List<string>();
            Transmitter.instance.AddListener<NavigationEventRequestedSC>(c => asked.Add(c.m_scene));
            return asked;
        }

        [Fact]
        public void ANewSessionChangesToTheAccountMasterAndGoesWhereTheServerSays()
        {
            ServerStandIn server = App.StartAsStudent();
            CYDAVIK.DalneTia.Shell.Shell.instance.OnStartNewSessionPressed();
            StartNewSessionConfirmationWindow popup = Open<StartNewSessionConfirmationWindow>();
            var asked = Asked();
            Press(popup, "ConfirmButton");
            App.Run(() => asked.Count > 0 && !popup, "the new session");
            Assert.Equal("[\"1000\",\"\"]", server.Requests.Last(r => r.Path == "api/user_change").Form["arguments"]);
            Assert.Equal(UserDataManager.instance.GetUserGoToLocation(), asked.Last());
        }

        [Fact]
        public void ATeachersChangeUserEndsTheSessionThroughTeacherChange()
        {
            ServerStandIn server = App.Boot();
            server.SetAnswer("api/member_login", System.IO.File.ReadAllText(System.IO.Path.Combine(AppContext.BaseDirectory, "ServerData", "api", "member_login.json"))
                .Replace("\"master_account_account_type_group\": \"parent\"", "\"master_account_account_type_group\": \"teacher\""));
            App.GoToLoginPage();
            App.Login("teacher@example.test", "secret");
            App.RunTo("StudentHomepageMain");
            CYDAVIK.DalneTia.Shell.Shell.instance.OnChangeUserPressed();
            TeacherLogoutConfirmationWindow popup = Open<TeacherLogoutConfirmationWindow>();
            EngineLoop.RunFrames(2);
            Assert.Equal(TeacherLogoutConfirmationWindow.END_SESSION_TEXT, popup.GetComponentInChildren<TextMeshProUGUI>().text);
            var asked = Asked();
            Press(popup, "ConfirmButton");
            App.Run(() => UserDataManager.instance.GetUserID() == "2001" && asked.Count > 0 && !popup, "the teacher's session ended");
            Assert.Equal("[\"1000\",\"\"]", server.Requests.Last(r => r.Path == "api/teacher_change").Form["arguments"]);
        }
    }
}
