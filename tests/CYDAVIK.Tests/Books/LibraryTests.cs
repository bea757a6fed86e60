using System;
using System.Linq;
using System.Reflection;
using CYDAVIK.BookPlayer.V1.Audio;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Core.V1.Scenes;
using CYDAVIK.MyLibrary.V1;
using CYDAVIK.MyLibrary.V1.ViewControllers;
using CYDAVIK.StudentHomepage.V1;
using Server;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

namespace CYDAVIK.Tests.Books
{
    /// <summary>My library: its shelves from my_library_build_library, a book's cover, and opening the book in the book player.</summary>
    public class LibraryTests : IDisposable
    {
        public LibraryTests() { EngineLoop.Reset(); }

        public void Dispose() { EngineLoop.Reset(); }

        /// <summary>From the student homepage's map tile to the site map, and a tap on its button there (the way into the library,
        /// the theater, a story).</summary>
        internal static void FromTheSiteMap(string button)
        {
            Store.Stores.ToTheSiteMap();
            Store.Stores.Through("Buttons/" + button);
        }

        /// <summary>Opens the library from the student homepage (through the site map) and waits for a book's cover on its shelf.</summary>
        internal static Image OpenLibrary()
        {
            FromTheSiteMap("GoToLibraryWithGlow/Library");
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
            var faults = new System.Collections.Generic.List<string>();
            Application.logMessageReceived += (message, stack, type) => { if (type == LogType.Exception) faults.Add(message + " " + stack); };
            Image cover = OpenLibrary();
            // The shelves are built without a fault (a row's scroller is sized before its books are handed to it).
            Assert.Empty(faults);

            Transform row = cover.transform.parent.parent.parent.parent.parent;
            Assert.Equal("Animals", row.Find("Plaque/Title").GetComponent<TextMeshProUGUI>().text);
            Assert.True(cover.transform.parent.Find("CompleteCheck").gameObject.activeSelf);
            Assert.Contains(server.Requests, r => r.Path == "library/covers/21645.png");

            App.Tap(cover.gameObject);
            Assert.Equal("/html5/bookplayer?cid=21645&lessonid=7&pathid=3", asked.m_originalSceneName);
            App.RunTo("BookPlayerMain");
            Assert.Equal("LibraryExperience", SceneLoader.instance.navigateParameters["continueTo"]);
            Assert.Equal("3", SceneLoader.instance.navigateParameters["pathId"]);
            App.Run(() => UnityEngine.Object.FindObjectsOfType<BookplayerAudioPlayer>().Any(a => a.name == "AudioPlayer" && a.IsAudioPlaying()), "the book read");
            Assert.StartsWith("[\"21645\"", server.Requests.Single(r => r.Path == "api/user_start_activity").Form["arguments"]);

            // The book's back button returns to the library, and the book is taken down without a fault.
            faults.Clear();
            App.Tap(App.Child(App.Find("UIBackButton"), "Button"));
            App.RunTo("LibraryExperience");
            Assert.DoesNotContain(faults, f => f.Contains("BookPlayer"));
        }
    
        [Fact]
        public void TappingAShelfsPlaqueOpensItsCategoryWithItsRows()
        {
            ServerStandIn server = App.StartAsStudent();
            server.SetAnswer("api/my_library_get_categories", "{ \"success\": true, \"payload\": { \"general_category_info\": { \"all\": { \"audio\": \"a.mp3\" } }, " +
                "\"categories\": { \"animals\": { \"info\": { \"label\": \"All Animals\", \"category_key\": \"animals\" }, \"activities\": [" +
                string.Join(",", Enumerable.Range(1, 9).Select(i => "{ \"id\": " + (100 + i) + ", \"type\": \"book\", \"url\": \"html5/bookplayer\", \"icon_original\": \"c/" + i + ".png\", \"sound\": \"s.mp3\", \"category_key\": \"animals\" }")) + "] } } } }");
            Image cover = OpenLibrary();

            App.Tap(cover.transform.parent.parent.parent.parent.parent.Find("Plaque").gameObject);

            App.Run(() => UnityEngine.Object.FindObjectsOfType<BookRowView>().Count(r => r.gameObject.activeInHierarchy) == 2, "the category's two rows");
            Assert.Equal("[[\"animals\"]]", server.Requests.Single(r => r.Path == "api/my_library_get_categories").Form["arguments"]);
            App.Run(() => server.Requests.Count(r => r.Path.StartsWith("c/")) == 9, "the category's nine covers");
        }

        /// <summary>The category's icon is not on the CDN when the selector's button asks for it; once it is, the category's header
        /// asks for it again and shows it.</summary>
        [Fact]
        public void AnIconThatFailedIsDownloadedAgainWhenAskedAgain()
        {
            ServerStandIn server = App.StartAsStudent();
            foreach (string api in new[] { "api/my_library_build_library", "api/my_library_get_categories" })
                server.SetAnswer(api, System.IO.File.ReadAllText(System.IO.Path.Combine(AppContext.BaseDirectory, "ServerData", api + ".json")).Replace("icons/animals.png", "icons/later.png"));
            Image cover = OpenLibrary();
            App.Run(() => server.Requests.Any(r => r.Path == "library/icons/later.png"), "the icon asked for");
            EngineLoop.RunFrames(5);
            server.SetAnswer("library/icons/later.png", System.IO.File.ReadAllBytes(System.IO.Path.Combine(AppContext.BaseDirectory, "ServerData", "library", "icons", "animals.png")));

            App.Tap(cover.transform.parent.parent.parent.parent.parent.Find("Plaque").gameObject);

            App.Run(() => UnityEngine.Object.FindObjectsOfType<Image>().Any(i => i.name == "Icon" && i.transform.parent.name == "Category UI" && i.sprite != null), "the category's icon");
        }

        [Fact]
        public void TheLibrarysBackButtonGoesToTheSiteMap()
        {
            App.StartAsStudent();
            OpenLibrary();
            NavigationEventRequestedSC asked = null;
            Transmitter.instance.AddListener<NavigationEventRequestedSC>(c => asked = c);

            App.Tap(UnityEngine.Object.FindObjectsOfType<Button>().First(b => b.name == "BackButton" && b.transform.parent.name == "_controllerViewTarget").gameObject);

            Assert.Equal("SiteMap", asked.m_scene);
        }
    }
}
