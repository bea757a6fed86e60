using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using CYDAVIK.BookPlayer.V1.Audio;
using CYDAVIK.BookPlayer.V1.Book;
using CYDAVIK.BookPlayerUI.V1.UI;
using BookHighlight = CYDAVIK.BookPlayer.V1.Highlight.Highlight;
using CYDAVIK.Core.Synapse.V1;
using Server;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace CYDAVIK.Tests.Books
{
    /// <summary>The book player: a book read page by page, its highlights following the narration.</summary>
    public class BookPlayerTests : IDisposable
    {
        public BookPlayerTests() { EngineLoop.Reset(); }

        public void Dispose()
        {
            if (File.Exists(Devices)) File.Delete(Devices);
            EngineLoop.Reset();
        }

        /// <summary>A silent 16-bit mono WAV of about that length whose bytes are all ASCII (the server stand-in answers text).</summary>
        internal static string Narration(float seconds)
        {
            const int rate = 1024;
            for (int n = (int)(seconds * rate); ; n++)
            {
                var bytes = new List<byte>();
                void Add(string s) => bytes.AddRange(Encoding.ASCII.GetBytes(s));
                void Int(int v, int size) { for (int i = 0; i < size; i++) bytes.Add((byte)(v >> (8 * i))); }
                Add("RIFF"); Int(36 + 2 * n, 4); Add("WAVEfmt "); Int(16, 4); Int(1, 2); Int(1, 2); Int(rate, 4); Int(rate * 2, 4); Int(2, 2); Int(16, 2);
                Add("data"); Int(2 * n, 4);
                if (bytes.All(b => b < 0x80))
                    return Encoding.ASCII.GetString(bytes.ToArray()) + new string('\0', 2 * n);
            }
        }

        [Fact]
        public void ABookIsReadPageByPageWithItsHighlightsFollowingTheNarration()
        {
            ServerStandIn server = App.StartAsStudent();
            TicketMachineData tickets = null;
            Transmitter.instance.AddListener<TicketMachineDataSC>(c => tickets = c.TicketMachineData);
            BookplayerAudioPlayer narration = OpenBook();
            PageFlipAnimator book = UnityEngine.Object.FindObjectsOfType<PageFlipAnimator>().First(a => a.name == PageFlipAnimator.INSTANCE_NAME);
            Assert.Contains(server.Requests, r => r.Path == "api/unity_get_bundles" && r.Form["arguments"].Contains("Book_21645"));

            // The cover until the first break (1.5 s), no words lit.
            ReadTo(narration, 1f);
            Assert.Equal(0, book.CurrentFlip);
            Assert.Empty(LitWords());

            // Pages 1-2 (turned at 1.5 s), halfway through the word that starts at 3 s.
            ReadTo(narration, 3.5f);
            Assert.Equal(1, book.CurrentFlip);
            Assert.InRange(Assert.Single(LitWords()), 0.3f, 0.8f);

            // Pages 3-4 (turned at 4 s): page 4's word (5.5 s) not yet reached, page 3's (4.5 s) half lit.
            ReadTo(narration, 5f);
            Assert.Equal(2, book.CurrentFlip);
            Assert.Contains(LitWords(), f => f > 0.3f && f < 0.8f);

            ReadTo(narration, 7f);
            Assert.Equal(3, book.CurrentFlip);

            App.Run(() => tickets != null, "the tickets at the end of the book");
            Assert.StartsWith("[\"99\"", server.Requests.Single(r => r.Path == "api/user_end_activity").Form["arguments"]);
            Assert.Equal(3, tickets.numberOfTickets);
            App.Run(() => CYDAVIK.Core.V1.TicketMachine.TicketMachine.Find() != null, "the ticket machine shown");
        }

        /// <summary>Opens the book (cid 21645: eight pages, covers included, turned at 1.5 s, 4 s and 6.5 s of an 8 s narration, with a glossary)
        /// by a tap on its cover in the library, and waits for its narration.</summary>
        static BookplayerAudioPlayer OpenBook()
        {
            App.Tap(LibraryTests.OpenLibrary().gameObject);
            BookplayerAudioPlayer narration = null;
            App.Run(() => (narration = UnityEngine.Object.FindObjectsOfType<BookplayerAudioPlayer>().FirstOrDefault(a => a.name == "AudioPlayer")) != null
                && narration.IsAudioPlaying(), "the narration playing");
            return narration;
        }

        /// <summary>A box that overlaps the one before it on its line is dropped as a duplicate; here the last box of page 1.</summary>
        [Fact]
        public void AWordWhoseLastBoxOverlapsTheOneBeforeItIsReadWithoutAnError()
        {
            ServerStandIn server = App.StartAsStudent();
            var book = Newtonsoft.Json.Linq.JObject.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "ServerData", "api", "user_start_activity", "21645.json")));
            ((Newtonsoft.Json.Linq.JArray)book.SelectToken("payload.engine_info.content_info.pages[1].highlight[0].boxes"))
                .Add(Newtonsoft.Json.Linq.JObject.Parse("{ \"x\": 30, \"y\": 20, \"width\": 20, \"height\": 20 }"));
            server.SetAnswer("api/user_start_activity", book.ToString());
            BookplayerAudioPlayer narration = OpenBook();
            List<string> errors = App.Logged();

            // Page 1's word (2-3 s) read to its end, halfway through page 2's (3 s).
            ReadTo(narration, 3.5f);
            Assert.Empty(errors);
            Assert.InRange(Assert.Single(LitWords()), 0.3f, 0.8f);
        }

        [Fact]
        public void ABookWhoseGlossaryCannotBeHadIsReadWithoutItsGlossaryButton()
        {
            ServerStandIn server = App.StartAsStudent();
            server.SetAnswer("api/activity_get_glossary_info", "{ \"success\": false }");
            OpenBook();

            Assert.Equal("[21645,\"android\" ]", server.Requests.Single(r => r.Path == "api/activity_get_glossary_info").Form["arguments"]);
            Assert.DoesNotContain(server.Requests, r => r.Path == "api/unity_get_bundles" && r.Form["arguments"].Contains("Glossary_"));
            Assert.False(App.Find("FooterInstance").Find("Buttons/ButtonGlossary/Button").gameObject.activeSelf);
        }

        /// <summary>A tap on the footer's control at that path.</summary>
        static void Tap(string control) => App.Tap(App.Child(App.Find(UIFooterManager.INSTANCE_NAME), control));

        [Fact]
        public void WithPauseAfterPageTheNarrationWaitsAtTheEndOfEachPageUntilPlay()
        {
            App.StartAsStudent();
            BookplayerAudioPlayer narration = OpenBook();
            PageFlipAnimator book = UnityEngine.Object.FindObjectsOfType<PageFlipAnimator>().First(a => a.name == PageFlipAnimator.INSTANCE_NAME);
            Tap("Buttons/ButtonPauseToRead/Button");

            // The cover read to its break (1.5 s); the play/pause button reads pages 1-2 to theirs (4 s).
            App.Run(() => !narration.IsAudioPlaying(), "the stop at the cover's end", 200);
            Assert.Equal(0, book.CurrentFlip);
            Tap("m_playPauseButton");
            App.Run(() => !narration.IsAudioPlaying(), "the stop at page 2's end", 200);
            Assert.Equal(1, book.CurrentFlip);
            Assert.InRange(narration.GetCurrentAudioTime(), 3.9f, 4.2f);

            // Pause after page off, play reads on: pages 3-4 with page 3's word (4.5 s) half lit; the button pauses again.
            Tap("Buttons/ButtonPauseToRead/Button");
            Tap("m_playPauseButton");
            ReadTo(narration, 5f);
            Assert.Equal(2, book.CurrentFlip);
            Assert.Contains(LitWords(), f => f > 0.3f && f < 0.8f);
            Tap("m_playPauseButton");
            Assert.False(narration.IsAudioPlaying());
        }

        [Fact]
        public void TheSlowerButtonReadsOnFromTheSlowNarration()
        {
            ServerStandIn server = App.StartAsStudent();
            BookplayerAudioPlayer narration = OpenBook();
            ReadTo(narration, 1f);

            Tap("Buttons/ButtonSlower/Button");

            App.Run(() => narration.m_useSlowerAudio && narration.IsAudioPlaying(), "the slow narration read");
            Assert.Contains(server.Requests, r => r.Path == "books/21645_slow.mp3");
        }

        /// <summary>The settings button opens the highlight colours (the book's own chosen); a colour lights the words, and the unfocus
        /// button closes the panel.</summary>
        [Fact]
        public void TheSettingsColourLightsTheWordsAndTheUnfocusButtonClosesIt()
        {
            App.StartAsStudent();
            BookplayerAudioPlayer narration = OpenBook();
            GameObject panel = App.Find(UISettingsPanelManager.CONTAINER_NAME).GetChild(0).gameObject;
            Assert.False(panel.activeSelf);

            Tap("Buttons/ButtonSettings/Button");
            Assert.True(panel.activeSelf);
            Assert.True(App.Find<Toggle>("ColorButton1").isOn);
            ReadTo(narration, 3.5f);
            App.Tap(App.Find("ColorButton3").gameObject);
            Assert.False(App.Find<Toggle>("ColorButton1").isOn);
            Color lit = UnityEngine.Object.FindObjectsOfType<BookHighlight>().Single(h => h.gameObject.activeInHierarchy).m_highlightForeground.color;
            Assert.Equal(new[] { 0xF0, 0x66, 0x6E, 0x80 }, new[] { lit.r, lit.g, lit.b, lit.a }.Select(c => (int)Math.Round(c * 255)).ToArray());

            Tap("m_unfocusButton");
            EngineLoop.RunFrames(2);
            Assert.False(panel.activeSelf);
        }

        [Fact]
        public void TheShowHideButtonSlidesTheFooterAwayAndBack()
        {
            App.StartAsStudent();
            OpenBook();
            RectTransform footer = App.Find<RectTransform>(UIFooterManager.INSTANCE_NAME);
            Assert.Equal(0f, footer.anchoredPosition.x);

            // Out to its show/hide button's width (an 800-wide footer, an 80-wide button), then back.
            Tap("Buttons/ButtonShowHide/Button");
            App.Run(() => footer.anchoredPosition.x == -720f, "the footer hidden", 100);
            Tap("Buttons/ButtonShowHide/Button");
            App.Run(() => footer.anchoredPosition.x == 0f, "the footer shown", 100);
        }

        [Fact]
        public void TheRepeatButtonReadsThePageAgain()
        {
            App.StartAsStudent();
            BookplayerAudioPlayer narration = OpenBook();
            PageFlipAnimator book = UnityEngine.Object.FindObjectsOfType<PageFlipAnimator>().First(a => a.name == PageFlipAnimator.INSTANCE_NAME);
            ReadTo(narration, 3f);

            // Pages 1-2 began at 1.5 s.
            App.Tap(App.Child(App.Find(UIReadAgainButtonManager.INSTANCE_NAME), "Button"));
            EngineLoop.RunFrames(1);
            Assert.InRange(narration.GetCurrentAudioTime(), 1.5f, 1.8f);
            Assert.Equal(1, book.CurrentFlip);
        }

        [Fact]
        public void TheGlossaryOpensOverThePausedBookAndPlaysAWord()
        {
            ServerStandIn server = App.StartAsStudent();
            BookplayerAudioPlayer narration = OpenBook();
            Assert.Contains(server.Requests, r => r.Path == "api/unity_get_bundles" && r.Form["arguments"].Contains("Glossary_21645"));

            Tap("Buttons/ButtonGlossary/Button");
            EngineLoop.RunFrames(2);
            Assert.True(App.Find("GlossaryPanel").gameObject.activeSelf);
            Assert.False(narration.IsAudioPlaying());

            App.Tap(App.Child(App.Find("GlossaryPanel"), "cat"));
            App.Run(() => server.Requests.Any(r => r.Path == "glossary/cat.mp3"), "the word's sound");
        }

        /// <summary>This device's memory thresholds (the build's Resources under the data root come first).</summary>
        static readonly string Devices = Path.Combine(Path.GetDirectoryName(Application.persistentDataPath), "Resources", "!PrefabsForBuildOnly",
            "MemoryManager", "MemoryManagerDevices.json");

        [Fact]
        public void AMemoryReleaseWhileABookIsReadKeepsItsNarration()
        {
            // A threshold above any heap: the memory manager asks for a release at each of its heap checks (every 5 s).
            Directory.CreateDirectory(Path.GetDirectoryName(Devices));
            File.WriteAllText(Devices, "{ \"devices\": [ { \"device_type\": \"default\", \"memory_threshhold\": 4294967295 } ] }");
            App.StartAsStudent();
            BookplayerAudioPlayer narration = OpenBook();
            ReleaseMemorySC released = null;
            Transmitter.instance.AddListener<ReleaseMemorySC>(c => released = c);

            App.Run(() => released != null, "the memory manager's release", 200);
            ReadTo(narration, narration.GetCurrentAudioTime() + 0.5f);
            Assert.True(narration.IsAudioPlaying());
        }

        [Fact]
        public void PlayAgainOpensTheSameBookAnewWithoutStackingIt()
        {
            ServerStandIn server = App.StartAsStudent();
            TicketMachineDataSC end = null;
            Transmitter.instance.AddListener<TicketMachineDataSC>(c => end = c);
            OpenBook();
            // At the book's end the ticket machine counts the tickets, then shows its Play Again button.
            App.Run(() => end != null, "the end of the book");
            var asked = new List<NavigationEventRequestedSC>();
            Transmitter.instance.AddListener<NavigationEventRequestedSC>(asked.Add);

            Pages.TicketMachineTests.TapPlayAgain();

            NavigationEventRequestedSC again = Assert.Single(asked, c => c.m_scene == "BookPlayerMain");
            Assert.Equal("21645", again.m_parameters["cid"]);
            Assert.True(again.m_doNotStack);
            App.Run(() => server.Requests.Count(r => r.Path == "api/user_start_activity" && r.Form["arguments"].StartsWith("[\"21645\"")) == 2, "the book started again");
        }

        static void ReadTo(BookplayerAudioPlayer narration, float seconds) =>
            App.Run(() => narration.GetCurrentAudioTime() >= seconds, "the narration at " + seconds + " s");

        /// <summary>How far each shown word highlight is filled.</summary>
        static float[] LitWords() => UnityEngine.Object.FindObjectsOfType<BookHighlight>().Where(h => h.gameObject.activeInHierarchy)
            .Select(h => h.m_highlightForeground.fillAmount).ToArray();
    }
}
