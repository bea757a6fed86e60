using System;
using System.Linq;
using System.Reflection;
using CYDAVIK.UnityAudio.V1;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace CYDAVIK.Tests.Pages
{
    /// <summary>The music keyboard a subject page opens: its notes from the server, a key press that plays its note, the keys' labels.</summary>
    public class KeyboardTests : IDisposable
    {
        public KeyboardTests() { EngineLoop.Reset(); }
        public void Dispose() => EngineLoop.Reset();

        /// <summary>A one-second 8-bit WAV whose bytes are all below 0x80 (the server stand-in answers text).</summary>
        internal static string Wav() => "RIFF" + "\u0064\u001F\0\0" + "WAVEfmt " + "\u0010\0\0\0" + "\u0001\0\u0001\0" + "\u0040\u001F\0\0" + "\u0040\u001F\0\0"
            + "\u0001\0\u0008\0" + "data" + "\u0040\u001F\0\0" + new string('@', 8000);

        /// <summary>Opens the keyboard as the app does: the Things To Do carousel's music page opens the music subject page, which lists
        /// the Keyboard category it adds to music, and a tap on it opens the keyboard. The server's answers (pairs of path and document) are set before the login.</summary>
        static GameObject OpenFromTheMusicPage(params string[] answers)
        {
            new CYDAVIK.Tests.Homepage.SubjectPageTests(); // the subject page's art and the homepage's tiles, as its tests set them
            CYDAVIK.Tests.Homepage.Tiles.Start(null, new[] { "api/get_navigation_build",
                "{ \"success\": true, \"payload\": { \"navigation_grade_level_info\": [ \"Kindergarten\" ], \"page_files\": {}, " +
                "\"navigation_nodes\": [ { \"key\": \"en-tk-mu-kind\", \"label\": \"Music\", \"child_nodes\": [] } ] } }" }.Concat(answers).ToArray());
            // (The stand-in's Things To Do carousel: its second page is music.)
            CYDAVIK.Tests.Homepage.Tiles.Next(CYDAVIK.StudentHomepage.V1.StudentHomepageButtonType.THINGS_TO_DO);
            CYDAVIK.Tests.Homepage.Tiles.Tap(CYDAVIK.StudentHomepage.V1.StudentHomepageButtonType.THINGS_TO_DO);
            App.RunTo("SubjectPageMain");
            CYDAVIK.SubjectPage.SubjectPageCategory category = null;
            App.Run(() => (category = UnityEngine.Object.FindObjectsOfType<CYDAVIK.SubjectPage.SubjectPageCategory>().FirstOrDefault(c => c.APIKey == "en-tk-mu-kb-kind")) != null
                && Keyboard.KeyboardObject != null, "the keyboard category");
            App.Tap(category.gameObject);
            FieldInfo opened = typeof(CYDAVIK.SubjectPage.SubjectPageBuilder).GetField("m_keyboard", BindingFlags.Instance | BindingFlags.NonPublic);
            App.Run(() => (GameObject)opened.GetValue(CYDAVIK.SubjectPage.SubjectPageBuilder.Instance) != null, "the keyboard");
            return (GameObject)opened.GetValue(CYDAVIK.SubjectPage.SubjectPageBuilder.Instance);
        }

        [Fact]
        public void TheMusicSubjectPageOpensTheKeyboard()
        {
            GameObject keyboard = OpenFromTheMusicPage();
            Assert.True(keyboard.activeInHierarchy);
            Assert.NotNull(keyboard.GetComponentInChildren<KeyboardManager>());
            Assert.Equal("en-tk-mu-kind", Keyboard.CURRENT_GATE_KEY);
        }

        [Fact]
        public void AKeyPressPlaysItsNote()
        {
            OpenFromTheMusicPage("api/unity_get_assets", "{ \"success\": true, \"payload\": { \"asset_info\": { \"Notes_Audio_en\": { \"Note_c\": \"/notes/c.wav\", " +
                "\"Note_d\": \"/notes/d.wav\" }, \"Keyboard_Songs_en\": {} } } }", "notes/c.wav", Wav(), "notes/d.wav", Wav());
            NotesLoader loader = UnityEngine.Object.FindObjectOfType<NotesLoader>();
            App.Run(() => loader.KeyboardModel?.SoundNotes != null && loader.KeyboardModel.SoundNotes.ContainsKey("Note_c"), "the notes");
            App.Run(() => Host.Scenes.Server.Requests.Any(r => r.Path == "notes/c.wav"), "the note's sound");
            EngineLoop.RunFrames(10);
            // A finger's press on the C key: the key's button selects it, its trigger plays the selected key's note.
            App.Tap(App.Find("Key_C").gameObject);
            App.Run(() => UnityAudioPlayerController.instance.IsSoundPlayingDownloadingOrDelaying("Note_c"), "the C note playing", 300);
            Assert.False(UnityAudioPlayerController.instance.IsSoundPlayingDownloadingOrDelaying("Note_d"));
        }

        /// <summary>(The stand-in's song.) A song from the server (its JSON beside its tune on the CDN) fills the song button; pressing
        /// it plays the tune and lights its keys in turn as the tune reaches their notes.</summary>
        [Fact]
        public void ASongPlaysItsTuneAndHighlightsItsKeys()
        {
            OpenFromTheMusicPage();
            Transform song = App.Find("SongButton");
            App.Run(() => song.GetComponent<MusicPlayButton>().MusicEntry != null, "the song");
            Assert.EndsWith("songs/twinkle.wav", song.GetComponent<MusicPlayButton>().MusicEntry.musicPath);
            App.Tap(song.gameObject);
            App.Run(() => Host.Scenes.Server.Requests.Any(r => r.Path == "songs/twinkle.wav"), "the tune");
            UIKeyButton c = App.Find("Key_C").GetComponent<UIKeyButton>(), d = App.Find("Key_D").GetComponent<UIKeyButton>();
            App.Run(() => c.GetComponent<Image>().sprite == c.m_pressedSprite, "the C key lit", 300);
            Assert.True(UnityAudioPlayerController.instance.IsSoundPlayingDownloadingOrDelaying("Twinkle"));
            Assert.NotEqual(d.m_pressedSprite, d.GetComponent<Image>().sprite);
            App.Run(() => d.GetComponent<Image>().sprite == d.m_pressedSprite, "the D key lit", 300);
            Assert.Equal(c.m_normalSprite, c.GetComponent<Image>().sprite);
        }

        /// <summary>A song whose JSON the CDN doesn't have is left out; the songs after it still fill the buttons.</summary>
        [Fact]
        public void ASongThatFailsToDownloadLeavesTheOthers()
        {
            OpenFromTheMusicPage("api/unity_get_assets", "{ \"success\": true, \"payload\": { \"asset_info\": { \"Notes_Audio_en\": { \"Note_c\": \"/vo/next.wav\" }, " +
                "\"Keyboard_Songs_en\": { \"Song_0\": \"/songs/missing.json\", \"Song_1\": \"/songs/twinkle.json\" } } } }");
            Transform song = App.Find("SongButton");
            App.Run(() => song.GetComponent<MusicPlayButton>().MusicEntry != null, "the song");
            Assert.EndsWith("songs/twinkle.wav", song.GetComponent<MusicPlayButton>().MusicEntry.musicPath);
        }

        [Fact]
        public void TheLabelButtonsShowAndHideTheKeysNames()
        {
            OpenFromTheMusicPage();
            EngineLoop.RunFrames(3);
            Transform labels = App.Find("Labels");
            GameObject name = App.Find("Key_C").Find("m_name").gameObject;
            App.Tap(labels.Find("On/Button").gameObject);
            App.Run(() => labels.GetComponent<UIToogleNotes>().m_notesOnObject.activeSelf, "the labels on", 100);
            Assert.True(name.activeSelf);
            App.Tap(labels.Find("Off/Button").gameObject);
            App.Run(() => !name.activeSelf, "the keys' names hidden", 100);
        }
    }
}
