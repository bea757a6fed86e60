using System;
using System.Linq;
using System.Reflection;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Core.V1.Scenes;
using CYDAVIK.DalneTia.Webview;
using CYDAVIK.Shopping.V1;
using Server;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace CYDAVIK.Tests.Store
{
    /// <summary>The aquarium store, reached from the student homepage by the app's navigation.</summary>
    public class StoreTests : IDisposable
    {
        const string StoreGet = "{ \"success\": true, \"payload\": { \"STORE_AQUARIUM\": { \"need_more_tickets\": \"\", \"purchase_complete\": \"\", \"categories\": [" +
            "{ \"label\": \"Fish\", \"type\": \"fish\", \"image\": { \"sdpi\": \"fish.png\", \"hdpi\": \"fish.png\" }, \"audio\": \"fish\", \"analytics\": \"fish\", \"api_argument\": \"fish\", \"navigation\": [\"fish\"] }," +
            "{ \"label\": \"Plants\", \"type\": \"plants\", \"image\": { \"sdpi\": \"plants.png\", \"hdpi\": \"plants.png\" }, \"audio\": \"plants\", \"analytics\": \"plants\", \"api_argument\": \"plants\", \"navigation\": [\"plants\"] } ] } } }";

        public StoreTests()
        {
            EngineLoop.Reset();
        }

        public void Dispose()
        {
            SceneManager.sceneLoaded -= BuildStoreArt;
            EngineLoop.Reset();
        }

        static string Scene => SceneManager.GetActiveScene().name;

        static void Run(Func<bool> done, string what, int frames = 1500) =>
            Assert.True(EngineLoop.RunUntil(done, frames), what + " (scene " + Scene + ")");

        static Transform Find(string name) =>
            UnityEngine.Object.FindObjectsOfType<Transform>().First(t => t.name == name);

        static GameObject Child(Transform parent, string path)
        {
            Transform t = parent;
            foreach (string name in path.Split('/'))
            {
                Transform next = t.Find(name);
                if (next == null) { next = new GameObject(name, typeof(RectTransform)).transform; next.SetParent(t, false); }
                t = next;
            }
            return t.gameObject;
        }

        /// <summary>The store UI the scene file holds under the shopping-centre object (the children the views find by path).</summary>
        static void BuildStoreArt(Scene scene, LoadSceneMode mode)
        {
            if (scene.name != "AquariumShop") return;
            var context = UnityEngine.Object.FindObjectOfType<AquariumStoreContext>();
            var centre = (GameObject)typeof(AquariumStoreContext).GetField("_shoppingCenterGameObject", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(context);
            Child(centre.transform, "Content/ButtonWithParameters/BackButton").AddComponent<Button>();
            Child(centre.transform, "Content/Shop UI Content/Overhead UI/My tickets text").AddComponent<TextMeshProUGUI>();
            Child(centre.transform, "Content/Items Shop Scroll").AddComponent<ScrollRect>();
            var items = Child(centre.transform, "Content/Shop Items Content/Items Shop Scroll").AddComponent<ScrollRect>();
            items.content = (RectTransform)Child(items.transform, "Container").transform;
            items.verticalScrollbar = Child(items.transform, "Scrollbar").AddComponent<Scrollbar>();
            Child(centre.transform, "Content/Shop Basket Content");
            var categories = Child(centre.transform, "Content/Shop Category Content/Item Categories").AddComponent<ScrollRect>();
            categories.content = (RectTransform)Child(categories.transform, "Item Scroll Area").transform;
            Transform category = Child(centre.transform, "Content/Shop Category Content/Item Categories/Item Scroll Area/Category - Base").transform;
            foreach (string state in new[] { "Category Normal", "Category Press" })
            {
                Child(category, state).AddComponent<Button>();
                Child(category, state + "/Category Image").AddComponent<Image>();
                Child(category, state + "/Category text").AddComponent<TextMeshProUGUI>();
            }
        }

        ServerStandIn OpenStore(int points)
        {
            ServerStandIn server = Host.Scenes.Start();
            server.SetAnswer("api/member_login", System.IO.File.ReadAllText(System.IO.Path.Combine(AppContext.BaseDirectory, "ServerData", "api", "member_login.json")).Replace("\"points\": 0", "\"points\": " + points));
            server.SetAnswer("api/store_get", StoreGet);
            SceneManager.sceneLoaded += BuildStoreArt;
            Run(() => UnityWebviewController.instance != null && UnityWebviewController.instance.m_Webview != null
                && (UnityWebviewController.instance.m_Webview.currentUrl ?? "").Contains("/home_page.php") && !SceneLoader.instance.IsLoadingProcessActive, "the non-member page");
            UnityWebviewController.instance.m_Webview.ReceiveMessage("unity://call/{\"action\":\"goLogin\"}");
            Run(() => Scene == "LoginPage" && UnityEngine.Object.FindObjectOfType<LoginPage>() != null, "the login page");
            EngineLoop.RunFrames(2);
            Find("InputFieldEmail").GetComponent<InputField>().text = "kid@example.test";
            Find("InputFieldPassword").GetComponent<InputField>().text = "secret";
            Find("LoginButton").GetComponent<Button>().onClick.Invoke();
            Run(() => Scene == "StudentHomepageMain" && !SceneLoader.instance.IsLoadingProcessActive, "the student homepage");
            Transmitter.instance.Send(new NavigationEventRequestedSC("AquariumShop"));
            Run(() => Scene == "AquariumShop" && !SceneLoader.instance.IsLoadingProcessActive, "the aquarium store");
            return server;
        }

        [Fact]
        public void TheStoreShowsItsCategoriesAndTheUsersTickets()
        {
            ServerStandIn server = OpenStore(1234);
            TextMeshProUGUI tickets = Find("My tickets text").GetComponent<TextMeshProUGUI>();
            Run(() => tickets.text == "1,234", "the ticket count");
            Assert.Equal("[\"android\",[\"STORE_AQUARIUM\"]]", server.Requests.First(r => r.Path == "api/store_get").Form["arguments"]);
            Assert.Equal(new[] { "Category - 0", "Category - 1" }, Find("Item Scroll Area").Cast<Transform>().Where(t => t.name != "Category - Base").Select(t => t.name));
        }
    }
}
