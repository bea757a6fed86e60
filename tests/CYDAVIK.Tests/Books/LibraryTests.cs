using System;
using System.Linq;
using System.Reflection;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.MyLibrary.V1;
using CYDAVIK.MyLibrary.V1.ViewControllers;
using Server;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace CYDAVIK.Tests.Books
{
    /// <summary>My library: its shelves from my_library_build_library, a book's cover, and opening the book.</summary>
    public class LibraryTests : IDisposable
    {
        public LibraryTests() { EngineLoop.Reset(); }

        public void Dispose()
        {
            SceneManager.sceneLoaded -= BuildLibraryArt;
            EngineLoop.Reset();
        }

        static GameObject Sized(GameObject go, float width, float height)
        {
            ((RectTransform)go.transform).sizeDelta = new Vector2(width, height);
            return go;
        }

        /// <summary>A scroll view of that size with its viewport and content, as Unity's Scroll View.</summary>
        static void Scroller(GameObject at, bool vertical, float width, float height)
        {
            var scroll = Sized(at, width, height).AddComponent<ScrollRect>();
            scroll.viewport = (RectTransform)Sized(App.Child(at.transform, "Viewport"), width, height).transform;
            scroll.content = (RectTransform)App.Child(at.transform, "Viewport/Content").transform;
            scroll.vertical = vertical;
            scroll.horizontal = !vertical;
        }

        /// <summary>The library's scene art under the context's view target: header, shelves scroller, back button.</summary>
        static void BuildLibraryArt(Scene scene, LoadSceneMode mode)
        {
            if (scene.name != "LibraryExperience") return;
            var context = UnityEngine.Object.FindObjectOfType<MyLibraryContext>();
            var target = ((GameObject)typeof(MyLibraryContext).GetField("_controllerViewTarget", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(context)).transform;
            Transform header = App.Child(target, "Content/Header").transform;
            header.gameObject.AddComponent<Animator>();
            foreach (string path in new[] { "buttons/Categories", "Category_Menu/Categories", "Category_Menu/Shade", "Category_Menu/Close", "UI/Library UI" })
                App.Child(header, path);
            App.Child(header, "UI/Category UI/Icon").AddComponent<Image>();
            App.Child(header, "UI/Category UI/ShelfName").AddComponent<TextMeshProUGUI>();
            GameObject shelves = App.Child(target, "Content/Scroll View");
            shelves.AddComponent<Animator>();
            Scroller(shelves, true, 1000, 600);
            App.Child(target, "BackButton").AddComponent<Button>();
        }

        /// <summary>The shelf row, book and category button prefabs (Resources/Prefab).</summary>
        static void RegisterLibraryPrefabs()
        {
            Resources.RegisterPrefab("Prefab/Slot_Main", () =>
            {
                var row = Sized(new GameObject("Slot_Main", typeof(RectTransform)), 1000, 200);
                Scroller(App.Child(row.transform, "Scroller"), false, 1000, 200);
                App.Child(row.transform, "Scroller/Viewport/All_Books").AddComponent<CanvasGroup>();
                App.Child(row.transform, "Plaque").AddComponent<Image>();
                App.Child(row.transform, "Plaque/Title").AddComponent<TextMeshProUGUI>();
                App.Child(row.transform, "BOOKS").AddComponent<HorizontalLayoutGroup>();
                return row;
            });
            Resources.RegisterPrefab("Prefab/Slot_Category", () =>
            {
                var row = Sized(new GameObject("Slot_Category", typeof(RectTransform)), 1000, 200);
                App.Child(row.transform, "BOOKS").AddComponent<HorizontalLayoutGroup>();
                App.Child(row.transform, "Plaque/Title").AddComponent<TextMeshProUGUI>();
                return row;
            });
            Resources.RegisterPrefab("Prefab/Book", () =>
            {
                var book = Sized(new GameObject("Book", typeof(RectTransform)), 120, 160);
                App.Child(book.transform, "Cover").AddComponent<Image>();
                App.Child(book.transform, "Shadow").AddComponent<Image>();
                App.Child(book.transform, "CompleteCheck");
                App.Child(book.transform, "LoadingShadow");
                return book;
            });
            Resources.RegisterPrefab("Prefab/Category_Button", () =>
            {
                var button = new GameObject("Category_Button", typeof(RectTransform), typeof(Image), typeof(Button));
                App.Child(button.transform, "Text").AddComponent<TextMeshProUGUI>();
                return button;
            });
        }

        /// <summary>Opens the library from the student homepage and waits for a book's cover on its shelf.</summary>
        static Image OpenLibrary(ServerStandIn server)
        {
            RegisterLibraryPrefabs();
            SceneManager.sceneLoaded += BuildLibraryArt;
            server.SetAnswer("library/covers/21645.png", "not a real png");
            Transmitter.instance.Send(new NavigationEventRequestedSC("LibraryExperience"));
            Image cover = null;
            App.Run(() => (cover = UnityEngine.Object.FindObjectsOfType<Image>().FirstOrDefault(i => i.name == "Cover" && i.sprite != null && i.gameObject.activeInHierarchy)) != null, "a book's cover");
            return cover;
        }

        [Fact]
        public void TheLibraryShowsItsShelvesAndOpensABookWithTheWayBack()
        {
            ServerStandIn server = App.StartAsStudent();
            NavigationEventRequestedSC asked = null;
            Transmitter.instance.AddListener<NavigationEventRequestedSC>(c => asked = c);
            Image cover = OpenLibrary(server);

            Transform row = cover.transform.parent.parent.parent.parent.parent;
            Assert.Equal("Animals", row.Find("Plaque/Title").GetComponent<TextMeshProUGUI>().text);
            Assert.True(cover.transform.parent.Find("CompleteCheck").gameObject.activeSelf);
            Assert.Contains(server.Requests, r => r.Path == "library/covers/21645.png");

            MovieTheaterTests.Tap(cover.gameObject);
            Assert.Equal("/html5/book.php?cid=21645&lessonid=7&pathid=3", asked.m_scene);
            Assert.Equal("LibraryExperience", asked.m_parameters["continueTo"]);
            Assert.Equal("3", asked.m_parameters["pathId"]);
        }
    
        [Fact]
        public void TappingAShelfsPlaqueOpensItsCategoryWithItsRows()
        {
            ServerStandIn server = App.StartAsStudent();
            server.SetAnswer("api/my_library_get_categories", "{ \"success\": true, \"payload\": { \"general_category_info\": { \"all\": { \"audio\": \"a.mp3\" } }, " +
                "\"categories\": { \"animals\": { \"info\": { \"label\": \"All Animals\", \"category_key\": \"animals\" }, \"activities\": [" +
                string.Join(",", Enumerable.Range(1, 9).Select(i => "{ \"id\": " + (100 + i) + ", \"type\": \"book\", \"url\": \"html5/book.php\", \"icon_original\": \"c/" + i + ".png\", \"sound\": \"s.mp3\", \"category_key\": \"animals\" }")) + "] } } } }");
            Image cover = OpenLibrary(server);

            MovieTheaterTests.Tap(cover.transform.parent.parent.parent.parent.parent.Find("Plaque").gameObject);

            App.Run(() => UnityEngine.Object.FindObjectsOfType<BookRowView>().Count(r => r.gameObject.activeInHierarchy) == 2, "the category's two rows");
            Assert.Equal("[[\"animals\"]]", server.Requests.Single(r => r.Path == "api/my_library_get_categories").Form["arguments"]);
            App.Run(() => server.Requests.Count(r => r.Path.StartsWith("c/")) == 9, "the category's nine covers");
        }

        [Fact]
        public void TheLibrarysBackButtonGoesToTheSiteMap()
        {
            ServerStandIn server = App.StartAsStudent();
            OpenLibrary(server);
            NavigationEventRequestedSC asked = null;
            Transmitter.instance.AddListener<NavigationEventRequestedSC>(c => asked = c);

            UnityEngine.Object.FindObjectsOfType<Button>().First(b => b.name == "BackButton" && b.transform.parent.name == "_controllerViewTarget").onClick.Invoke();

            Assert.Equal("SiteMap", asked.m_scene);
        }
    }
}
