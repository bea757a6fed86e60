using System.Collections.Generic;
using System.Linq;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.ParentDashboard.V1;
using Server;
using UnityEngine;
using Xunit;

namespace CYDAVIK.Tests.Assessments
{
    /// <summary>The parent settings pages reached by their scene names behind the password.</summary>
    public class ParentSettingsTests : System.IDisposable
    {
        public ParentSettingsTests() { EngineLoop.Reset(); }
        public void Dispose() => EngineLoop.Reset();

        [Fact]
        public void ChoosingATeacherSavesItForTheChild()
        {
            ServerStandIn server = ParentDashboardTests.EnterParentScene("ParentTeacherSelecting");
            App.Run(() => Object.FindObjectOfType<ParentTeacherSelectingLandingPage>() != null
                && App.Find("TeacherSelect_Teacher2").GetComponent<PointerEventHandler>() != null, "the teacher page");
            EngineLoop.RunFrames(20);
            ParentDashboardTests.Tap(App.Find("TeacherSelect_Teacher2"));
            App.Run(() => server.Requests.Any(r => r.Path == "api/parent_set_user_settings"), "the saved teacher");
            Assert.Equal("[[{\"member_id\":1001,\"teacher_id\":2}]]", server.Requests.First(r => r.Path == "api/parent_set_user_settings").Form["arguments"]);
        }

        [Fact]
        public void TheLearningPathPageMarksTheChildsLevelAndALevelOpensItsDetails()
        {
            ParentDashboardTests.EnterParentScene("ParentLearningPathLanding");
            App.Run(() => Object.FindObjectOfType<ParentLearningPathLandingPage>() != null
                && App.Find("Level3").GetComponent<PointerEventHandler>() != null, "the learning path page");
            // The child's settings say level 1.
            Transform levels = App.Find("Level1").parent;
            Assert.Equal(new[] { true, false, false, false, false },
                Enumerable.Range(1, 5).Select(n => levels.Find("Level" + n + "/Text/CurrentLevel").gameObject.activeSelf).ToArray());
            var asked = new List<string>();
            Transmitter.instance.AddListener<NavigationEventRequestedSC>(c => asked.Add(c.m_scene));
            EngineLoop.RunFrames(20);
            ParentDashboardTests.Tap(App.Find("Level3"));
            Assert.Equal(new[] { "ParentLearningPathLevels" }, asked);
            Assert.Equal(3, ParentLearningPathLandingPage.initialPage);
        }

        static string[] Cards() => Object.FindObjectsOfType<ChildCard>().OrderBy(c => c.transform.GetSiblingIndex())
            .Select(c => c.transform.Find("TextContainer/Text").GetComponent<UnityEngine.UI.Text>().text).ToArray();

        [Fact]
        public void ChoosingAChildOpensTheSettingsForThatChild()
        {
            ParentDashboardTests.EnterParentScene("ParentSelectChildPage", "user_get_family_info", "{ \"success\": true, \"payload\": { \"member_info\": [ " +
                "{ \"id\": \"1000\", \"firstname\": \"Parent\", \"type_of_user\": \"parent\" }, { \"id\": \"1001\", \"firstname\": \"Student\", \"type_of_user\": \"child\" }, " +
                "{ \"id\": \"1002\", \"firstname\": \"Sibling\", \"type_of_user\": \"child\" } ] } }");
            App.Run(() => Object.FindObjectsOfType<ChildCard>().Length == 5, "the family's cards");
            // The parent's own card comes last, after the add-child card (fewer than four accounts).
            Assert.Equal(new[] { "All Users", "Student", "Sibling", "Add Child", "Parent" }, Cards());
            var asked = new List<string>();
            Transmitter.instance.AddListener<NavigationEventRequestedSC>(c => asked.Add(c.m_scene));
            Object.FindObjectsOfType<ChildCard>().Single(c => c.AccountId == "1002").GetButton().onClick.Invoke();
            App.Run(() => asked.Count > 0, "the settings");
            Assert.Equal(new[] { "ParentSettings" }, asked);
            Assert.True(CYDAVIK.DalneTia.UserData.UserDataManager.instance.TargetChildSet);
        }

        [Fact]
        public void AFamilyOfFourCannotAddAChild()
        {
            ParentDashboardTests.EnterParentScene("ParentSelectChildPage", "user_get_family_info", "{ \"success\": true, \"payload\": { \"member_info\": [ " +
                "{ \"id\": \"1000\", \"firstname\": \"Parent\", \"type_of_user\": \"parent\" }, { \"id\": \"1001\", \"firstname\": \"Ann\", \"type_of_user\": \"child\" }, " +
                "{ \"id\": \"1002\", \"firstname\": \"Ben\", \"type_of_user\": \"child\" }, { \"id\": \"1003\", \"firstname\": \"Cy\", \"type_of_user\": \"child\" } ] } }");
            App.Run(() => Object.FindObjectsOfType<ChildCard>().Length == 5, "the family's cards");
            Assert.Equal(new[] { "All Users", "Ann", "Ben", "Cy", "Parent" }, Cards());
        }

        /// <summary>The time limit page's art: the switch, and the picker with its minutes and hours columns.</summary>
        static GameObject TimeLimitArt()
        {
            const string limit = "Content/UIPanel/CenterPanel/VerticalPanelScrollView/Viewport/Content/TimeLimit/";
            var page = new GameObject("SettingsTimeLimit_Tablet", typeof(RectTransform), typeof(CanvasGroup));
            App.Child(page.transform, "Content/UIPanel/ButtonWithParameters/BackButton");
            App.Child(page.transform, limit + "GroupedPageButton/TimeLimitButton").AddComponent<ToggleButtonAnimatorController>();
            App.Child(page.transform, limit + "GroupedPageButton/TimeLimitButton/TextPanel/ChildName").AddComponent<UnityEngine.UI.Text>();
            App.Child(page.transform, limit + "HorizontalLine_divider_top").AddComponent<UnityEngine.UI.Image>();
            App.Child(page.transform, limit + "HorizontalLine_divider_bottom").AddComponent<UnityEngine.UI.Image>();
            App.Child(page.transform, limit + "TimeLimitPicker/Blocker");
            var picker = App.Child(page.transform, limit + "TimeLimitPicker").AddComponent<SmallRowCellPicker>();
            foreach (var (column, items) in new[] { (1, new[] { "0", "15", "30", "45" }), (2, Enumerable.Range(0, 24).Select(h => h.ToString()).ToArray()) })
            {
                var wheel = picker.GetPickerScrollRect(column);
                wheel.content = (RectTransform)App.Child(wheel.transform, "Items").transform;
                foreach (string item in items) App.Child(wheel.content, item).AddComponent<UnityEngine.UI.Text>();
            }
            return page;
        }

        [Fact]
        public void AChildWithoutATimeLimitGetsEightHoursSaved()
        {
            Resources.RegisterPrefab(Host.Scenes.VariantPath("SettingsTimeLimit_Tablet"), TimeLimitArt);
            ServerStandIn server = ParentDashboardTests.EnterParentScene("ParentTimeLimitPage", "parent_get_user_settings", "{ \"success\": true, \"payload\": { \"user_settings\": [ " +
                "{ \"member_id\": \"1001\", \"is_parent\": false, \"first_name\": \"Student\", \"site_time_limit_active\": false, \"site_time_limit_minutes\": 0 } ] } }");
            App.Run(() => server.Requests.Any(r => r.Path == "api/parent_set_user_settings"), "the saved time limit");
            Assert.Equal("[[{\"member_id\":1001,\"site_time_limit_minutes\":480}]]", server.Requests.First(r => r.Path == "api/parent_set_user_settings").Form["arguments"]);
            Assert.Equal("Student", App.Find("ChildName").GetComponent<UnityEngine.UI.Text>().text);
        }
    }
}
