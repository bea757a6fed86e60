/*
 * Drives the parent dashboard's settings scenes end to end through the app's event loop, checking
 * what each screen sends to the server and which scene it asks to open. Every test opens a page
 * through ParentDashboardTests.OpenParentPage, either directly or through a helper, optionally
 * with canned replies for named endpoints. It then waits with App.Run until the wanted buttons
 * exist and usually carry a PointerEventHandler, lets some frames pass, and taps. Saves are read
 * back from the recorded requests' "arguments" form field. Navigation is seen by listening for
 * NavigationEventRequestedSC on the Transmitter. OpenGeneral, AskToDeleteTheSibling and Press
 * bundle the repeated steps in the order the pages need.
 */
using System.Collections.Generic;
using System.Linq;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Core.V1.Scenes;
using CYDAVIK.ParentDashboard.V1;
using Server;
using UnityEngine;
using Xunit;

namespace CYDAVIK.Tests.Assessments
{
    /// <summary>The parent settings pages reached by their scene names behind the password.</summary>
    public class ParentSettingsTests : System.IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for every test, so the reset here and in Dispose brackets
        /// each test with a fresh engine loop, and scenes and listeners from one test do not reach
        /// the next.
        /// </summary>
        public ParentSettingsTests() { EngineLoop.Reset(); }
        public void Dispose() => EngineLoop.Reset();

        [Fact]
        public void ChoosingATeacherSavesItForTheChild()
        {
            // With only a scene name passed, the page runs on the server's default replies, and
            // the member id 1001 asserted below comes from them.
            ServerStandIn server = ParentDashboardTests.OpenParentPage("ParentTeacherSelecting");
            // The test taps only once the teacher button's PointerEventHandler is present, not
            // just the page component, so the wait checks both.
            App.Run(() => Object.FindObjectOfType<ParentTeacherSelectingLandingPage>() != null
                && App.Find("TeacherSelect_Teacher2").GetComponent<PointerEventHandler>() != null, "the teacher page");
            // Twenty more frames let the page settle before the tap; the tests in this file repeat
            // this pause after their readiness waits.
            EngineLoop.RunFrames(20);
            ParentDashboardTests.Tap(App.Find("TeacherSelect_Teacher2"));
            App.Run(() => server.Requests.Any(r => r.Path == "api/parent_set_user_settings"), "the saved teacher");
            // The saved body is an array holding one array of per-member changes: member 1001 with
            // teacher_id 2, matching the tapped TeacherSelect_Teacher2 button.
            Assert.Equal("[[{\"member_id\":1001,\"teacher_id\":2}]]", server.Requests.First(r => r.Path == "api/parent_set_user_settings").Form["arguments"]);
        }

        [Fact]
        public void TheLearningPathPageMarksTheChildsLevelAndALevelOpensItsDetails()
        {
            ParentDashboardTests.OpenParentPage("ParentLearningPathLanding");
            App.Run(() => Object.FindObjectOfType<ParentLearningPathLandingPage>() != null
                && App.Find("Level3").GetComponent<PointerEventHandler>() != null, "the learning path page");
            // The child's settings say level 1.
            Transform levels = App.Find("Level1").parent;
            // All five Level entries are checked for their CurrentLevel marker; with the default
            // settings at level 1, only the first is active, giving true followed by four false.
            Assert.Equal(new[] { true, false, false, false, false },
                Enumerable.Range(1, 5).Select(n => levels.Find("Level" + n + "/Text/CurrentLevel").gameObject.activeSelf).ToArray());
            var asked = new List<string>();
            // Navigation is checked by recording each scene name requested through
            // NavigationEventRequestedSC, without waiting for that scene to load.
            Transmitter.instance.AddListener<NavigationEventRequestedSC>(c => asked.Add(c.m_scene));
            EngineLoop.RunFrames(20);
            ParentDashboardTests.Tap(App.Find("Level3"));
            Assert.Equal(new[] { "ParentLearningPathLevels" }, asked);
            // Tapping Level3 also stores 3 in the static initialPage, which outlives the scene;
            // the next test shows the levels page then opening at the tapped level.
            Assert.Equal(3, ParentLearningPathLandingPage.initialPage);
        }

        [Fact]
        public void ALevelOpensTheLevelsDetailsAtThatLevelAndTheChevronsStopAtTheLast()
        {
            ParentDashboardTests.OpenParentPage("ParentLearningPathLanding");
            App.Run(() => Object.FindObjectOfType<ParentLearningPathLandingPage>() != null && App.Find("Level4").GetComponent<PointerEventHandler>() != null, "the learning path page");
            EngineLoop.RunFrames(20);
            ParentDashboardTests.Tap(App.Find("Level4"));
            // Unlike the previous test, the scene change is run to completion here, so the levels
            // root page itself can be inspected.
            App.RunTo("ParentLearningPathLevels");
            App.Run(() => Object.FindObjectOfType<ParentLearningPathLevelsRootPage>() != null && App.Find("RightChevron").GetComponent<PointerEventHandler>() != null, "the levels' details");
            var levels = Object.FindObjectOfType<ParentLearningPathLevelsRootPage>();
            EngineLoop.RunFrames(20);
            // CurrentPage counts from 1 like the level numbers: Level4 opens page 4. With five
            // SubPages, one right chevron tap reaches 5, the last, and the right chevron then
            // hides.
            Assert.Equal(4, levels.CurrentPage);
            Assert.Equal(5, levels.SubPages.Count);
            Transform left = App.Find("LeftChevron"), right = App.Find("RightChevron");
            Assert.True(left.gameObject.activeSelf && right.gameObject.activeSelf);
            ParentDashboardTests.Tap(right);
            Assert.Equal(5, levels.CurrentPage);
            Assert.False(right.gameObject.activeSelf);
        }

        /// <summary>
        /// Cards reads every ChildCard's label in sibling order, so the asserted arrays describe
        /// the on-screen order rather than the order the objects were found in.
        /// </summary>
        static string[] Cards() => Object.FindObjectsOfType<ChildCard>().OrderBy(c => c.transform.GetSiblingIndex())
            .Select(c => c.transform.Find("TextContainer/Text").GetComponent<UnityEngine.UI.Text>().text).ToArray();

        [Fact]
        public void ChoosingAChildOpensTheSettingsForThatChild()
        {
            // This family reply has one parent and two children. The page adds an All Users card
            // and an Add Child card, which makes the five cards waited for below.
            ParentDashboardTests.OpenParentPage("ParentSelectChildPage", "user_get_family_info", "{ \"success\": true, \"payload\": { \"member_info\": [ " +
                "{ \"id\": \"1000\", \"firstname\": \"Parent\", \"type_of_user\": \"parent\" }, { \"id\": \"1001\", \"firstname\": \"Student\", \"type_of_user\": \"child\" }, " +
                "{ \"id\": \"1002\", \"firstname\": \"Sibling\", \"type_of_user\": \"child\" } ] } }");
            App.Run(() => Object.FindObjectsOfType<ChildCard>().Length == 5, "the family's cards");
            // The parent's own card comes last, after the add-child card (fewer than four accounts).
            Assert.Equal(new[] { "All Users", "Student", "Sibling", "Add Child", "Parent" }, Cards());
            var asked = new List<string>();
            Transmitter.instance.AddListener<NavigationEventRequestedSC>(c => asked.Add(c.m_scene));
            EngineLoop.RunFrames(10);
            // Cards are picked by AccountId rather than by label, and the card's own button from
            // GetButton is the one tapped.
            App.Tap(Object.FindObjectsOfType<ChildCard>().Single(c => c.AccountId == "1002").GetButton().gameObject);
            App.Run(() => asked.Count > 0, "the settings");
            Assert.Equal(new[] { "ParentSettings" }, asked);
            // TargetChildSet being true shows that the chosen child was recorded alongside the
            // request for the settings scene.
            Assert.True(CYDAVIK.DalneTia.UserData.UserDataManager.instance.TargetChildSet);
        }

        [Fact]
        public void TheAddChildCardOpensTheAddChildPage()
        {
            ParentDashboardTests.OpenParentPage("ParentSelectChildPage");
            // AddChildAccountId is a constant on ChildCard, so the add-child card is found without
            // relying on its label text.
            App.Run(() => Object.FindObjectsOfType<ChildCard>().Any(c => c.AccountId == ChildCard.AddChildAccountId), "the add child card");
            var urls = new List<string>();
            // The add-child card opens a web popup rather than a scene, so this listener records
            // LoadWebviewPopupSC URLs instead of scene names.
            Transmitter.instance.AddListener<LoadWebviewPopupSC>(c => urls.Add(c.popupUrl));
            EngineLoop.RunFrames(10);
            App.Tap(Object.FindObjectsOfType<ChildCard>().Single(c => c.AccountId == ChildCard.AddChildAccountId).GetButton().gameObject);
            ParentDashboardTests.PageLoads("/html5/abc/popup?");
            // StartsWith checks the popup flags and the create-child page argument, and leaves any
            // trailing query parameters unchecked.
            Assert.StartsWith("/html5/abc/popup?no_frame=1&popup=1&args=settings_create_child.php", urls.Single());
        }

        [Fact]
        public void AFamilyOfFourCannotAddAChild()
        {
            // Three children make four accounts, so no Add Child card appears. The five cards are
            // All Users, the three children and the parent, who still comes last.
            ParentDashboardTests.OpenParentPage("ParentSelectChildPage", "user_get_family_info", "{ \"success\": true, \"payload\": { \"member_info\": [ " +
                "{ \"id\": \"1000\", \"firstname\": \"Parent\", \"type_of_user\": \"parent\" }, { \"id\": \"1001\", \"firstname\": \"Ann\", \"type_of_user\": \"child\" }, " +
                "{ \"id\": \"1002\", \"firstname\": \"Ben\", \"type_of_user\": \"child\" }, { \"id\": \"1003\", \"firstname\": \"Cy\", \"type_of_user\": \"child\" } ] } }");
            App.Run(() => Object.FindObjectsOfType<ChildCard>().Length == 5, "the family's cards");
            Assert.Equal(new[] { "All Users", "Ann", "Ben", "Cy", "Parent" }, Cards());
        }

        /// <summary>
        /// The reply gives member 1001 boys' clothing on and girls' clothing off. OpenGeneral waits
        /// for the boys' toggle to read On, which shows these settings reached the page.
        /// </summary>
        const string Clothing = "{ \"success\": true, \"payload\": { \"user_settings\": [ { \"member_id\": \"1001\", \"is_parent\": false, \"first_name\": \"Student\", " +
            "\"clothing_boy\": true, \"clothing_girl\": false } ] } }";

        /// <summary>
        /// Returns the arguments of every settings save in request order, so tests can check both
        /// how many saves happened and their exact bodies.
        /// </summary>
        static string[] Saved(ServerStandIn server) => server.Requests.Where(r => r.Path == "api/parent_set_user_settings").Select(r => r.Form["arguments"]).ToArray();

        /// <summary>The settings with the child's general page ready (its toggles set from the child's settings).</summary>
        static ServerStandIn OpenGeneral(params string[] answers)
        {
            // Callers pass the answers as endpoint name and reply pairs, for example
            // "parent_get_user_settings" followed by Clothing.
            ServerStandIn server = ParentDashboardTests.OpenParentPage("ParentSettings", answers);
            // The boys' toggle reading On is the sign that the child's loaded settings, not the
            // defaults, are on the page.
            App.Run(() => Object.FindObjectOfType<ParentSettingsGeneralPage>() != null && App.Find("GirlsClothingButton").GetComponent<PointerEventHandler>() != null
                && App.Find("BoysClothingButton").GetComponent<ToggleButtonAnimatorController>().ToggleState == ToggleButtonAnimatorController.ToggleStateValues.On, "the general settings");
            EngineLoop.RunFrames(20);
            return server;
        }

        [Fact]
        public void AddingGirlsClothingSavesItForTheChild()
        {
            ServerStandIn server = OpenGeneral("parent_get_user_settings", Clothing);
            ParentDashboardTests.Tap(App.Find("GirlsClothingButton"));
            App.Run(() => Saved(server).Length > 0, "the saved clothing");
            // Only the changed field is saved: clothing_girl true for member 1001. member_id goes
            // out as a number even though the reply gave it as a string.
            Assert.Equal(new[] { "[[{\"member_id\":1001,\"clothing_girl\":true}]]" }, Saved(server));
        }

        [Fact]
        public void TurningOffTheOnlyClothingTurnsOnTheOther()
        {
            ServerStandIn server = OpenGeneral("parent_get_user_settings", Clothing);
            ParentDashboardTests.Tap(App.Find("BoysClothingButton"));
            App.Run(() => Saved(server).Length > 0, "the saved clothing");
            // Turning off boys' clothing, the only one on, would leave none. The page also turns
            // on girls' clothing, and both fields travel in a single change.
            Assert.Equal(new[] { "[[{\"member_id\":1001,\"clothing_boy\":false,\"clothing_girl\":true}]]" }, Saved(server));
        }

        [Fact]
        public void ForAllChildrenTurningOnHalloweenSavesItForEachChild()
        {
            ServerStandIn server = ParentDashboardTests.OpenParentPage("ParentSelectChildPage");
            App.Run(() => Object.FindObjectsOfType<ChildCard>().Any(c => c.AccountId == ChildCard.AllUsersAccountId), "the all users card");
            EngineLoop.RunFrames(10);
            // The All Users card opens the settings for every child at once, so the later tap
            // applies to each of them.
            App.Tap(Object.FindObjectsOfType<ChildCard>().Single(c => c.AccountId == ChildCard.AllUsersAccountId).GetButton().gameObject);
            App.RunTo("ParentSettings");
            App.Run(() => Object.FindObjectsOfType<PointerEventHandler>().Any(p => p.name == "HalloweenButton"), "the decorations");
            EngineLoop.RunFrames(20);
            ParentDashboardTests.Tap(App.Find("HalloweenButton"));
            // One Halloween tap produces one save per child; two are waited for, and each must
            // carry decorations_halloween true.
            App.Run(() => Saved(server).Length == 2, "a save for each child");
            Assert.All(Saved(server), a => Assert.Contains("\"decorations_halloween\":true", a));
        }

        [Fact]
        public void TheGeneralPageOpensTheTeacherAndTheLearningPathPages()
        {
            OpenGeneral("parent_get_user_settings", Clothing);
            var asked = new List<string>();
            Transmitter.instance.AddListener<NavigationEventRequestedSC>(c => asked.Add(c.m_scene));
            Transform teacher = App.Find("TeacherButton"), learningPath = App.Find("LearningPathLevelButton");
            ParentDashboardTests.Tap(teacher);
            ParentDashboardTests.Tap(learningPath);
            // Each button only requests its scene, so the two taps can follow each other without
            // waiting for a load, and the recorded names keep the tap order.
            Assert.Equal(new[] { "ParentTeacherSelecting", "ParentLearningPathLanding" }, asked);
        }

        [Fact]
        public void AChangeTheServerRefusedIsSentAgainWithTheNext()
        {
            // Every settings save is answered with a failure here, so the first change is refused.
            ServerStandIn server = OpenGeneral("parent_get_user_settings", Clothing, "parent_set_user_settings", "{ \"success\": false, \"error_code\": 500, \"error_message\": \"failed\" }");
            ParentDashboardTests.Tap(App.Find("GirlsClothingButton"));
            App.Run(() => Saved(server).Length == 1, "the first save");
            EngineLoop.RunFrames(20);
            ParentDashboardTests.Tap(App.Find("BoysClothingButton"));
            App.Run(() => Saved(server).Length == 2, "the second save");
            // The second save carries both fields: clothing_girl true, the refused change sent
            // again, and clothing_boy false, the new one, together in one member entry.
            Assert.Equal("[[{\"member_id\":1001,\"clothing_boy\":false,\"clothing_girl\":true}]]", Saved(server)[1]);
        }

        [Fact]
        public void EditingTheChildsNameSavesIt()
        {
            ServerStandIn server = OpenGeneral("parent_get_user_settings", Clothing);
            ParentDashboardTests.Tap(App.Find("UserProfileButton"));
            App.Run(() => ParentDashboardTests.Ready("FirstNameButton"), "the profile");
            EngineLoop.RunFrames(20);
            ParentDashboardTests.Tap(App.Find("FirstNameButton"));
            // The new name is written straight into the TextBoxEdit input field rather than typed.
            // It is saved once the profile's Back button is tapped.
            App.Find<UnityEngine.UI.InputField>("TextBoxEdit").text = "Sam";
            EngineLoop.RunFrames(20);
            ParentDashboardTests.Tap(Object.FindObjectOfType<ParentSettingsUserProfilePage>().transform.Find("Content/UIPanel/ButtonWithParameters/BackButton"));
            App.Run(() => Saved(server).Length > 0, "the saved name");
            // Only first_name is sent with the member id; the other profile fields are not resent.
            Assert.Equal(new[] { "[[{\"member_id\":1001,\"first_name\":\"Sam\"}]]" }, Saved(server));
        }

        const string FamilyOfThree = "{ \"success\": true, \"payload\": { \"member_info\": [ { \"id\": \"1000\", \"firstname\": \"Parent\", \"type_of_user\": \"parent\" }, " +
            "{ \"id\": \"1001\", \"firstname\": \"Student\", \"type_of_user\": \"child\" }, { \"id\": \"1002\", \"firstname\": \"Sibling\", \"type_of_user\": \"child\" } ] } }";

        /// <summary>The sibling chosen among the children, its profile opened from the general settings, and its delete button pressed.</summary>
        static (ServerStandIn, ParentSettingAllUserConfirmationPopup) AskToDeleteTheSibling()
        {
            // A family with two children is used because smaller families hide the delete button,
            // as the tests below check.
            ServerStandIn server = ParentDashboardTests.OpenParentPage("ParentSelectChildPage", "user_get_family_info", FamilyOfThree);
            App.Run(() => Object.FindObjectsOfType<ChildCard>().Length == 5, "the family's cards");
            EngineLoop.RunFrames(10);
            App.Tap(Object.FindObjectsOfType<ChildCard>().Single(c => c.AccountId == "1002").GetButton().gameObject);
            App.RunTo("ParentSettings");
            App.Run(() => Object.FindObjectOfType<ParentSettingsGeneralPage>() != null && App.Find("UserProfileButton").GetComponent<PointerEventHandler>() != null, "the general settings");
            EngineLoop.RunFrames(20);
            ParentDashboardTests.Tap(App.Find("UserProfileButton"));
            App.Run(() => ParentDashboardTests.Ready("DeleteProfileButton"), "the delete button");
            EngineLoop.RunFrames(20);
            ParentDashboardTests.Tap(App.Find("DeleteProfileButton"));
            App.Run(() => Object.FindObjectOfType<ParentSettingAllUserConfirmationPopup>() != null, "the confirmation");
            var popup = Object.FindObjectOfType<ParentSettingAllUserConfirmationPopup>();
            // The header title is what shows that this ParentSettingAllUserConfirmationPopup was
            // opened for deleting a profile.
            Assert.Equal("Delete Profile", popup.transform.Find("Content/UIPanel/Header/Title").GetComponent<TMPro.TextMeshProUGUI>().text);
            return (server, popup);
        }

        /// <summary>A button of the confirmation popup's footer.</summary>
        static void Press(ParentSettingAllUserConfirmationPopup popup, string button) =>
            App.Tap(App.Child(popup.transform, "Content/UIPanel/Footer_button/" + button));

        [Fact]
        public void DeletingAChildAsksFirstThenDeletesItAndReturnsToTheChildren()
        {
            var (server, popup) = AskToDeleteTheSibling();
            var asked = new List<string>();
            Transmitter.instance.AddListener<NavigationEventRequestedSC>(c => asked.Add(c.m_scene));
            Press(popup, "ConfirmButton");
            App.Run(() => asked.Count > 0, "the way back to the children");
            // The delete sends only the chosen child's id, 1002, as a one-element array, and then
            // the select-child scene is requested.
            Assert.Equal("[\"1002\"]", server.Requests.Single(r => r.Path == "api/parent_delete_child").Form["arguments"]);
            Assert.Equal(new[] { "ParentSelectChildPage" }, asked);
        }

        [Fact]
        public void ARefusedDeleteAlsoReturnsToTheChildren()
        {
            var (server, popup) = AskToDeleteTheSibling();
            // The refusal is set after the popup is open but before Confirm, so only the delete
            // call fails, and the app still returns to the children.
            server.SetAnswer("api/parent_delete_child", "{ \"success\": false, \"payload\": { \"error\": { \"code\": 500 } } }");
            var asked = new List<string>();
            Transmitter.instance.AddListener<NavigationEventRequestedSC>(c => asked.Add(c.m_scene));
            Press(popup, "ConfirmButton");
            App.Run(() => asked.Count > 0, "the way back to the children");
            Assert.Equal(new[] { "ParentSelectChildPage" }, asked);
        }

        [Fact]
        public void AFamilyOfTwoHasNoDeleteButton()
        {
            ServerStandIn server = OpenGeneral("parent_get_user_settings", Clothing);
            // The family requests made so far are counted first, so the wait below detects the
            // profile page's own new request.
            int asked = server.Requests.Count(r => r.Path == "api/user_get_family_info");
            ParentDashboardTests.Tap(App.Find("UserProfileButton"));
            // The profile asks for the family (two children, no more) and keeps the button hidden.
            App.Run(() => server.Requests.Count(r => r.Path == "api/user_get_family_info") > asked, "the profile's family");
            EngineLoop.RunFrames(30);
            Assert.False(Object.FindObjectOfType<ParentSettingsUserProfilePage>().transform.Find("Content/UIPanel/Footer_button/DeleteProfile").gameObject.activeSelf);
        }

        [Fact]
        public void TheProfileOpenedAgainAfterTheFamilyShrankToTwoHidesTheDeleteButton()
        {
            ServerStandIn server = ParentDashboardTests.OpenParentPage("ParentSelectChildPage", "user_get_family_info", FamilyOfThree);
            App.Run(() => Object.FindObjectsOfType<ChildCard>().Length == 5, "the family's cards");
            EngineLoop.RunFrames(10);
            App.Tap(Object.FindObjectsOfType<ChildCard>().Single(c => c.AccountId == "1002").GetButton().gameObject);
            App.RunTo("ParentSettings");
            ParentDashboardTests.TapWhenReady("UserProfileButton");
            App.Run(() => ParentDashboardTests.Ready("DeleteProfileButton"), "the delete button");
            // The family is now the parent and one child; the same profile page is shown again.
            server.SetAnswer("api/user_get_family_info", "{ \"success\": true, \"payload\": { \"member_info\": [ " +
                "{ \"id\": \"1000\", \"firstname\": \"Parent\", \"type_of_user\": \"parent\" }, { \"id\": \"1002\", \"firstname\": \"Sibling\", \"type_of_user\": \"child\" } ] } }");
            // The new family reply applies only to requests made after it. The profile is
            // therefore left and opened again, so the page asks once more.
            EngineLoop.RunFrames(20);
            ParentDashboardTests.Tap(Object.FindObjectOfType<ParentSettingsUserProfilePage>().transform.Find("Content/UIPanel/ButtonWithParameters/BackButton"));
            // Counted after Back, so only the reopened profile's request can satisfy the wait.
            int asked = server.Requests.Count(r => r.Path == "api/user_get_family_info");
            ParentDashboardTests.TapWhenReady("UserProfileButton");
            App.Run(() => server.Requests.Count(r => r.Path == "api/user_get_family_info") > asked, "the profile's family");
            EngineLoop.RunFrames(30);
            // The same profile page showed the button before. After reopening with a one-child
            // family it is hidden, so the page decides on each opening.
            Assert.False(Object.FindObjectOfType<ParentSettingsUserProfilePage>().transform.Find("Content/UIPanel/Footer_button/DeleteProfile").gameObject.activeSelf);
        }

        [Fact]
        public void CancellingTheDeleteKeepsTheChild()
        {
            var (server, popup) = AskToDeleteTheSibling();
            Press(popup, "CancelButton");
            EngineLoop.RunFrames(30);
            // Unity's overloaded == makes a destroyed object compare equal to null, so this proves
            // Cancel destroyed the popup rather than only hiding it.
            Assert.True(popup == null);
            Assert.DoesNotContain(server.Requests, r => r.Path == "api/parent_delete_child");
            // No delete request was made and the scene is still ParentSettings: Cancel only closes
            // the popup.
            Assert.Equal("ParentSettings", App.Scene);
        }

        [Fact]
        public void AChildWithoutATimeLimitGetsEightHoursSaved()
        {
            // No tap follows. Opening the page with site_time_limit_active false and 0 minutes is
            // enough to make it save a limit on its own.
            ServerStandIn server = ParentDashboardTests.OpenParentPage("ParentTimeLimitPage", "parent_get_user_settings", "{ \"success\": true, \"payload\": { \"user_settings\": [ " +
                "{ \"member_id\": \"1001\", \"is_parent\": false, \"first_name\": \"Student\", \"site_time_limit_active\": false, \"site_time_limit_minutes\": 0 } ] } }");
            App.Run(() => server.Requests.Any(r => r.Path == "api/parent_set_user_settings"), "the saved time limit");
            // 480 minutes is eight hours (8 × 60), and it is the only field sent for member 1001.
            Assert.Equal("[[{\"member_id\":1001,\"site_time_limit_minutes\":480}]]", server.Requests.First(r => r.Path == "api/parent_set_user_settings").Form["arguments"]);
            // ChildName shows the first_name from the same settings reply that triggered the save.
            Assert.Equal("Student", App.Find("ChildName").GetComponent<UnityEngine.UI.Text>().text);
        }
    }
}
