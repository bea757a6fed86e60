using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using CYDAVIK.Core.V1.AppData;
using Server;
using UnityEngine;

namespace CYDAVIK.Tests.Services
{
    /// <summary>A build for China (its config's market and language, App.BootCN), logged in to its homepage.</summary>
    static class CNBuild
    {
        /// <summary>The stand-in's account in China: its homepage gives the international tiles' links.</summary>
        public const string Account = "cn-kid@example.test";

        /// <summary>
        /// Each test is a fresh start: the config the app keeps in AppData's statics (a CN build's market and languages) goes back to
        /// what a new process holds, or the next boot's user data reads the last build's language and country before its config is read.
        /// </summary>
        [ModuleInitializer]
        internal static void FreshConfigOnReset()
        {
            FieldInfo[] fields = typeof(AppData).GetFields(BindingFlags.NonPublic | BindingFlags.Static).Where(f => !f.IsLiteral && !f.IsInitOnly).ToArray();
            object[] fresh = fields.Select(f => f.GetValue(null)).ToArray();
            EngineLoop.Resetting += () => { for (int i = 0; i < fields.Length; i++) fields[i].SetValue(null, fresh[i]); };
        }

        /// <summary>Boots a CN build, logs the CN account in and waits on its homepage; <paramref name="answers"/> are the server's answers
        /// from the start, path then text.</summary>
        public static ServerStandIn StartAsStudent(params string[] answers)
        {
            ServerStandIn server = App.BootCN();
            for (int i = 0; i < answers.Length; i += 2) server.SetAnswer(answers[i], answers[i + 1]);
            App.GoToLoginPage();
            App.Login(Account, "secret");
            App.RunTo("StudentHomepageMain");
            return server;
        }
    }
}
