using System;
using System.IO;
using System.Linq;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.DalneTia.TeacherLanding;
using Newtonsoft.Json.Linq;
using Server;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace CYDAVIK.Tests.Pages
{
    /// <summary>A teacher's login lands on the roster; a student's button changes the user; the options' teacher homepage needs the password and shows the roster.</summary>
    public class TeacherLandingTests : IDisposable
    {
        public TeacherLandingTests() { EngineLoop.Reset(); }
        public void Dispose() => EngineLoop.Reset();

        /// <summary>Logs in as a teacher (go-to LOCATION_CLASS_LOGIN) and waits for the roster's avatar buttons.</summary>
        static ServerStandIn TeacherLogin()
        {
            ServerStandIn server = App.Boot();
            var login = JObject.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "ServerData", "api", "teacher_change.json")));
            login["payload"]["go_to"] = "LOCATION_CLASS_LOGIN";
            server.SetAnswer("api/member_login", login.ToString());
            App.GoToLoginPage();
            App.Login("teacher@example.test", "secret");
            App.RunTo("TeacherLanding");
            // One teacher: the teacher's panel stays hidden, the student's button shows.
            App.Run(() => UnityEngine.Object.FindObjectsOfType<TeacherLandingAvatarButton>().Length == 1, "the roster's buttons");
            EngineLoop.RunFrames(3);
            return server;
        }

        [Fact]
        public void TheRostersStudentButtonChangesTheUserAndGoesToTheStudentsHomepage()
        {
            ServerStandIn server = TeacherLogin();
            Assert.Contains(server.Requests, r => r.Path == "api/teacher_get_full_roster");
            // The roster's buttons go into the art's scroll views.
            Assert.All(UnityEngine.Object.FindObjectsOfType<TeacherLandingAvatarButton>(), b => Assert.Equal("Content", b.transform.parent.name));
            // The student's button shows the student's name.
            App.Tap(UnityEngine.Object.FindObjectsOfType<TeacherLandingAvatarButton>().Single(b => b.GetComponentsInChildren<TMPro.TextMeshProUGUI>().Any(t => t.text == "Student")).gameObject);
            App.Run(() => server.Requests.Any(r => r.Path == "api/user_change"), "the user change");
            Assert.Equal("[\"1001\",\"\"]", server.Requests.Last(r => r.Path == "api/user_change").Form["arguments"]);
            App.RunTo("StudentHomepageMain");
        }

        [Fact]
        public void TheOptionsTeacherHomepageChangesToTheTeacherAfterThePassword()
        {
            ServerStandIn server = TeacherLogin();
            server.SetAnswer("api/parent_validate_password", "{ \"success\": true, \"payload\": { \"valid\": true } }");
            App.Tap(App.Find("OptionsButton").gameObject);
            App.Tap(App.Find("TeacherButton").gameObject);
            App.Run(() => UnityEngine.Object.FindObjectsOfType<InputField>().Any(f => f.name == "PasswordInput"), "the password popup");
            EngineLoop.RunFrames(5);
            Assert.DoesNotContain(server.Requests, r => r.Path == "api/teacher_change");
            App.Find<InputField>("PasswordInput").text = "teacherpass";
            App.Tap(App.Find("SendButton").gameObject);
            App.Run(() => server.Requests.Any(r => r.Path == "api/teacher_change"), "the teacher change after the password");
            Assert.Equal("[\"1000\",\"\"]", server.Requests.Last(r => r.Path == "api/teacher_change").Form["arguments"]);
            // The teacher's home: the landing again, with the roster asked anew.
            App.RunTo("TeacherHomepage");
            App.Run(() => server.Requests.Count(r => r.Path == "api/teacher_get_full_roster") == 2
                && UnityEngine.Object.FindObjectsOfType<TeacherLandingAvatarButton>().Length == 1, "the teacher homepage's roster");
        }
    }
}
