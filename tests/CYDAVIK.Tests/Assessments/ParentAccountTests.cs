/*
 * Drives the parent account pages through the running app: the membership tile on My Account, the
 * card details and edit form on the billing page, and the billing history popup. Each test resets
 * the engine loop when it is built and disposed. It reaches its page through the shared helpers of
 * the other parent test classes, taps buttons found by hierarchy path, and checks what the pages
 * show and which requests the ServerStandIn received. EditCard is the common path for the card
 * tests: it opens billing, fills and submits the edit form, and leaves the outcome to its caller.
 */
using System.Collections.Generic;
using System.Linq;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.ParentDashboard.V1;
using Server;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace CYDAVIK.Tests.Assessments
{
    /// <summary>My account's membership pages and billing's credit card page with its history.</summary>
    public class ParentAccountTests : System.IDisposable
    {
        public ParentAccountTests() { EngineLoop.Reset(); }
        public void Dispose() => EngineLoop.Reset();

        /// <summary>
        /// Finds the live component of type T and returns its transform, or the child at the
        /// slash-separated path below it; the empty default means the page itself.
        /// </summary>
        static Transform Page<T>(string path = "") where T : Component
        {
            Transform page = Object.FindObjectOfType<T>().transform;
            return path == "" ? page : page.Find(path);
        }

        /// <summary>
        /// Reads the page's CanvasGroup alpha: the tests expect 1 for the page on show and 0 for a
        /// page hidden behind it.
        /// </summary>
        static float Shown<T>() where T : Component => Page<T>().GetComponent<CanvasGroup>().alpha;

        [Fact]
        public void TheMembershipTileShowsTheMembershipPageAndItsBillingButtonOpensBilling()
        {
            List<string> scenes = ParentGroupedPagesTests.OpenMyAccount(ParentGroupedPagesTests.CardPayer);
            // Also waits for the Billing button to carry its PointerEventHandler, so the
            // membership page is loaded and wired before its tile is tapped.
            App.Run(() => Object.FindObjectOfType<ParentMembershipPage>() != null
                && Page<ParentMembershipPage>("Content/UIPanel/CenterPanel/GridPanelScrollView/Viewport/GroupedPageButton/Billing").GetComponent<PointerEventHandler>() != null, "the membership page");
            ParentDashboardTests.Tap(ParentGroupedPagesTests.MyAccount("Membership"));
            // Both alphas change on the tap itself, with no frames run: the membership page shows
            // and My Account hides.
            Assert.Equal(1f, Shown<ParentMembershipPage>());
            Assert.Equal(0f, Shown<ParentMyAccountPage>());
            // Lets the tap rate pass before the next tap, as TapWhenReady does.
            EngineLoop.RunFrames(20);
            ParentDashboardTests.Tap(Page<ParentMembershipPage>("Content/UIPanel/CenterPanel/GridPanelScrollView/Viewport/GroupedPageButton/Billing"));
            // After the Billing tap, the list OpenMyAccount returned must hold the billing scene
            // and nothing else.
            Assert.Equal(new[] { "ParentDashMyAccountBilling" }, scenes);
        }

        [Fact]
        public void AnITunesPayersMembershipTileShowsTheITunesMembershipPage()
        {
            // The same payer with its payment type switched away from credit_card, which makes the
            // tile choose the other membership page.
            ParentGroupedPagesTests.OpenMyAccount(ParentGroupedPagesTests.CardPayer.Replace("credit_card", "itunes"));
            App.Run(() => Object.FindObjectOfType<ParentItunesMembershipPage>() != null, "the iTunes membership page");
            ParentDashboardTests.Tap(ParentGroupedPagesTests.MyAccount("Membership"));
            Assert.Equal(1f, Shown<ParentItunesMembershipPage>());
            // The card membership page stays hidden for this payer.
            Assert.Equal(0f, Shown<ParentMembershipPage>());
        }

        /// <summary>
        /// The billing answer of a card payer; its last four digits, 4242, are what the details
        /// page masks as "**** **** **** 4242".
        /// </summary>
        const string Card = "{ \"success\": true, \"payload\": { \"billing_info\": { \"current_payment_type\": \"credit_card\" }, " +
            "\"credit_card\": { \"cc_name\": \"Ann Lee\", \"cc_last_4\": \"4242\", \"cc_exp_month\": 1, \"cc_exp_year\": 2030, \"cc_zip_code\": \"12345\" } } }";

        /// <summary>
        /// Path prefix of the edit form's rows; each row name and its input path are appended to
        /// it.
        /// </summary>
        const string Edit = "MyAccountBilling_CreditCard_Edit/ScrollRect/Viewport/Content/";

        /// <summary>Billing opened on the card's details, the edit form open and filled (the expiry as the dropdowns show the choice).</summary>
        static ServerStandIn EditCard(string name, params string[] answers)
        {
            // The billing info pair comes first and the caller's endpoint/json pairs follow, so
            // every card test starts from the card above.
            ServerStandIn server = ParentDashboardTests.OpenParentPage("ParentDashMyAccountBilling", new[] { "parent_get_billing_info", Card }.Concat(answers).ToArray());
            App.Run(() => Object.FindObjectOfType<ParentMyAccountBillingCreditCardPage>() != null && Page<ParentMyAccountBillingCreditCardPage>(
                "MyAccountBilling_CreditCard_Details/ButtonWithParameters/Details_Edit_button").GetComponent<PointerEventHandler>() != null, "the credit card page");
            // Waits for the masked number so the details have been filled from the answer before
            // the form is opened.
            App.Run(() => Page<ParentMyAccountBillingCreditCardPage>("MyAccountBilling_CreditCard_Details/ScrollRect/Viewport/Content/CardNumberButton/UserInput/Text")
                .GetComponent<TextMeshProUGUI>().text == "**** **** **** 4242", "the card's number");
            EngineLoop.RunFrames(20);
            ParentDashboardTests.Tap(Page<ParentMyAccountBillingCreditCardPage>("MyAccountBilling_CreditCard_Details/ButtonWithParameters/Details_Edit_button"));
            Assert.True(Page<ParentMyAccountBillingCreditCardPage>("MyAccountBilling_CreditCard_Edit").gameObject.activeSelf);
            // Sets each input's text directly, one value per row; the holder name is the caller's,
            // so a test can make it invalid.
            foreach (var (field, text) in new[] { ("CardNumberButton", "4111111111111111"), ("CardholderNameButton", name), ("CVVButton", "123"), ("BillingZipCodeButton", "90210") })
                Page<ParentMyAccountBillingCreditCardPage>(Edit + field + "/UserInput/TextboxEditPanel/TextBoxEdit").GetComponent<InputField>().text = text;
            foreach (var (dropdown, text) in new[] { ("Month_Dropdown", "12"), ("Year_Dropdown", "2031") })
            {
                // TMP_Dropdown names its list items "Item <index>: <text>", so the option's index
                // is looked up by its text, e.g. an option "12" at index 11 is tapped as "Item 11:
                // 12"; the dropdown itself is tapped first to open that list.
                var choice = Page<ParentMyAccountBillingCreditCardPage>(Edit + "ExpirationDateButton/UserInput/" + dropdown).GetComponent<TMP_Dropdown>();
                App.Tap(choice.gameObject);
                App.Tap(App.Child(choice.transform, "Dropdown List/Item " + choice.options.FindIndex(o => o.text == text) + ": " + text));
            }
            // Lets the tap rate pass after the dropdown taps before Done is tapped.
            EngineLoop.RunFrames(20);
            ParentDashboardTests.Tap(Page<ParentMyAccountBillingCreditCardPage>("MyAccountBilling_CreditCard_Edit/ButtonWithParameters/Edit_Done_button"));
            // Returns right after the Done tap, so callers wait for or check the outcome
            // themselves.
            return server;
        }

        /// <summary>
        /// Whether the card page's child MyAccountBilling_CreditCard_&lt;name&gt; is active, e.g.
        /// "Details", "BillingError", "ServerError" or "Confirmation".
        /// </summary>
        static bool Panel(string name) => Page<ParentMyAccountBillingCreditCardPage>("MyAccountBilling_CreditCard_" + name).gameObject.activeSelf;

        [Fact]
        public void ANewCardIsSentAndItsDetailsShown()
        {
            // The update answer goes in with the form; the billing answer is replaced only after
            // Done, so the reload that follows shows the new last four digits, 1111.
            ServerStandIn server = EditCard("Ann Lee", "parent_update_billing_method", "{ \"success\": true, \"payload\": { \"update\": \"1\", \"type\": \"credit_card\" } }");
            // The billing info the server gives after the change.
            server.SetAnswer("api/parent_get_billing_info", Card.Replace("4242", "1111"));
            // The confirmation shows, and the method-updated message brings the details back at once.
            App.Run(() => Panel("Details") && Page<ParentMyAccountBillingCreditCardPage>("MyAccountBilling_CreditCard_Details/ScrollRect/Viewport/Content/CardNumberButton/UserInput/Text")
                .GetComponent<TextMeshProUGUI>().text == "**** **** **** 1111", "the new card's details");
            // The arguments are a JSON array of the payment type and the card, with month, year,
            // security code and zip sent as numbers; Single also demands exactly one update
            // request.
            Assert.Equal("[\"credit_card\",{\"name_on_card\":\"Ann Lee\",\"card_number\":\"4111111111111111\",\"expiration_month\":12,\"expiration_year\":2031," +
                "\"security_code\":123,\"zip_code\":90210}]", server.Requests.Single(r => r.Path == "api/parent_update_billing_method").Form["arguments"]);
        }

        [Fact]
        public void AHolderNameWithDigitsShowsTheBillingErrorAndSendsNothing()
        {
            // No update answer is given, because a holder name containing a digit must fail before
            // any request is made.
            ServerStandIn server = EditCard("Ann 2");
            // The error panel is active as soon as Done is tapped, with no frames run.
            Assert.True(Panel("BillingError"));
            // Gives a request the frames it would need before checking that none was made.
            EngineLoop.RunFrames(10);
            Assert.DoesNotContain(server.Requests, r => r.Path == "api/parent_update_billing_method");
        }

        [Fact]
        public void AServerErrorShowsTheServerErrorPanel()
        {
            // A failed update carrying an error code; the server error panel shows in place of the
            // confirmation.
            EditCard("Ann Lee", "parent_update_billing_method", "{ \"success\": false, \"payload\": { \"error\": { \"code\": 110133 } } }");
            App.Run(() => Panel("ServerError"), "the server error");
            Assert.False(Panel("Confirmation"));
        }

        [Fact]
        public void TheBillingHistoryListsTheChargesAndCloses()
        {
            ServerStandIn server = ParentDashboardTests.OpenParentPage("ParentDashMyAccountBilling", "parent_get_billing_info", Card);
            App.Run(() => Object.FindObjectOfType<ParentMyAccountBillingCreditCardPage>() != null && Page<ParentMyAccountBillingCreditCardPage>(
                "MyAccountBilling_CreditCard_Details/ButtonWithParameters/CreditCard_TransactionHistoryButton").GetComponent<PointerEventHandler>() != null, "the credit card page");
            EngineLoop.RunFrames(20);
            // The popup asks when it is enabled and again when it starts; a longer answer replaces its rows (here the second has the charge).
            int asked = 0;
            // The counter makes the first ask get an empty list and every later ask the one
            // charge, so the rows come from the second answer.
            server.SetAnswer("api/parent_get_transaction_history", r => System.Text.Encoding.UTF8.GetBytes(asked++ == 0 ? "{ \"success\": true, \"payload\": { \"transaction_history\": [] } }"
                : "{ \"success\": true, \"payload\": { \"transaction_history\": [ { \"amount\": 9.99, \"currency\": \"USD\", \"billed_on\": 1700000000 } ] } }"));
            ParentDashboardTests.Tap(Page<ParentMyAccountBillingCreditCardPage>("MyAccountBilling_CreditCard_Details/ButtonWithParameters/CreditCard_TransactionHistoryButton"));
            App.Run(() => Object.FindObjectOfType<TransactionItem>() != null, "the history's rows");
            var history = Object.FindObjectOfType<ParentMyAccountBillingTransactionHistoryPopup>();
            // Exactly one row, its amount 9.99 in USD shown as "$9.99".
            Assert.Equal(new[] { "$9.99" }, Object.FindObjectsOfType<TransactionItem>().Select(t => t.transform.Find("m_amountText").GetComponent<TextMeshProUGUI>().text).ToArray());
            App.Tap(App.Child(history.transform, "Content/UIPanel/Header/GroupedPageButton/BackButton"));
            EngineLoop.RunFrames(2);
            // Unity's overloaded equality makes a destroyed object compare equal to null, so this
            // checks that the back button destroyed the popup within the two frames.
            Assert.True(history == null);
        }
    }
}
