using Server;

namespace CYDAVIK.Tests.Services
{
    /// <summary>A build for China (its config's market and language, App.BootCN), logged in to its homepage.</summary>
    static class CNBuild
    {
        /// <summary>The stand-in's account in China: its homepage gives the international tiles' links.</summary>
        public const string Account = "cn-kid@example.test";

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
