/*
 * Drives the running app through the App and EngineLoop helpers and checks the popups it opens,
 * the requests the ServerStandIn records and the scenes it asks for. Each test reaches a popup the
 * way a user or the web page would: a tap, a device back press, a connectivity callback, a webview
 * message, or a changed server answer that a login or revalidation acts on. Open waits for a
 * window type, Press taps one of its buttons by name, and Answer loads a stored JSON answer that
 * tests edit by text replacement before handing it to SetAnswer. Asked and the inline listeners
 * record navigation and message events from the moment they are registered, so where they are
 * created decides which events count.
 */
using System;
using System.Linq;
using CYDAVIK.Core.V1.AppData;
using CYDAVIK.Core.V1.Scenes;
using CYDAVIK.Core.V1.Utils;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.DalneTia.Popups;
using CYDAVIK.DalneTia.UserData;
using Constellation.Popups.V1;
using Core.Localization.LinguaFranca.Runtime;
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
        /// <summary>
        /// xUnit builds a new instance for each test, so every test starts from a reset engine
        /// loop.
        /// </summary>
        public PopupTests() { EngineLoop.Reset(); }

        /// <summary>
        /// Read once, when the class is first used, so it holds the zone from before any test
        /// changed it. The extension test sets TZ, and Dispose puts this value back.
        /// </summary>
        static readonly string Zone = Environment.GetEnvironmentVariable("TZ");

        /// <summary>
        /// Clearing TimeZoneInfo's cache after restoring TZ keeps a later test from reading the
        /// zone the extension test set. When Zone is null, SetEnvironmentVariable removes TZ, which
        /// is how it stood before.
        /// </summary>
        public void Dispose() { EngineLoop.Reset(); Environment.SetEnvironmentVariable("TZ", Zone); TimeZoneInfo.ClearCachedData(); }

        /// <summary>
        /// Waits for a window of type T before returning it. T's name labels the wait, as the
        /// descriptions passed to other App.Run calls do.
        /// </summary>
        static T Open<T>() where T : Window
        {
            // The wait also needs WindowsManager to report that no popup is loading, so the
            // returned window has finished opening and a second popup is not still on its way.
            App.Run(() => UnityEngine.Object.FindObjectOfType<T>() != null && !WindowsManager.instance.popupIsLoading, typeof(T).Name);
            return UnityEngine.Object.FindObjectOfType<T>();
        }

        /// <summary>
        /// Matches the button's GameObject name among all Buttons under the window. First throws if
        /// no button has that name, so a renamed prefab button fails the test at this point.
        /// </summary>
        static void Press(Component window, string button) =>
            App.Tap(window.GetComponentsInChildren<Button>().First(b => b.name == button).gameObject);

        /// <summary>
        /// Loads the stored answer from ServerData/api/&lt;api&gt;.json beside the test binaries.
        /// Callers edit it with string.Replace, which changes nothing when the searched text is
        /// spelled differently, for example with other spacing around the colon. The answer then
        /// still loads, but the popup it should trigger never appears.
        /// </summary>
        static string Answer(string api) => System.IO.File.ReadAllText(System.IO.Path.Combine(AppContext.BaseDirectory, "ServerData", "api", api + ".json"));

        /// <summary>The page's app-call, as the webview hands it to the app.</summary>
        static void PageCalls(string json) => CYDAVIK.DalneTia.Webview.UnityWebviewController.instance.m_Webview.ReceiveMessage("unity://call/" + json);

        /// <summary>The page's refresh: the session is validated again and its popup value acted on.</summary>
        static void RefreshUserInfo() => PageCalls("{\"action\":\"refreshUserInfo\"}");

        /// <summary>The nav bar's change-user button (shown on a 16:9 screen; 4:3 and wider ones drop it) opens the family's popup.</summary>
        static (ServerStandIn, ChangeUserPopup) OpenChangeUser()
        {
            // The resolution is set before the app starts, so the nav bar is laid out for
            // 1280×720.
            Screen.SetResolution(1280, 720, true);
            ServerStandIn server = App.StartAsStudent();
            PointerEventHandler button = App.Find<PointerEventHandler>("ChangeUserButton");
            // Fails here, before the tap, if the layout hides the button.
            Assert.True(button.gameObject.activeInHierarchy);
            App.Tap(button.gameObject);
            return (server, Open<ChangeUserPopup>());
        }

        [Fact]
        public void TheShellsChangeUserListsTheFamilyAndSwitchesToThePickedChild()
        {
            (ServerStandIn server, ChangeUserPopup popup) = OpenChangeUser();
            // The sibling's row is only looked up once the popup's CanvasGroup is fully opaque, at
            // alpha exactly 1.
            App.Run(() => popup.GetComponent<CanvasGroup>().alpha == 1, "the family");
            // The null-conditional skips buttons that have no Username child. The picked row is
            // the one whose username text is "Sibling".
            Button sibling = popup.GetComponentsInChildren<Button>().First(b => b.transform.Find("Username")?.GetComponent<TextMeshProUGUI>().text == "Sibling");
            App.Tap(sibling.gameObject);
            App.Run(() => UserDataManager.instance.GetUserID() == "1002", "the new user");
            // The switch reaches the server as api/user_change with the arguments ["1002",""], and
            // the wait before this line has already seen the current user ID become 1002.
            Assert.Equal("[\"1002\",\"\"]", server.Requests.Last(r => r.Path == "api/user_change").Form["arguments"]);
            // Unity's bool conversion of an object is false once it is destroyed, so this asserts
            // the popup has closed. The same check is used for every closed popup below.
            Assert.False(popup);
            // The nav bar, rebuilt, names the picked child.
            App.Run(() => UnityEngine.Object.FindObjectsOfType<Text>().Any(t => t.name == "AvatarNameText" && t.text == "Sibling"), "the sibling's name in the nav bar");
        }
    
        [Fact]
        public void TheChangeUserPopupsLogoutAsksForConfirmationThenEndsTheSession()
        {
            (ServerStandIn server, ChangeUserPopup popup) = OpenChangeUser();
            // The logout button opens a confirmation rather than ending the session at once. The
            // current user is checked as still present before the confirm press.
            Press(popup, "LogoutButton");
            LogoutConfirmationWindow confirm = Open<LogoutConfirmationWindow>();
            Assert.Equal("LogoutConfirmation", App.Child(confirm.transform, "Content/UIPanel/title").GetComponent<TextMeshProUGUI>().text);
            Assert.NotNull(UserDataManager.instance.GetCurrentUser());
            Press(confirm, "ConfirmButton");
            App.Run(App.OnNonMemberPage, "the non-member page");
            // Confirming clears the current user and leads to the non-member page.
            Assert.Null(UserDataManager.instance.GetCurrentUser());
            Assert.False(confirm);
        }

        /// <summary>The login page's forgot-password button: the popup with the email typed in.</summary>
        static (ServerStandIn, ForgotPasswordMainPopup) ForgotPassword(string email)
        {
            // ForgotPassword boots without logging in, so the button is found on the login page.
            ServerStandIn server = App.Boot();
            App.GoToLoginPage();
            App.Tap(App.Find("ForgotPasswordButton").gameObject);
            ForgotPasswordMainPopup popup = Open<ForgotPasswordMainPopup>();
            // The text is written straight into the popup's first InputField. One caller gives it
            // surrounding spaces to test trimming.
            popup.GetComponentInChildren<InputField>().text = email;
            return (server, popup);
        }

        [Fact]
        public void TheLoginPagesForgotPasswordSendsTheResetAndConfirms()
        {
            (ServerStandIn server, ForgotPasswordMainPopup popup) = ForgotPassword(" parent@example.test ");
            // Collects any logged exception and any message mentioning analyticsId from here on.
            // The list must stay empty through the send and the confirmation's opening.
            var faults = App.Logged((message, type) => type == LogType.Exception || message.Contains("analyticsId"));
            Press(popup, "SendButton");
            Open<ForgotPasswordConfirmationPopup>();
            // The popups' analytics (their additional content) name the send button and the confirmation's appear event.
            Assert.Empty(faults);
            Assert.Equal("[\"parent@example.test\"]", server.Requests.Last(r => r.Path == "api/user_reset_account_password").Form["arguments"]);
            // The main popup closes after the confirmation has opened, so this waits instead of
            // asserting at once.
            App.Run(() => !popup, "the forgot-password popup closed");
        }

        [Fact]
        public void AnEmailTheServerDoesNotKnowShowsTheErrorAndNoConfirmation()
        {
            (ServerStandIn server, ForgotPasswordMainPopup popup) = ForgotPassword("nobody@example.test");
            // The answer is replaced after the popup opens but before Send, so only the reset
            // request sees the failure.
            server.SetAnswer("api/user_reset_account_password", "{ \"success\": false, \"payload\": null }");
            Press(popup, "SendButton");
            // The true argument includes inactive children, because the error text is hidden until
            // the failure arrives.
            TextMeshProUGUI error = popup.GetComponentsInChildren<TextMeshProUGUI>(true).First(t => t.name == "ErrorText");
            App.Run(() => error.gameObject.activeInHierarchy, "the error");
            Assert.StartsWith("This email address is not associated", error.text);
            // No confirmation window is open after the failure.
            Assert.False(WindowsManager.instance.ContainsOpenWindow(typeof(ForgotPasswordConfirmationPopup)));
        }

        [Fact]
        public void AWrongParentPasswordShowsTheErrorAndTheParentSceneStaysClosed()
        {
            ServerStandIn server = App.StartAsStudent();
            App.Tap(App.Find("OptionsButton").gameObject);
            // The options panel opens after the tap, so this waits until a Transform named
            // ParentDashboardButton exists.
            App.Run(() => UnityEngine.Object.FindObjectsOfType<Transform>().Any(t => t.name == "ParentDashboardButton"), "the options panel");
            App.Tap(App.Find("ParentDashboardButton").gameObject);
            PasswordPopUpWindow popup = Open<PasswordPopUpWindow>();
            // Unity names an instance after its prefab, so StartsWith accepts the name with its
            // (Clone) suffix.
            Assert.StartsWith("Password_PopUp_Loader", popup.name);
            Password(popup, "wrong");
            Press(popup, "SendButton");
            GameObject error = popup.GetComponentsInChildren<TextMeshProUGUI>(true).First(t => t.name == "ErrorText").gameObject;
            // activeSelf is checked, not activeInHierarchy, so the error object itself must be
            // switched on.
            App.Run(() => error.activeSelf, "the error");
            Assert.NotEmpty(error.GetComponent<TextMeshProUGUI>().text);
            // The typed password is sent as the single argument of api/parent_validate_password,
            // and the refusal keeps the student homepage as the scene.
            Assert.Equal("[\"wrong\"]", server.Requests.Last(r => r.Path == "api/parent_validate_password").Form["arguments"]);
            Assert.Equal("StudentHomepageMain", App.Scene);
        }

        /// <summary>A drag of the mouse from the screen's middle, <paramref name="dx"/> pixels across.</summary>
        static void Swipe(float dx)
        {
            // Each phase runs two frames, so the press and the release fall in separate frames.
            // The pointer is moved before the release, so the frame that sees the button go up
            // also sees the moved position.
            Input.mousePosition = new Vector3(Screen.width / 2f, Screen.height / 2f, 0);
            Input.SetMouseButton(0, true);
            EngineLoop.RunFrames(2);
            Input.mousePosition += new Vector3(dx, 0, 0);
            Input.SetMouseButton(0, false);
            EngineLoop.RunFrames(2);
        }

        [Fact]
        public void TheOfflineHomesLogoutPassesTheSwipeGateOnlyWithASwipeToTheRight()
        {
            // The offline home is reached through the real flow: a lost connection, the warning
            // popup, and its offline button.
            App.StartAsStudent();
            // Offline, the warning's offline button opens the offline home.
            CYDAVIK.Core.ConnectivityManager.ConnectivityManager.Instance.OnConnectivityEvent("false");
            Press(Open<OfflineWarningPopup>(), "OfflineButton");
            App.RunTo("OfflineExperience_2");
            // Its logout button.
            var logout = App.Find<CYDAVIK.OfflineExperience.ParentGateHandler>("Logout");
            var button = logout.transform.Find("_parentGateButton").GetComponent<OfflineExperienceAnimatedButton>();
            App.Tap(button.gameObject);
            // The gate is a PopupManager popup of type PARENTGATESWIPE, not a WindowsManager
            // window, so it is looked up there.
            App.Run(() => PopupManager.Instance.GetActivePopupOfType(AppPopups.PARENTGATESWIPE) != null, "the swipe gate");
            // A 200-pixel drag to the left leaves the gate open. Only the next drag to the right
            // opens the logout confirmation.
            Swipe(-200);
            Assert.NotNull(PopupManager.Instance.GetActivePopupOfType(AppPopups.PARENTGATESWIPE));
            // The swipe to the right passes; the end of its close clip (an animation event of the art) reports it.
            Swipe(200);
            // Open fails the test if the logout confirmation never appears after the rightward
            // swipe.
            Open<LogoutConfirmationWindow>();
        }

        /// <summary>A CN build whose server says the play time is up: after the login (its timer fetched for the user) the expiry popup opens.
        /// (Where it is still loading as the login moves on to the homepage, the scene loader drops that move: the popup stays over the
        /// login's next scene.)</summary>
        static (ServerStandIn, UserTimeLimitExpiredPopup) PlayTimeUp()
        {
            // The timer answer is set before the login, so the check made for the user after login
            // already reports that the time is up, with 130 minutes used of 120.
            ServerStandIn server = App.BootCN();
            server.SetAnswer("api/user_get_timer_activity", "{ \"success\": true, \"payload\": { \"active\": true, \"timeup\": true, \"timelimit\": 120, \"timeused\": 130 } }");
            App.GoToLoginPage();
            App.Login(CNBuild.Account, "secret");
            // All four conditions must hold together: the login page has been left, no scene load
            // is running, the expiry popup exists, and no popup is still loading.
            App.Run(() => App.Scene != "LoginPage" && !SceneLoader.instance.IsLoadingProcessActive && UnityEngine.Object.FindObjectOfType<UserTimeLimitExpiredPopup>() != null
                && !WindowsManager.instance.popupIsLoading, "the expiry popup after the login");
            // Thirty more frames pass after the wait. Open then checks again that the popup is
            // still there and that nothing is loading.
            EngineLoop.RunFrames(30);
            return (server, Open<UserTimeLimitExpiredPopup>());
        }

        /// <summary>
        /// Types into the window's first InputField. The feedback test also uses it to type its
        /// message.
        /// </summary>
        static void Password(Window popup, string password) => popup.GetComponentInChildren<InputField>().text = password;

        /// <summary>The parent's right password typed into the expiry popup, then one of its buttons.</summary>
        static void WithPassword(ServerStandIn server, UserTimeLimitExpiredPopup popup, string button)
        {
            // With this answer every password validates. The typed text is still sent and is
            // checked by the callers.
            server.SetAnswer("api/parent_validate_password", "{ \"success\": true, \"payload\": { \"valid\": true } }");
            Password(popup, "parent-pw");
            Press(popup, button);
        }

        [Fact]
        public void WhenPlayTimeIsUpTheParentExtendsItBehindThePassword()
        {
            (ServerStandIn server, UserTimeLimitExpiredPopup expired) = PlayTimeUp();
            // The adjust button validates the password before the extend popup opens, and the
            // expiry popup closes after that.
            WithPassword(server, expired, "AdjustTimeLimitButton");
            UserTimeLimitExtendTimePopup extend = Open<UserTimeLimitExtendTimePopup>();
            Assert.Equal("[\"parent-pw\"]", server.Requests.Last(r => r.Path == "api/parent_validate_password").Form["arguments"]);
            App.Run(() => !expired, "the expiry popup closed");
            // The extension stops at local midnight (the popup's cap): the parent adds it at local noon.
            int hours = 12 - DateTime.UtcNow.Hour;
            Environment.SetEnvironmentVariable("TZ", hours == 0 ? "Etc/GMT" : "Etc/GMT" + (hours > 0 ? "-" : "+") + Math.Abs(hours));
            // The cache is cleared so .NET reads the new TZ before the popup's cap is computed.
            TimeZoneInfo.ClearCachedData();
            // The zone is changed before the press, so the popup's midnight cap is worked out from
            // local noon.
            Press(extend, "Add15Minutes");
            // From now on the server counts the extended time.
            server.SetAnswer("api/user_get_timer_activity", "{ \"success\": true, \"payload\": { \"active\": true, \"timeup\": false, \"timelimit\": 160, \"timeused\": 130 } }");
            Press(extend, "SubmitButton");
            Open<UserTimeLimitExtendTimeConfirmationPopup>();
            // After one Add15Minutes press and Submit, the request is expected to carry the user
            // ID 1001 and 30.
            Assert.Equal("[\"1001\",30]", server.Requests.Last(r => r.Path == "api/user_extend_timer_activity").Form["arguments"]);
        }
    
        [Fact]
        public void WhenPlayTimeIsUpTheParentDisablesTheLimitBehindThePassword()
        {
            (ServerStandIn server, UserTimeLimitExpiredPopup expired) = PlayTimeUp();
            WithPassword(server, expired, "DisableTimeLimitButton");
            UserTimeLimitDisableTimeLimitConfirmationPopup confirm = Open<UserTimeLimitDisableTimeLimitConfirmationPopup>();
            bool disabled = false;
            // The listener is registered before Yes is pressed, so the disabled event cannot go by
            // unseen.
            Transmitter.instance.AddListener<UserTimeLimitDisabledSC>(c => disabled = true);
            // From here on the timer answer reports the limit as inactive, with timelimit 0.
            server.SetAnswer("api/user_get_timer_activity", "{ \"success\": true, \"payload\": { \"active\": false, \"timeup\": false, \"timelimit\": 0, \"timeused\": 130 } }");
            Press(confirm, "YesButton");
            App.Run(() => disabled && !confirm, "the limit disabled");
            // The setting goes as JSON's bool text.
            Assert.Contains("\"site_time_limit_active\":false", server.Requests.Last(r => r.Path == "api/parent_set_user_settings").Form["arguments"]);
        }

        /// <summary>The server refuses to turn the limit off: the confirmation goes back to the expiry popup and asks no more.</summary>
        [Fact]
        public void ARefusedDisableGoesBackToTheExpiryPopup()
        {
            (ServerStandIn server, UserTimeLimitExpiredPopup expired) = PlayTimeUp();
            WithPassword(server, expired, "DisableTimeLimitButton");
            UserTimeLimitDisableTimeLimitConfirmationPopup confirm = Open<UserTimeLimitDisableTimeLimitConfirmationPopup>();
            // Only the settings call is refused; the earlier password check still succeeds.
            server.SetAnswer("api/parent_set_user_settings", "{ \"success\": false, \"payload\": { \"error\": { \"code\": 100000 } } }");
            Press(confirm, "YesButton");
            App.Run(() => !confirm && UnityEngine.Object.FindObjectOfType<UserTimeLimitExpiredPopup>() != null, "the expiry popup again");
            // The count is taken after the expiry popup is back, and it must still match after 60
            // more frames, so the refusal starts no further settings requests.
            int asked = server.Requests.Count(r => r.Path == "api/parent_set_user_settings");
            EngineLoop.RunFrames(60);
            Assert.Equal(asked, server.Requests.Count(r => r.Path == "api/parent_set_user_settings"));
        }

        [Fact]
        public void AWrongParentPasswordShowsTheErrorAndOpensNothing()
        {
            (ServerStandIn server, UserTimeLimitExpiredPopup expired) = PlayTimeUp();
            // No validate answer is set here, so the default answer for the wrong password leads
            // to the error text.
            Password(expired, "wrong");
            Press(expired, "AdjustTimeLimitButton");
            Transform error = expired.transform.Find("Content/UIPanel/ErrorText");
            App.Run(() => error.gameObject.activeSelf, "the error text");
            Assert.Equal("The password was incorrect. Please try again.", error.GetComponent<TextMeshProUGUI>().text);
            // After the error, no extend popup is open and the expiry popup is still alive.
            Assert.False(WindowsManager.instance.ContainsOpenWindow(typeof(UserTimeLimitExtendTimePopup)));
            Assert.True(expired);
        }
    
        [Fact]
        public void TheTimeLimitDialShowsThePlayTimeLeftAndTheParentExtendsItBehindThePassword()
        {
            // The timer answer is set as the student starts. Its time left is 120 − 70 = 50
            // minutes, which the popup shows as "50 min".
            ServerStandIn server = CNBuild.StartAsStudent("api/user_get_timer_activity",
                "{ \"success\": true, \"payload\": { \"active\": true, \"timeup\": false, \"timelimit\": 120, \"timeused\": 70 } }");
            App.Run(() => UnityEngine.Object.FindObjectsOfType<PointerEventHandler>().Any(p => p.name == "TimeLeftButton"), "the dial");
            App.Tap(App.Find("TimeLeftButton").gameObject);
            UserTimeLimitTimeLeftPopup popup = Open<UserTimeLimitTimeLeftPopup>();
            // The server's time left as the code words it.
            Assert.Equal("50 min", popup.GetComponentsInChildren<TextMeshProUGUI>().First(t => t.name == "SectionText").text);
            // Not the account's password (the stand-in's check): the error shows.
            Password(popup, "wrong");
            Press(popup, "AdjustTimeLimitButton");
            TextMeshProUGUI error = App.Child(popup.transform, "Content/UIPanel/ErrorText").GetComponent<TextMeshProUGUI>();
            // The error text is the same as the expiry popup's. The next attempt with "secret",
            // the password the other tests log in with, opens the extend popup.
            App.Run(() => error.gameObject.activeSelf, "the error text");
            Assert.Equal("The password was incorrect. Please try again.", error.text);
            Password(popup, "secret");
            Press(popup, "AdjustTimeLimitButton");
            Open<UserTimeLimitExtendTimePopup>();
            // The time-left popup closes after the extend popup has opened.
            App.Run(() => !popup, "the time-left popup closed");
        }

        [Fact]
        public void ThePagesLibraryLoginLogsThePatronInAndGoesToTheirPage()
        {
            App.Boot();
            App.Run(App.OnNonMemberPage, "the non-member page");
            // The page asks for the popup through the webview message, as it does in the app.
            PageCalls("{\"action\":\"openPopup\",\"type\":\"libraryLogin\"}");
            LibraryLoginPopup popup = Open<LibraryLoginPopup>();
            EngineLoop.RunFrames(2);
            // The inputs are TMP_InputFields, matched by name; First throws if a prefab renames
            // one.
            popup.GetComponentsInChildren<TMP_InputField>().First(i => i.name == "EmailInputField").text = "kid@example.test";
            popup.GetComponentsInChildren<TMP_InputField>().First(i => i.name == "PasswordInputField").text = "secret";
            Press(popup, "LoginButton");
            App.RunTo("StudentHomepageMain");
            // The login leads to the student homepage with user 1001, and the popup has closed.
            Assert.Equal("1001", UserDataManager.instance.GetUserID());
            Assert.False(popup);
        }

        [Fact]
        public void ThePagesFeedbackPopupSendsTheMessageUnderItsEvent()
        {
            ServerStandIn server = App.StartAsStudent();
            // The page's data value, feedback_lessons, becomes the response's event name.
            PageCalls("{\"action\":\"openPopup\",\"type\":\"feedback\",\"data\":\"feedback_lessons\"}");
            FeedbackPopup popup = Open<FeedbackPopup>();
            Password(popup, "More songs please");
            // ConfirmButton sends the response. Its arguments are a JSON array: the event name,
            // then an object whose feedback entry holds the message under the key "1".
            Press(popup, "ConfirmButton");
            App.Run(() => server.Requests.Any(r => r.Path == "api/popup_response"), "the feedback");
            Newtonsoft.Json.Linq.JArray args = Newtonsoft.Json.Linq.JArray.Parse(server.Requests.Last(r => r.Path == "api/popup_response").Form["arguments"]);
            Assert.Equal(("feedback_lessons", "More songs please"), ((string)args[0], (string)args[1]["feedback"]["1"]));
            // The request can reach the stand-in before the frame ends, where the closed popup goes.
            App.Run(() => !popup, "the popup closed");
        }

        [Fact]
        public void AnExpiredAccountsPopupSaysWhyAndItsButtonLeadsToMyAccount()
        {
            ServerStandIn server = App.Boot();
            // Only the login answer's location is changed to LOCATION_OUT_OF_TIME, so the homepage
            // still loads and the expired state shows on the avatar tap.
            server.SetAnswer("api/member_login", Answer("member_login").Replace("LOCATION_STUDENT_HOME", "LOCATION_OUT_OF_TIME"));
            App.GoToLoginPage();
            App.Login("kid@example.test", "secret");
            App.RunTo("StudentHomepageMain");
            // The listener is created after the homepage is reached, so only the scenes asked for
            // after the tap are recorded.
            var asked = Asked();
            App.Tap(App.Find("AvatarButton").gameObject);
            // The generic popup is looked up by its GameObject name, including Unity's (Clone)
            // suffix, because the test finds it by name.
            App.Run(() => GameObject.Find("Popup_Generic1button(Clone)") != null && !WindowsManager.instance.popupIsLoading, "the subscription popup");
            Window popup = GameObject.Find("Popup_Generic1button(Clone)").GetComponent<Window>();
            string Text(string name) => popup.GetComponentsInChildren<TextMeshProUGUI>().First(t => t.name == name).text;
            Assert.Equal(("Your learning-app.example subscription has expired.", "Learn More"), (Text("title"), Text("label_0")));
            Press(popup, "CTAButton");
            // The CTA asks for MyAccount and closes the popup. AboutMe, which must not be asked
            // for, is checked next.
            App.Run(() => asked.Contains("MyAccount") && !popup, "my account");
            Assert.DoesNotContain("AboutMe", asked);
        }

        [Fact]
        public void TheServersShoppingPromoIsAnnouncedAndItsButtonGoesToThePlaza()
        {
            ServerStandIn server = App.StartAsStudent();
            server.SetAnswer("api/member_revalidate", Answer("member_revalidate").Replace("\"popup\": \"\"", "\"popup\": \"message_popup_shopping_promo\""));
            // The asset answer gives the shopping plaza's two audio entries.
            server.SetAnswer("api/unity_get_assets", "{ \"success\": true, \"payload\": { \"asset_info\": { \"shopping_plaza_audio\": { \"check_out_whats_new_shopping\": \"audio/promo.mp3\", \"go_shopping\": \"audio/go.mp3\" } } } }");
            var asked = Asked();
            // The session is validated again (the page's refresh): its popup value is the promotion.
            RefreshUserInfo();
            AnnouncementPopup popup = Open<AnnouncementPopup>();
            // The popup reports the promotion to the server while it is shown, before any button
            // is pressed.
            App.Run(() => server.Requests.Any(r => r.Path == "api/popup_respond_shopping_promo"), "the promotion's response");
            Press(popup, "GotoButton");
            App.Run(() => asked.Contains("/html5/abc/sitemap/shopplaza") && !popup, "the plaza");
        }

        /// <summary>Logs in an account whose go-to is <paramref name="location"/>; the unavailable popup's message.</summary>
        static string LoginToUnavailable(string location)
        {
            // Only the login's location is replaced; the rest of the stored answer stays as it is.
            App.Boot().SetAnswer("api/member_login", Answer("member_login").Replace("LOCATION_STUDENT_HOME", location));
            App.GoToLoginPage();
            App.Login("kid@example.test", "secret");
            // Open waits for the unavailable popup, and the returned text comes from its child
            // named message.
            return Open<FeatureUnavailablePopup>().GetComponentsInChildren<TextMeshProUGUI>().First(t => t.name == "message").text;
        }

        [Fact]
        public void AnAccountWhoseHomeIsNotOnThisDeviceGetsTheMessageInsteadOfAPage()
        {
            Assert.StartsWith("Your account is temporarily unavailable on this device", LoginToUnavailable("LOCATION_LIBRARY_REGPATH"));
            // The library registration location leaves the app off the student homepage.
            Assert.NotEqual("StudentHomepageMain", App.Scene);
        }

        [Fact]
        public void ATeacherWhoseOnboardingIsIncompleteIsToldToFinishItAndStaysLoggedOut()
        {
            Assert.StartsWith("Please use a desktop or laptop computer to complete your teacher onboarding", LoginToUnavailable("LOCATION_TEACHER_REGPATH"));
            // Thirty frames pass, so any later scene change would show before the checks.
            EngineLoop.RunFrames(30);
            Assert.Equal("LoginPage", App.Scene);
            // An empty stored token means no session was kept for the teacher.
            Assert.Equal("", PlayerPrefs.GetString(CYDAVIK.AppSession.V1.AppSessionManager.TOKEN_PLAYER_PREFS, ""));
        }

        [Fact]
        public void WhenTheParentDisallowsTheLanguageSwitchTheChildIsSentToTheParentsSettingsBehindThePassword()
        {
            ServerStandIn server = App.Boot();
            // The replacement relies on the stored answer spelling the value exactly as
            // "\"allow_lang_toggle\": true".
            server.SetAnswer("api/parent_get_user_settings", Answer("parent_get_user_settings").Replace("\"allow_lang_toggle\": true", "\"allow_lang_toggle\": false"));
            App.GoToLoginPage();
            App.Login("kid@example.test", "secret");
            App.RunTo("StudentHomepageMain");
            // The tap waits until the master user's settings, with the replaced value, have
            // arrived.
            App.Run(() => UserDataManager.instance.CurrentMasterUserSettings != null, "the settings");
            App.Tap(App.Find("OptionsButton").gameObject);
            App.Run(() => UnityEngine.Object.FindObjectsOfType<Transform>().Any(t => t.name == "LanguageButton_US"), "the options panel");
            App.Tap(App.Find("LanguageButton_US").gameObject);
            LanguageTogglePopup popup = Open<LanguageTogglePopup>();
            Press(popup, "ParentSettingsButton");
            App.Run(() => UnityEngine.Object.FindObjectOfType<PasswordPopUpWindow>() != null, "the parent password");
            // Opening the parent password popup leaves the language as en_US, so the switch did
            // not happen.
            Assert.Equal(Language.en_US, TranslationManager.instance.currentLanguage);
        }

        [Fact]
        public void TheServersPathUpgradeLetsTheChildPickALevelAndJumpsThePathThere()
        {
            ServerStandIn server = App.StartAsStudent();
            // A revalidation answer whose popup value is popup_cn_path_upgrade opens the level
            // picker on the next refresh.
            server.SetAnswer("api/member_revalidate", Answer("member_revalidate").Replace("\"popup\": \"\"", "\"popup\": \"popup_cn_path_upgrade\""));
            var asked = Asked();
            RefreshUserInfo();
            LevelSelectionPopup popup = Open<LevelSelectionPopup>();
            // A level's confirm button shows once its toggle is on.
            Assert.DoesNotContain(popup.GetComponentsInChildren<Button>(), b => b.name == "Level2Button");
            App.Tap(popup.GetComponentsInChildren<Toggle>().First(t => t.name == "Level2Toggle").gameObject);
            Press(popup, "Level2Button");
            App.Run(() => asked.Contains("/html5/abc/path_section"), "the path");
            // The picked level goes to api/user_jump_to_path_level as [2], and the path section is
            // asked for.
            Assert.Equal("[2]", server.Requests.Last(r => r.Path == "api/user_jump_to_path_level").Form["arguments"]);
        }

        [Fact]
        public void TheJustForMeMessagePlaysItsAudioOncePerMember()
        {
            ServerStandIn server = App.StartAsStudent();
            server.SetAnswer("api/member_revalidate", Answer("member_revalidate").Replace("\"popup\": \"\"", "\"popup\": \"message_just_for_me\""));
            int shown = 0;
            // Counts the messages sent with the AnnouncementPopup style from here on. After two
            // refreshes the count must still be one.
            Transmitter.instance.AddListener<ShowMessageSC>(c => { if (c.windowStyle == "AnnouncementPopup") shown++; });
            RefreshUserInfo();
            CloseButtonPopup popup = Open<CloseButtonPopup>();
            // The message's audio is requested from a path ending in
            // Popup/MESSAGE_JUST_FOR_ME.mp3.
            App.Run(() => server.Requests.Any(r => r.Path.EndsWith("Popup/MESSAGE_JUST_FOR_ME.mp3")), "the message's audio");
            Press(popup, "CloseButton");
            // The second refresh is awaited through the revalidation count, then ten more frames
            // pass, so a second showing would be counted.
            int validations = server.Requests.Count(r => r.Path == "api/member_revalidate");
            RefreshUserInfo();
            App.Run(() => server.Requests.Count(r => r.Path == "api/member_revalidate") > validations, "the next validation");
            EngineLoop.RunFrames(10);
            Assert.Equal(1, shown);
        }

        [Fact]
        public void TheServersLevelAnnouncementIsRecordedAndItsButtonGoesToTheLearningPath()
        {
            ServerStandIn server = App.StartAsStudent();
            server.SetAnswer("api/member_revalidate", Answer("member_revalidate").Replace("\"popup\": \"\"", "\"popup\": \"cn_path_upgrade_level1\""));
            var asked = Asked();
            RefreshUserInfo();
            NewLevelAnnouncement popup = Open<NewLevelAnnouncement>();
            App.Run(() => server.Requests.Any(r => r.Path == "api/popup_response"), "the announcement's response");
            // The announcement is recorded as china_level_1 with an empty object.
            Assert.Equal("[\"china_level_1\",{}]", server.Requests.Last(r => r.Path == "api/popup_response").Form["arguments"]);
            Press(popup, "CTAButtonRight");
            // The right-hand CTA asks for the scene held by NewLevelAnnouncement.SCENE_URL and
            // closes the popup.
            App.Run(() => asked.Contains(NewLevelAnnouncement.SCENE_URL) && !popup, "the learning path");
        }

        [Fact]
        public void AnEndedSubscriptionsMembershipCheckLeadsOnlineToTheExpiredAccountsPopup()
        {
            ServerStandIn server = App.StartAsStudent();
            var doc = Newtonsoft.Json.Linq.JObject.Parse(Answer("member_revalidate").Replace("LOCATION_STUDENT_HOME", "LOCATION_OUT_OF_TIME"));
            // The subscription's end is set to 30 days before now, as Unix seconds, on top of the
            // out-of-time location.
            doc["payload"]["subscription_info"]["current_subscription_ends_timestamp"] = DateTimeOffset.UtcNow.AddDays(-30).ToUnixTimeSeconds();
            server.SetAnswer("api/member_revalidate", doc.ToString());
            // The offline home (the offline warning's offline button) holds the services; a reconnect restores the session.
            CYDAVIK.Core.ConnectivityManager.ConnectivityManager.Instance.OnConnectivityEvent("false");
            Press(Open<OfflineWarningPopup>(), "OfflineButton");
            App.RunTo("OfflineExperience_2");
            int expired = 0;
            // Registered before the reconnect, so an expired popup shown at any point after coming
            // back online is counted.
            Transmitter.instance.AddListener<ShowMessageSC>(c => { if (c.windowStyle == "Popup_Generic1button") expired++; });
            CYDAVIK.Core.ConnectivityManager.ConnectivityManager.Instance.OnConnectivityEvent("true");
            // Reconnecting on the offline home opens PopupManager's membership verification popup.
            App.Run(() => PopupManager.Instance.GetActivePopupOfType(AppPopups.MEMBERSHIPVERIFICATIONPOPUP) != null, "the membership check");
            // Its OK button closes it; online, the expired account's popup follows.
            Press(PopupManager.Instance.GetActivePopupOfType(AppPopups.MEMBERSHIPVERIFICATIONPOPUP), "OkButton");
            // Exactly one expired-account popup follows the OK press.
            App.Run(() => expired == 1, "the expired account's popup");
        }

        /// <summary>The child swipes the open age gate's handle <paramref name="pixels"/> to the right of its start.</summary>
        static AgeGatePopup SwipeAcross(float pixels)
        {
            // Open waits for the gate, so callers can open it by any route before calling this.
            AgeGatePopup gate = Open<AgeGatePopup>();
            GameObject hitBox = App.Child(gate.transform, "Content/UIPanel/SwipeBackgroundHitBox");
            // The finger starts in the panel's middle (moved right past the shell's nav bar where the shell shows).
            var from = new Vector2(Screen.width / 2f + App.Child(gate.transform, "Content/UIPanel").transform.localPosition.x, Screen.height / 2f);
            // The drag goes through the swipe hit box, then two frames let the gate act on it.
            App.Drag(hitBox, from, from + new Vector2(pixels, 0));
            EngineLoop.RunFrames(2);
            return gate;
        }

        /// <summary>The page asks for the age gate; the child swipes it <paramref name="pixels"/> across.</summary>
        static AgeGatePopup SwipeTheAgeGate(float pixels)
        {
            App.Boot();
            App.Run(App.OnNonMemberPage, "the non-member page");
            // The page names its callback; passing the gate runs that name followed by "()" in the
            // webview.
            PageCalls("{\"action\":\"displayAgeGate\",\"callback\":\"onGatePassed\"}");
            return SwipeAcross(pixels);
        }

        /// <summary>
        /// True only when the webview has evaluated exactly "onGatePassed()".
        /// </summary>
        static bool GatePassed() => CYDAVIK.DalneTia.Webview.UnityWebviewController.instance.m_Webview.EvaluatedJavaScript.Any(js => js == "onGatePassed()");

        [Fact]
        public void ASwipeAcrossTheAgeGateCallsThePageBack()
        {
            // A 90-pixel swipe passes and closes the gate. The 70-pixel test below leaves it open,
            // so the gate's threshold lies between 70 and 90 pixels.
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
    
        /// <summary>The music video app's popup (its opener, which no page calls yet): confirm asks for the age gate, and only a
        /// swipe across it launches the app.</summary>
        [Fact]
        public void TheMusicVideoAppPopupLaunchesTheAppOnlyPastTheAgeGate()
        {
            App.StartAsStudent();
            // The launch is seen only as this log message. It must be absent after Confirm and
            // appear once after the swipe.
            var launched = App.Logged((message, type) => message.Contains("Launch the things"));
            // Called straight on WindowsManager, because no page opens this popup.
            WindowsManager.instance.OpenMusicVideoAppPopup();
            Press(Open<MusicVideoAppPopup>(), "ConfirmButton");
            // Two frames after Confirm would let a launch happen before the gate.
            EngineLoop.RunFrames(2);
            Assert.Empty(launched);
            SwipeAcross(90);
            Assert.Single(launched);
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
            // Requests are counted from here, so the assert below only looks at those made after
            // the online popup opened.
            int requests = server.Requests.Count;
            var asked = new System.Collections.Generic.List<string>();
            // The scenes are recorded as Asked does, created here after the warning popups.
            Transmitter.instance.AddListener<NavigationEventRequestedSC>(c => asked.Add(c.m_scene));
            Press(online, "ReturnToOnlineButton");
            App.Run(() => !online && asked.Contains("StudentHomepageMain"), "the session back online");
            // Returning online revalidates the session as well as asking for the homepage.
            Assert.Contains(server.Requests.Skip(requests), r => r.Path == "api/member_revalidate");
        }
    
        [Fact]
        public void TheServersRatePopupRecordsTheRatingAndSendsToTheStoreOnlyPastTheAgeGate()
        {
            ServerStandIn server = App.StartAsStudent();
            server.SetAnswer("api/member_revalidate", Answer("member_revalidate")
                .Replace("\"popup\": \"\"", "\"popup\": \"message_popup_rate\""));
            // The session is validated again (the page's refresh): its popup value is the rating.
            RefreshUserInfo();
            // RateButton records the rating right away as the rateapp response, with rated 1 and
            // noshow 1.
            RateAppPopup rate = Open<RateAppPopup>();
            Press(rate, "RateButton");
            App.Run(() => server.Requests.Any(r => r.Path == "api/popup_response"), "the rating");
            Newtonsoft.Json.Linq.JArray args = Newtonsoft.Json.Linq.JArray.Parse(server.Requests.Last(r => r.Path == "api/popup_response").Form["arguments"]);
            Assert.Equal(("rateapp", 1, 1), ((string)args[0], (int)args[1]["rated"], (int)args[1]["noshow"]));
            // No URL is opened before the age gate is passed.
            Assert.Null(Application.lastOpenedURL);
            SwipeAcross(90);
            // Only after the 90-pixel swipe is the URL for the build's store opened.
            Assert.Equal(AppData.StoreURL[AppData.Store], Application.lastOpenedURL);
        }
    
        /// <summary>The scenes the app asks for from now on.</summary>
        static System.Collections.Generic.List<string> Asked()
        {
            // The list fills as navigation events arrive, so callers read it after the events they
            // expect.
            var asked = new System.Collections.Generic.List<string>();
            Transmitter.instance.AddListener<NavigationEventRequestedSC>(c => asked.Add(c.m_scene));
            return asked;
        }

        [Fact]
        public void ANewSessionChangesToTheAccountMasterAndGoesWhereTheServerSays()
        {
            // A library's account: the nav bar's new-session button (shown on a 16:9 screen) in place of change-user.
            Screen.SetResolution(1280, 720, true);
            ServerStandIn server = App.Boot();
            foreach (string api in new[] { "member_login", "member_revalidate" })
                server.SetAnswer("api/" + api, Answer(api).Replace("\"master_account_account_type_group\": \"parent\"", "\"master_account_account_type_group\": \"library\""));
            App.GoToLoginPage();
            App.Login("library@example.test", "secret");
            App.RunTo("StudentHomepageMain");
            App.Tap(App.Find("NewSessionButton").gameObject);
            StartNewSessionConfirmationWindow popup = Open<StartNewSessionConfirmationWindow>();
            // Recording starts after the confirmation opened, so only the scenes asked for after
            // Confirm are counted.
            var asked = Asked();
            Press(popup, "ConfirmButton");
            App.Run(() => asked.Count > 0 && !popup, "the new session");
            Assert.Equal("[\"1000\",\"\"]", server.Requests.Last(r => r.Path == "api/user_change").Form["arguments"]);
            // The last scene asked for is the user's go-to location as UserDataManager holds it
            // after the change.
            Assert.Equal(UserDataManager.instance.GetUserGoToLocation(), asked.Last());
        }

        [Fact]
        public void ATeachersChangeUserEndsTheSessionThroughTeacherChange()
        {
            Screen.SetResolution(1280, 720, true);
            ServerStandIn server = App.Boot();
            // Only the login answer is turned into a teacher's. The change-user button then opens
            // the teacher's logout confirmation.
            server.SetAnswer("api/member_login", Answer("member_login")
                .Replace("\"master_account_account_type_group\": \"parent\"", "\"master_account_account_type_group\": \"teacher\""));
            App.GoToLoginPage();
            App.Login("teacher@example.test", "secret");
            App.RunTo("StudentHomepageMain");
            App.Tap(App.Find("ChangeUserButton").gameObject);
            TeacherLogoutConfirmationWindow popup = Open<TeacherLogoutConfirmationWindow>();
            EngineLoop.RunFrames(2);
            // Two frames after opening, the text shows the END_SESSION_TEXT constant.
            Assert.Equal(TeacherLogoutConfirmationWindow.END_SESSION_TEXT, popup.GetComponentInChildren<TextMeshProUGUI>().text);
            var asked = Asked();
            Press(popup, "ConfirmButton");
            // The wait needs user ID 2001, a navigation request, and the closed popup together.
            App.Run(() => UserDataManager.instance.GetUserID() == "2001" && asked.Count > 0 && !popup, "the teacher's session ended");
            // The request goes to api/teacher_change with ["1000",""].
            Assert.Equal("[\"1000\",\"\"]", server.Requests.Last(r => r.Path == "api/teacher_change").Form["arguments"]);
        }

        [Fact]
        public void BackWithNothingLeftToGoBackToAsksToEndTheSessionAndConfirmingQuits()
        {
            App.StartAsStudent();
            // The device's back button on the homepage, the first page after login.
            App.Back();
            EndSessionConfirmationWindow popup = Open<EndSessionConfirmationWindow>();
            // The text is the LOG_OUT_TEXT constant of TeacherLogoutConfirmationWindow.
            Assert.Equal(TeacherLogoutConfirmationWindow.LOG_OUT_TEXT, popup.GetComponentInChildren<TextMeshProUGUI>().text);
            // Quitting begins only with the confirm press.
            Assert.False(Application.isQuitting);
            Press(popup, "ConfirmButton");
            Assert.True(Application.isQuitting);
        }
    }
}
