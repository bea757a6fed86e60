using System.Linq;
using CYDAVIK.BasicsLandingPage.MonoMVC.V1;
using CYDAVIK.BasicsSubpages.V1;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Core.V1.Scenes;
using CYDAVIK.StudentHomepage.V1;
using CYDAVIK.UI.V1;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace CYDAVIK.Tests.Homepage
{
    /// <summary>The Basics landing page from its homepage tile, and a Basics subpage opened from it.</summary>
    public class BasicsTests
    {
        // The assets answer: where the landing page and the alphabet subpage documents lie on the CDN.
        const string Assets = "{ \"success\": true, \"payload\": { \"asset_info\": { \"landing_page_es_US_payload\": " +
            "{ \"landing_page_payload\": \"/basics/landing\", \"alphabet_payload\": \"/basics/alphabet\", \"actividades_en_espanol_payload\": \"/basics/espanol\" } } } }";
        const string Landing = "{ \"analyticsPageView\": [ { \"url\": \"/basics\", \"area\": \"basics\", \"page_detail\": \"landing\" } ], \"sections\": [" +
            " { \"sectionName\": \"Reading\", \"subpages\": [ { \"id\": \"1\", \"name\": \"Alphabet\", \"pageType\": \"ALPHABET\", \"linkType\": \"UNITY\" } ] }," +
            " { \"sectionName\": \"Fun\", \"subpages\": [ { \"id\": \"2\", \"name\": \"Games\", \"pageType\": \"GAMES\", \"linkType\": \"NATIVE\", \"navigationId\": \"html5/abc/games\" }," +
            " { \"id\": \"3\", \"name\": \"Actividades\", \"pageType\": \"ACTIVIDADES_EN_ESPANOL\", \"linkType\": \"UNITY\" } ] } ] }";
        const string Alphabet = "{ \"subpageName\": \"alphabet\", \"subpageType\": \"ALPHABET\", \"analyticsPageView\": [ { \"url\": \"/basics/alphabet\", \"area\": \"basics\" } ]," +
            " \"content\": [ { \"id\": \"a\", \"title\": \"a\", \"headerTitle\": \"letter a\", \"linkType\": \"NATIVE\", \"URL\": \"html5/abc/letter_a\", \"buttonImage\": \"a.png\" } ] }";

        // The Spanish activities: the subpage document, the navigation build naming the section pages, and two of those pages.
        const string Espanol = "{ \"subpageName\": \"actividades_en_espanol\", \"subpageType\": \"ACTIVIDADES_EN_ESPANOL\", \"analyticsPageView\": [ { \"url\": \"/basics/es\" } ], \"content\": [] }";
        const string SpanishBuild = "{ \"success\": true, \"payload\": { \"page_files\": { " +
            "\"1\": { \"page_id\": 1, \"page_name\": \"en_Basics_Spanish Books_Books\", \"url\": \"/basics/libros\" }, " +
            "\"2\": { \"page_id\": 2, \"page_name\": \"en_Basics_Spanish Books_Puzzles\", \"url\": \"/basics/rompecabezas\" } } } }";
        const string Libros = "{ \"id\": \"1\", \"activity_info\": { \"10\": { \"id\": 10, \"type\": \"book\", \"icontext\": \"El Gato\", \"icon_original\": \"art/gato.png\" }, " +
            "\"11\": { \"id\": 11, \"type\": \"book\", \"icontext\": \"El Perro\", \"icon_original\": \"art/perro.png\" } } }";
        const string Rompecabezas = "{ \"id\": \"2\", \"activity_info\": { \"20\": { \"id\": 20, \"type\": \"puzzle\", \"icontext\": \"La Casa\", \"icon_original\": \"art/casa.png\" } } }";

        public BasicsTests()
        {
            EngineLoop.Reset();
        }

        static string Text(string name) => App.Find(name).GetComponentInChildren<TextMeshProUGUI>().text;

        static void Press(string path) => App.Tap(App.Child(App.Find(path), "Activity"));

        static Server.ServerStandIn Start()
        {
            var server = Tiles.Start("{ \"success\": true, \"payload\": { \"path_info\": { \"level\": 3 } } }",
                "api/unity_get_assets", Assets, "basics/landing", Landing, "basics/alphabet", Alphabet, "basics/espanol", Espanol,
                "api/get_navigation_build", SpanishBuild, "basics/libros", Libros, "basics/rompecabezas", Rompecabezas);
            Tiles.Tap(StudentHomepageButtonType.BASICS);
            App.RunTo("BasicsLandingMain");
            App.Run(() => BasicLandingPageManagerMVC.Instance != null && BasicLandingPageManagerMVC.Instance.m_txtSectionTwo.text == "Fun", "the landing page");
            EngineLoop.RunFrames(2);
            return server;
        }

        /// <summary>The tile opens the Basics landing page: it asks for the learner's language's assets, loads the landing
        /// document from the CDN and names its sections and subpages; a web subpage navigates to its page.</summary>
        [Fact]
        public void TheTileOpensTheLandingPageFromItsCdnDocument()
        {
            var server = Start();
            Assert.Contains(server.Requests, r => r.Path == "api/unity_get_assets" && r.Form["arguments"] == "[[\"basics_payload_es-US\"]]");
            Assert.Equal("Reading", BasicLandingPageManagerMVC.Instance.m_txtSectionOne.text);
            Assert.Equal(new[] { "Alphabet", "Games" }, new[] { Text("First"), Text("Second") });

            NavigationEventRequestedSC asked = null;
            Transmitter.instance.AddListener<NavigationEventRequestedSC>(c => asked = c);
            Press("Second");
            Assert.Equal("/html5/abc/games", asked.m_scene);
        }

        /// <summary>Where neither the learner's language's nor the default language's Basics list names any assets, the landing
        /// page asks once for each and then reports the failure, instead of asking again and again.</summary>
        [Fact]
        public void AListWithoutAssetsIsAskedForOncePerLanguage()
        {
            var server = Tiles.Start("{ \"success\": true, \"payload\": { \"path_info\": { \"level\": 3 } } }",
                "api/unity_get_assets", "{ \"success\": true, \"payload\": { } }");
            var errors = App.Logged();
            Tiles.Tap(StudentHomepageButtonType.BASICS);
            App.RunTo("BasicsLandingMain");
            App.Run(() => errors.Contains("Failed to get assets for BasicLandingPageManagerMVC"), "the failure");
            EngineLoop.RunFrames(30);
            Assert.Equal(2, server.Requests.Count(r => r.Path == "api/unity_get_assets" && r.Form["arguments"].Contains("basics_payload_")));
        }

        /// <summary>A Basics subpage: the landing page's Alphabet button sets the webview's return cookie, loads the subpage
        /// document and fills the grid; an item opens its activity and the visited subpages are kept for the way back.</summary>
        [Fact]
        public void ASubpageFillsItsGridAndRemembersItselfWhenAnActivityOpens()
        {
            Start();
            SetWebviewCookieSC cookie = null;
            Transmitter.instance.AddListener<SetWebviewCookieSC>(c => cookie = c);
            Press("First");
            App.Run(() => Object.FindObjectOfType<DynamicSubpageView>()?.m_container.transform.childCount == 1, "the alphabet subpage");
            Assert.Equal("/html5/abc/basics/menu_alphabet", cookie.m_cookie);
            var item = Object.FindObjectOfType<DynamicSubpageView>().m_container.transform.GetChild(0);
            Assert.Equal("Letter a", item.GetComponentInChildren<Text>().text);

            NavigationEventRequestedSC asked = null;
            Transmitter.instance.AddListener<NavigationEventRequestedSC>(c => asked = c);
            App.Tap(item.gameObject);
            Assert.Equal("/html5/abc/letter_a", asked.m_scene);
            Assert.Equal("[0]", PlayerPrefs.GetString("SUBPAGE_PLAYER_PREFS"));
        }
    
        /// <summary>The Alphabet button tapped twice opens its subpage once; back closes it, and a further back, with no subpage left,
        /// stays on the landing page.</summary>
        [Fact]
        public void BackWithEverySubpageClosedStaysOnTheLandingPage()
        {
            Start();
            Press("First");
            Press("First");
            App.Run(() => Object.FindObjectOfType<DynamicSubpageView>()?.GetComponent<CanvasGroup>().alpha == 1, "the alphabet subpage shown");
            EngineLoop.RunFrames(30);
            var errors = App.Logged((message, type) => type == LogType.Exception);
            App.Back();
            App.Run(() => Object.FindObjectOfType<DynamicSubpageView>() == null, "the subpage closed");
            App.Back();
            EngineLoop.RunFrames(30);
            Assert.Empty(errors);
            Assert.Equal("BasicsLandingMain", App.Scene);
        }
    
        /// <summary>(With the stand-in's own documents.) The landing page's Alphabet opens its subpage with its letters, and tells the
        /// analytics its page (wall, category and section).</summary>
        [Fact]
        public void TheStandInsDocumentsOpenTheAlphabet()
        {
            Tiles.Start(null);
            Tiles.Tap(StudentHomepageButtonType.BASICS);
            App.RunTo("BasicsLandingMain");
            App.Run(() => BasicLandingPageManagerMVC.Instance != null && BasicLandingPageManagerMVC.Instance.m_txtSectionOne.text == "Reading", "the landing page");
            Press("First");
            App.Run(() => Object.FindObjectOfType<DynamicSubpageView>()?.m_container.transform.childCount == 1, "the alphabet subpage");
            Assert.Equal("basics::reading::alphabet::", CYDAVIK.Analytics.V1.AnalyticsTranslator.instance.GetPageDetail());
        }

        /// <summary>Basics Spanish activities: the subpage asks for the Basics navigation build in English, lays out the books page's
        /// activities, and its Puzzles button loads that section's page.</summary>
        [Fact]
        public void TheSpanishActivitiesShowEachSectionsPage()
        {
            var server = Start();
            Press("Third");
            App.Run(() => Names().Count == 2, "the books");
            Assert.Equal("[\"Basics\",\"\",\"en\",\"\"]", server.Requests.Single(r => r.Path == "api/get_navigation_build").Form["arguments"]);
            Assert.Equal(new[] { "El Gato", "El Perro" }, Names().OrderBy(n => n));
            Tap("Rompecabezas_Button");
            App.Run(() => server.Requests.Any(r => r.Path == "basics/rompecabezas"), "the puzzles");
            Tap("Libros_Button");
        }

        /// <summary>(With the stand-in's own documents.) The Spanish activities' sections each show their page (puzzles, art, books), and
        /// a book opens in the book player (activity_location_info).</summary>
        [Fact]
        public void TheStandInsSpanishActivitiesOpenTheirBook()
        {
            var server = Tiles.Start(null);
            Tiles.Tap(StudentHomepageButtonType.BASICS);
            App.RunTo("BasicsLandingMain");
            App.Run(() => BasicLandingPageManagerMVC.Instance != null && BasicLandingPageManagerMVC.Instance.m_txtSectionOne.text == "Reading", "the landing page");
            Press("Second");
            App.Run(() => Names().Contains("El Gato"), "the books");
            Tap("Rompecabezas_Button");
            App.Run(() => Names().SequenceEqual(new[] { "Rompe cabez as" }), "the puzzles");
            Tap("ActividadesArtisticas_Button");
            App.Run(() => Names().SequenceEqual(new[] { "Color ear" }), "the art activities");
            Tap("Libros_Button");
            App.Run(() => Names().SequenceEqual(new[] { "El Gato" }), "the books again");
            App.Tap(Object.FindObjectOfType<BasicsSpanishActivity>().gameObject);
            App.RunTo("BookPlayerMain");
            Assert.Equal("[\"10\",[]]", server.Requests.Single(r => r.Path == "api/activity_location_info").Form["arguments"]);
        }

        /// <summary>A section's book and puzzle tiles load their icons from the CDN onto their icon loaders, which tint the
        /// tile's background (art: its material has the multi-tint shader's colours).</summary>
        [Fact]
        public void TheSpanishActivitiesShowTheirIcons()
        {
            var server = Start();
            server.SetAnswer("art/gato.png", CYDAVIK.Tests.Art.ArtContent.Png(4, 4, Color.red));
            server.SetAnswer("art/perro.png", CYDAVIK.Tests.Art.ArtContent.Png(4, 4, Color.blue));
            Press("Third");
            App.Run(() => Object.FindObjectsOfType<CYDAVIK.OfflineExperience.UnifiedPrefabs.NonVideoActivityIconLoader>()
                .Count(l => l.transform.Find("iconImage").GetComponent<Image>().sprite != null) == 2, "the books' icons");
        }

        /// <summary>A tap on a section button.</summary>
        static void Tap(string button) => App.Tap(App.Find<BasicsSpanishButton>(button).gameObject);

        /// <summary>The activities' names as shown (the page breaks them into centred lines).</summary>
        static System.Collections.Generic.List<string> Names() =>
            Object.FindObjectsOfType<BasicsSpanishActivity>().Select(a => string.Join(" ", a.GetComponentInChildren<TextMeshProUGUI>().text
                .Split(new[] { ' ', '\n' }, System.StringSplitOptions.RemoveEmptyEntries))).ToList();
    }
}
