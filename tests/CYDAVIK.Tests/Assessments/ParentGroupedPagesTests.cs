/*
 * Drives the parent dashboard's customer support, how-to video, my account, settings,
 * select-child, PayPal billing and FAQ scenes through the engine loop and checks what taps on them
 * produce. Each test opens a scene with ParentDashboardTests.OpenParentPage, which can take
 * scripted answers as name and JSON pairs and returns a ServerStandIn whose recorded Requests the
 * test inspects. The test then waits with App.Run until the needed buttons carry a
 * PointerEventHandler or report ready. It registers Transmitter listeners that collect webview
 * URLs, navigation scenes or loaded pages, taps, and asserts on those lists. Listeners are added
 * only once the page is up, so events from opening it are not counted.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Core.Localization.LinguaFranca.Runtime;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Core.V1.Scenes;
using CYDAVIK.DalneTia.Models.Parent;
using CYDAVIK.ParentDashboard.V1;
using Server;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace CYDAVIK.Tests.Assessments
{
    /// <summary>The parent scenes whose loader is a GroupedPagesLoader, with the page list the scene gives it.</summary>
    public class ParentGroupedPagesTests : System.IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for every test and disposes it afterward, so resetting
        /// EngineLoop in both places starts each test on a fresh loop and leaves a fresh one for
        /// the next.
        /// </summary>
        public ParentGroupedPagesTests() { EngineLoop.Reset(); }
        public void Dispose() => EngineLoop.Reset();

        [Fact]
        public void CustomerSupportOpensContactUsWhichBackClosesAndTheFaqs()
        {
            ParentDashboardTests.OpenParentPage("ParentCustomerSupport");
            // The test waits for the FAQ button as well as the page component, because it taps FAQ
            // at the end and the page can exist before its grouped buttons are usable.
            App.Run(() => Object.FindObjectOfType<ParentCustomerSupportPage>() != null && ParentDashboardTests.Ready("FAQ"), "the customer support page");
            var urls = new List<string>();
            var scenes = new List<string>();
            Transmitter.instance.AddListener<LoadWebviewPopupSC>(c => urls.Add(c.popupUrl));
            // From here the scenes list must stay empty through the contact-us popup and the back
            // press; the final assert expects the FAQ tap to be its only entry.
            Transmitter.instance.AddListener<NavigationEventRequestedSC>(c => scenes.Add(c.m_scene));
            ParentDashboardTests.TapWhenReady("ContactUsButton");
            App.Run(() => urls.Count > 0, "the contact us page");
            // Only the first captured popup URL is checked, so a second popup raised by the same
            // tap would not fail this assert.
            Assert.StartsWith("/html5/customer_support?no_frame=1", urls[0]);
            ParentDashboardTests.PageLoads("/html5/customer_support?");
            // The page has no close button of its own: the device's back closes it, and the customer support page stays.
            App.Back();
            // The popup counts as closed once the webview loader has no child objects; the 30
            // frames that follow give a late scene change time to happen before the scene name is
            // checked.
            App.Run(() => ParentWebviewPopupLoader.instance.transform.childCount == 0, "the contact us page closed");
            EngineLoop.RunFrames(30);
            Assert.Equal("ParentCustomerSupport", App.Scene);
            // A ready contact-us button shows that the page can still be used after the popup
            // closed, not merely that the scene name is unchanged.
            Assert.True(ParentDashboardTests.Ready("ContactUsButton"));
            ParentDashboardTests.TapWhenReady("FAQ");
            Assert.Equal(new[] { "ParentFAQs" }, scenes);
        }

        [Fact]
        public void InTheChineseMarketContactUsOpensThatMarketsPage()
        {
            // App.BootCN starts the app in the Chinese market, and the empty array means no
            // scripted answers; here only the page component is awaited, because just the
            // contact-us button is tapped.
            ParentDashboardTests.OpenParentPage(App.BootCN, "ParentCustomerSupport", new string[0]);
            App.Run(() => Object.FindObjectOfType<ParentCustomerSupportPage>() != null, "the customer support page");
            var urls = new List<string>();
            Transmitter.instance.AddListener<LoadWebviewPopupSC>(c => urls.Add(c.popupUrl));
            ParentDashboardTests.TapWhenReady("ContactUsButton");
            App.Run(() => urls.Count > 0, "the contact us page");
            // This market's URL uses a different page path, no_frame=0 and a parent_lang
            // parameter, which sets it apart from the no_frame=1 URL in the first test.
            Assert.StartsWith("/html5/customer_support_zhs?no_frame=0&parent_lang=", urls[0]);
            ParentDashboardTests.PageLoads("/html5/customer_support_zhs?");
        }

        [Fact]
        public void AHowToVideoPlaysFromTheCdnOnThePlayerPage()
        {
            // The server is kept so its Url can be checked as the prefix of the video's file name.
            ServerStandIn server = ParentDashboardTests.OpenParentPage("ParentCustomerSupport");
            App.Run(() => ParentDashboardTests.Ready("AddingAChild"), "the customer support page");
            ParentDashboardTests.TapWhenReady("HowToVideos");
            // The how-to page's CanvasGroup must already be at full alpha right after the tap,
            // with no frames run in between.
            Assert.Equal(1f, Object.FindObjectOfType<ParentHowToVideosPage>().GetComponent<CanvasGroup>().alpha);
            // The video's picture from the CDN (the stand-in's 2 x 2 picture).
            App.Run(() => App.Find("AddingAChild").GetComponentsInChildren<Image>().Any(i => i.sprite != null && i.sprite.texture != null && i.sprite.texture.width == 2), "the video's picture");
            ParentDashboardTests.TapWhenReady("AddingAChild");
            var player = Object.FindObjectOfType<ParentHowToVideoPlayerPage>();
            Assert.Equal(1f, player.GetComponent<CanvasGroup>().alpha);
            // m_strFileName holds the full URL, so the two asserts together require the server's
            // base URL followed by the how-to video path.
            string video = player.GetComponentInChildren<MediaPlayerCtrl>().m_strFileName;
            Assert.StartsWith(server.Url, video);
            Assert.EndsWith("/videos/how_to/adding_a_child.mp4", video);
            // The player shows the video's length once it is ready.
            App.Run(() => App.Find<TMPro.TextMeshProUGUI>("TotalLength").text == "00:10", "the video's length");
        }

        /// <summary>
        /// A successful subscription answer for a credit-card payer with opt-out off and no
        /// assessments; the iTunes test derives its answer by replacing "credit_card", so that
        /// token must stay in the string.
        /// </summary>
        internal const string CardPayer = "{ \"success\": true, \"payload\": { \"subscription_info\": { \"current_payment_type\": \"credit_card\", \"opt_out\": false, " +
            "\"opt_out_available\": false }, \"assessment_info\": [] } }";

        /// <summary>
        /// Transform.Find returns null for a path that does not exist, so a renamed button or panel
        /// makes callers fail with a NullReferenceException instead of a clear assert.
        /// </summary>
        internal static Transform MyAccount(string path) =>
            Object.FindObjectOfType<ParentMyAccountPage>().transform.Find("Content/UIPanel/CenterPanel/GridPanelScrollView/Viewport/GroupedPageButton/" + path);

        internal static List<string> OpenMyAccount(string subscription)
        {
            // Scripted answers follow the scene name in pairs; the 3 given to Build matches the
            // "3" the billing badge test waits for.
            ParentDashboardTests.OpenParentPage("ParentMyAccount", "parent_get_subscription_info", subscription, "homepage_build_parent", ParentDashboardTests.Build(3, 0));
            // Billing having a PointerEventHandler is taken as the sign that the grouped buttons
            // can be tapped.
            App.Run(() => Object.FindObjectOfType<ParentMyAccountPage>() != null && MyAccount("Billing").GetComponent<PointerEventHandler>() != null, "my account");
            var scenes = new List<string>();
            // The listener goes on before the 20 frames, so a navigation raised while the page
            // settles is recorded and fails the tests that expect an empty or one-entry list.
            Transmitter.instance.AddListener<NavigationEventRequestedSC>(c => scenes.Add(c.m_scene));
            EngineLoop.RunFrames(20);
            return scenes;
        }

        [Fact]
        public void MyAccountShowsTheBillingBadgeAndSendsACardPayerToBilling()
        {
            List<string> scenes = OpenMyAccount(CardPayer);
            App.Run(() => MyAccount("Billing/NotificationIcon/Image/number").GetComponent<TMPro.TextMeshProUGUI>().text == "3", "the billing badge");
            // A card payer has the cancellation policy hidden; the iTunes test expects it shown.
            App.Run(() => !MyAccount("CancellationPolicy").gameObject.activeSelf, "the cancellation policy hidden");
            ParentDashboardTests.Tap(MyAccount("Billing"));
            // Tap runs the handler at once, so the navigation is checked without waiting.
            Assert.Equal(new[] { "ParentDashMyAccountBilling" }, scenes);
        }

        [Fact]
        public void AnITunesPayerGetsTheCancellationPolicyAndTheITunesBillingPopup()
        {
            // With "itunes" as the payment type, Billing opens a popup instead of changing scene,
            // which is why scenes must stay empty.
            List<string> scenes = OpenMyAccount(CardPayer.Replace("credit_card", "itunes"));
            App.Run(() => MyAccount("CancellationPolicy").gameObject.activeSelf, "the cancellation policy");
            ParentDashboardTests.Tap(MyAccount("Billing"));
            // The popup is found by name prefix, because an instantiated object's name can carry a
            // suffix.
            App.Run(() => Object.FindObjectsOfType<Transform>().Any(t => t.name.StartsWith("MyAccount_Billing_Itunes_Tablet")), "the iTunes billing popup");
            Assert.Empty(scenes);
        }

        [Fact]
        public void MyAccountsTermsAndPrivacyPolicyOpenTheirPagesAndItsToggleSwitchesTheLanguage()
        {
            List<string> scenes = OpenMyAccount(CardPayer);
            var urls = new List<string>();
            Transmitter.instance.AddListener<LoadWebviewPopupSC>(c => urls.Add(c.popupUrl));
            // Each pair is a button and the URL prefix its page must have; urls.Last() checks the
            // newest popup, and each page is closed before the next button is tapped.
            foreach ((string button, string page) in new[] { ("TermsAndConditions", "/html5/tandc?"), ("PrivacyPolicy", "/html5/privacy?") })
            {
                ParentDashboardTests.Tap(MyAccount(button));
                ParentDashboardTests.PageLoads(page);
                Assert.StartsWith(page, urls.Last());
                // The device's back closes the page; my account stays.
                App.Back();
                App.Run(() => ParentWebviewPopupLoader.instance.transform.childCount == 0, "the page " + page + " closed");
            }
            // The language toggle sits outside the grouped buttons, so it is found from the page
            // root instead of through MyAccount.
            ParentDashboardTests.Tap(Object.FindObjectOfType<ParentMyAccountPage>().transform.Find("Content/UIPanel/ButtonWithParameters/LanguageToggle"));
            // The language is checked straight after the tap, so the toggle must change it
            // synchronously.
            Assert.Equal(CYDAVIK.Core.V1.Utils.Language.es_US, TranslationManager.instance.currentLanguage_parent_dashboard);
            EngineLoop.RunFrames(30);
            Assert.Empty(scenes);
            Assert.Equal("ParentMyAccount", App.Scene);
        }

        [Fact]
        public void TurningOffTheBackgroundMusicSavesItForTheChild()
        {
            ServerStandIn server = ParentDashboardTests.OpenParentPage("ParentSettings");
            App.Run(() => Object.FindObjectOfType<ParentSettingsAudioPage>() != null
                && App.Find("BackgroundMusicButton").GetComponent<PointerEventHandler>() != null, "the audio settings");
            // The controller is fetched once and read again after the tap, so its ToggleState must
            // flip on this same component.
            var music = App.Find("BackgroundMusicButton").GetComponent<ToggleButtonAnimatorController>();
            // The child's settings play the background music.
            App.Run(() => music.ToggleState == ToggleButtonAnimatorController.ToggleStateValues.On, "the music toggle on");
            EngineLoop.RunFrames(20);
            ParentDashboardTests.Tap(App.Find("BackgroundMusicButton"));
            // Only the first parent_set_user_settings request is examined, so an extra save after
            // it would not fail the test.
            App.Run(() => server.Requests.Any(r => r.Path == "api/parent_set_user_settings"), "the saved setting");
            Assert.Equal(ToggleButtonAnimatorController.ToggleStateValues.Off, music.ToggleState);
            // The saved arguments hold the member id and only the changed key, with no other
            // settings of the child.
            Assert.Equal("[[{\"member_id\":1001,\"audio_no_background_music\":true}]]", server.Requests.First(r => r.Path == "api/parent_set_user_settings").Form["arguments"]);
        }

        [Fact]
        public void TurningOffTheBackgroundMusicLeavesTheChildsPermissions()
        {
            // Here the save's answer reports music off while both permissions stay true; the test
            // then checks that the local settings took the answer without losing those
            // permissions.
            ServerStandIn server = ParentDashboardTests.OpenParentPage("ParentSettings", "parent_set_user_settings", "{ \"success\": true, \"payload\": { \"user_settings\": [ " +
                "{ \"member_id\": \"1001\", \"allow_lang_toggle\": true, \"allow_spend_tickets\": true, \"audio_no_background_music\": true, \"audio_ticket_effects\": false } ] } }");
            App.Run(() => Object.FindObjectOfType<ParentSettingsAudioPage>() != null
                && App.Find("BackgroundMusicButton").GetComponent<ToggleButtonAnimatorController>().ToggleState == ToggleButtonAnimatorController.ToggleStateValues.On, "the audio settings");
            EngineLoop.RunFrames(20);
            ParentDashboardTests.Tap(App.Find("BackgroundMusicButton"));
            App.Run(() => server.Requests.Any(r => r.Path == "api/parent_set_user_settings"), "the saved setting");
            EngineLoop.RunFrames(20);
            // Read after 20 more frames so the save's answer has had time to reach
            // CurrentMasterUserSettings.
            var child = CYDAVIK.DalneTia.UserData.UserDataManager.instance.CurrentMasterUserSettings;
            Assert.True(child.audioNoBackgroundMusic);
            Assert.True(child.allowSpendTickets && child.allowLangToggle);
        }

        [Fact]
        public void ForbiddingTicketSpendingSavesItForTheChild()
        {
            ServerStandIn server = ParentDashboardTests.OpenParentPage("ParentSettings");
            App.Run(() => Object.FindObjectOfType<ParentSettingsPermissionsPage>() != null
                && App.Find("SpendingTicketsButton").GetComponent<PointerEventHandler>() != null, "the permissions");
            var spending = App.Find("SpendingTicketsButton").GetComponent<ToggleButtonAnimatorController>();
            // The child's settings allow spending tickets.
            App.Run(() => spending.ToggleState == ToggleButtonAnimatorController.ToggleStateValues.On, "the spending toggle on");
            EngineLoop.RunFrames(20);
            ParentDashboardTests.Tap(App.Find("SpendingTicketsButton"));
            App.Run(() => server.Requests.Any(r => r.Path == "api/parent_set_user_settings"), "the saved permission");
            // Only allow_spend_tickets is sent for the child, and as false.
            Assert.Equal("[[{\"member_id\":1001,\"allow_spend_tickets\":false}]]", server.Requests.First(r => r.Path == "api/parent_set_user_settings").Form["arguments"]);
        }

        [Fact]
        public void ForAllChildrenTheMusicIsAskedFirstThenSavedForEachChild()
        {
            ServerStandIn server = ParentDashboardTests.OpenParentPage("ParentSelectChildPage");
            App.Run(() => Object.FindObjectsOfType<ChildCard>().Any(c => c.AccountId == ChildCard.AllUsersAccountId), "the all users card");
            EngineLoop.RunFrames(10);
            // The all-users card puts the settings into a mode where a change applies to every
            // child, so the music toggle asks first.
            App.Tap(Object.FindObjectsOfType<ChildCard>().Single(c => c.AccountId == ChildCard.AllUsersAccountId).GetButton().gameObject);
            App.RunTo("ParentSettings");
            App.Run(() => Object.FindObjectOfType<ParentSettingsAudioPage>() != null
                && App.Find("BackgroundMusicButton").GetComponent<PointerEventHandler>() != null, "the audio settings");
            EngineLoop.RunFrames(20);
            ParentDashboardTests.Tap(App.Find("BackgroundMusicButton"));
            App.Run(() => Object.FindObjectOfType<ParentSettingAllUserConfirmationPopup>() != null, "the confirmation");
            // At the moment the popup shows, nothing has been saved yet.
            Assert.DoesNotContain(server.Requests, r => r.Path == "api/parent_set_user_settings");
            App.Tap(App.Child(Object.FindObjectOfType<ParentSettingAllUserConfirmationPopup>().transform, "Content/UIPanel/Footer_button/ConfirmButton"));
            // After confirming, exactly two saves are expected, one for each child in the default
            // family.
            App.Run(() => server.Requests.Count(r => r.Path == "api/parent_set_user_settings") == 2, "a save for each child");
            // The first 20 characters of each argument string run up to the comma after the member
            // id; sorting makes the check independent of request order.
            Assert.Equal(new[] { "[[{\"member_id\":1001,", "[[{\"member_id\":1002," }, server.Requests.Where(r => r.Path == "api/parent_set_user_settings")
                .Select(r => r.Form["arguments"].Substring(0, 20)).OrderBy(a => a).ToArray());
        }

        [Fact]
        public void PayingByPayPalOpensThePayPalSiteWithTheServersHash()
        {
            // The billing answer carries the type paypal and the hash h42, and the webview URL
            // must be built from that hash.
            ServerStandIn server = ParentDashboardTests.OpenParentPage("ParentDashMyAccountBilling",
                "parent_update_billing_method", "{ \"success\": true, \"payload\": { \"update\": \"1\", \"type\": \"paypal\", \"hash\": \"h42\" } }");
            App.Run(() => Object.FindObjectOfType<ParentMyAccountBillingPaypalPage>() != null
                && App.Find("PayPalButton").GetComponent<PointerEventHandler>() != null, "the PayPal page");
            var urls = new List<string>();
            Transmitter.instance.AddListener<LoadWebviewPopupSC>(c => urls.Add(c.popupUrl));
            EngineLoop.RunFrames(20);
            ParentDashboardTests.Tap(App.Find("PayPalButton"));
            App.Run(() => urls.Count > 0, "the PayPal site");
            // Single requires exactly one billing-method request, sent with the argument list
            // ["paypal"].
            Assert.Equal("[\"paypal\"]", server.Requests.Single(r => r.Path == "api/parent_update_billing_method").Form["arguments"]);
            Assert.StartsWith("/html5/paypal/h42", urls[0]);
        }

        [Fact]
        public void TheFaqsListTheQuestionsAndAQuestionOpensItsAnswer()
        {
            // The stand-in's two questions.
            ParentDashboardTests.OpenParentPage("ParentFAQs");
            // Waiting for two containers means every question has been built before the texts are
            // read.
            App.Run(() => Object.FindObjectsOfType<FaqContainer>().Length == 2, "the questions");
            string Question(FaqContainer faq) => faq.transform.Find("GroupedPageButton/QuestionButton/TextPanel/Text").GetComponent<TMPro.TextMeshProUGUI>().text;
            // FindObjectsOfType returns objects in no defined order, so the texts are sorted
            // before comparing.
            Assert.Equal(new[] { "How do I add a child?", "How do I change my child's teacher?" }, Object.FindObjectsOfType<FaqContainer>().Select(Question).OrderBy(q => q).ToArray());
            Transform question = Object.FindObjectsOfType<FaqContainer>().Single(f => Question(f) == "How do I add a child?").transform;
            var pages = new List<string>();
            Transmitter.instance.AddListener<LoadPageSC>(c => pages.Add(c.m_page));
            App.Tap(App.Child(question, "GroupedPageButton/QuestionButton"));
            // The question tap publishes LoadPageSC for the container page synchronously, since
            // pages is checked with no wait.
            Assert.Equal(new[] { "ParentFAQsContainer" }, pages);
            Transform answer = Object.FindObjectOfType<ParentFAQsContentPage>().transform;
            Assert.Equal("How do I add a child?", answer.Find("Content/UIPanel/SubHeader/TextPanel/Text").GetComponent<TMPro.TextMeshProUGUI>().text);
            // The answer's scroll content must hold exactly one text object, the answer to the
            // tapped question.
            Assert.Equal(new[] { "Open Select Child and choose Add Child." }, answer.Find("Content/UIPanel/CenterPanel/VerticalPanelScrollView/Viewport/Content")
                .GetComponentsInChildren<TMPro.TextMeshProUGUI>().Select(t => t.text).ToArray());
        }
    }
}
