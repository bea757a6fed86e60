using System;
using System.Linq;
using System.Reflection;
using CYDAVIK.SubjectPagesKeyboard.V1.Audio;
using CYDAVIK.UnityAudio.V1;
using Server;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace CYDAVIK.Tests.Pages
{
    /// <summary>The music keyboard a subject page opens: its notes from the server, a key press that plays its note, the keys' labels.</summary>
    public class KeyboardTests : IDisposable
    {
        public KeyboardTests() { EngineLoop.Reset(); }
        public void Dispose() => EngineLoop.Reset();

        const string Prefab = "!PrefabsForBundlesOnly/AnyPlatform/international/AnyCountry/sdpi/NoEvent/NoRotation/sp_keyboard/Keyboard";

        /// <summary>A one-second 8-bit WAV whose bytes are all below 0x80 (the server stand-in answers text).</summary>
        internal static string Wav() => "RIFF" + "\u0064\u001F\0\0" + "WAVEfmt " + "\u0010\0\0\0" + "\u0001\0\u0001\0" + "\u0040\u001F\0\0" + "\u0040\u001F\0\0"
            + "\u0001\0\u0008\0" + "data" + "\u0040\u001F\0\0" + new string('@', 8000);

        /// <summary>The keyboard's bundle prefab (art): the scene controller with its view, loaders and audio player, the keys, the
        /// song buttons' first button; the references the prefab holds between them.</summary>
        static GameObject KeyboardUI()
        {
            var root = new GameObject("Keyboard", typeof(RectTransform));
            root.AddComponent<Keyboard>();
            GameObject scene = App.Child(root.transform, "KeyboardScene");
            var notes = scene.AddComponent<NotesLoader>();
            var songs = scene.AddComponent<SongsLoader>();
            var content = (GameObject)typeof(MusicButtonManager).GetField("m_contentParent", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(songs.m_musicButtonManager);
            App.Child(content.transform, "SongButton").AddComponent<Button>().gameObject.AddComponent<MusicPlayButton>();
            songs.m_musicButtonManager.gameObject.AddComponent<SongButtonsView>();
            scene.AddComponent<CYDAVIK.Core.V1.Frameworks.MonoMVC.View>();
            var controller = scene.AddComponent<KeyboardSceneController>();
            var view = scene.AddComponent<KeyboardView>();
            foreach (NotesLoader stray in scene.GetComponentsInChildren<NotesLoader>().Where(n => n != notes)) UnityEngine.Object.DestroyImmediate(stray.gameObject);
            controller.m_NotesLoader = view.m_NotesLoader = notes;
            scene.AddComponent<AudioPlayer>();
            foreach (string note in new[] { "C", "D" })
                App.Child(scene.transform, "Keys/Key_" + note).AddComponent<Image>().gameObject.AddComponent<UIKeyButton>().m_note = note;
            var keys = scene.transform.Find("Keys").gameObject.AddComponent<KeyboardManager>();
            scene.GetComponent<AudioPlayer>().m_highlightPlayer.m_keyboardManager = keys;
            // The labels' on and off buttons, and the toggle that shows the keys' names.
            GameObject labels = App.Child(scene.transform, "Labels");
            labels.AddComponent<UIToogleNotes>().m_keyboardManager = keys;
            foreach (bool on in new[] { true, false })
            {
                GameObject button = App.Child(labels.transform, (on ? "On" : "Off") + "/Button");
                button.AddComponent<Button>();
                button.AddComponent<ShowLabelsButton>().m_on = on;
            }
            labels.AddComponent<KeyLabelsView>();
            return root;
        }

        [Fact]
        public void AKeyPressPlaysItsNote()
        {
            ServerStandIn server = App.StartAsStudent();
            server.SetAnswer("api/unity_get_assets", "{ \"success\": true, \"payload\": { \"asset_info\": { \"Notes_Audio_en\": { \"Note_c\": \"notes/c.wav\", \"Note_d\": \"notes/d.wav\" }," +
                " \"Keyboard_Songs_en\": {} } } }");
            server.SetAnswer("notes/c.wav", Wav());
            server.SetAnswer("notes/d.wav", Wav());
            Resources.RegisterPrefab(Prefab, KeyboardUI);
            // What the subject page does for its keyboard category.
            Keyboard.LoadBundle();
            Keyboard.Create("en-tk-mu-kb-kind");
            NotesLoader loader = UnityEngine.Object.FindObjectOfType<NotesLoader>();
            App.Run(() => loader.KeyboardModel?.SoundNotes != null && loader.KeyboardModel.SoundNotes.ContainsKey("Note_c"), "the notes");
            App.Run(() => server.Requests.Any(r => r.Path == "notes/c.wav"), "the note's sound");
            EngineLoop.RunFrames(10);
            // A press on the C key (its pointer-down trigger, with the key selected as the event system has it).
            GameObject key = App.Find("Key_C").gameObject;
            if (EventSystem.current == null) new GameObject("EventSystem").AddComponent<EventSystem>();
            EventSystem.current.SetSelectedGameObject(key);
            key.GetComponent<EventTrigger>().triggers[0].callback.Invoke(null);
            App.Run(() => UnityAudioPlayerController.instance.IsSoundPlayingDownloadingOrDelaying("Note_c"), "the C note playing", 300);
            Assert.False(UnityAudioPlayerController.instance.IsSoundPlayingDownloadingOrDelaying("Note_d"));
        }

        /// <summary>A song from the server (its JSON beside its tune on the CDN) fills the song button; pressing it plays the tune
        /// and lights its keys in turn as the tune reaches their notes.</summary>
        [Fact]
        public void ASongPlaysItsTuneAndHighlightsItsKeys()
        {
            ServerStandIn server = App.StartAsStudent();
            server.SetAnswer("api/unity_get_assets", "{ \"success\": true, \"payload\": { \"asset_info\": { \"Notes_Audio_en\": {}, \"Keyboard_Songs_en\": { \"Song_1\": \"songs/twinkle.json\" } } } }");
            server.SetAnswer("songs/twinkle.json", "{ \"name\": \"Twinkle\", \"musicPath\": \"twinkle.wav\", \"notes\": [ { \"Id\": \"C\", \"Begin\": 0.1, \"End\": 0.3 }, { \"Id\": \"D\", \"Begin\": 0.5, \"End\": 0.9 } ] }");
            server.SetAnswer("songs/twinkle.wav", Wav());
            Resources.RegisterPrefab(Prefab, KeyboardUI);
            Keyboard.LoadBundle();
            Keyboard.Create("en-tk-mu-kb-kind");
            Transform song = App.Find("SongButton");
            App.Run(() => song.GetComponent<MusicPlayButton>().MusicEntry != null, "the song");
            Assert.EndsWith("songs/twinkle.wav", song.GetComponent<MusicPlayButton>().MusicEntry.musicPath);
            if (EventSystem.current == null) new GameObject("EventSystem").AddComponent<EventSystem>();
            song.GetComponent<Button>().onClick.Invoke();
            App.Run(() => server.Requests.Any(r => r.Path == "songs/twinkle.wav"), "the tune");
            UIKeyButton c = App.Find("Key_C").GetComponent<UIKeyButton>(), d = App.Find("Key_D").GetComponent<UIKeyButton>();
            App.Run(() => c.GetComponent<Image>().sprite == c.m_pressedSprite, "the C key lit", 300);
            Assert.True(UnityAudioPlayerController.instance.IsSoundPlayingDownloadingOrDelaying("Twinkle"));
            Assert.NotEqual(d.m_pressedSprite, d.GetComponent<Image>().sprite);
            App.Run(() => d.GetComponent<Image>().sprite == d.m_pressedSprite, "the D key lit", 300);
            Assert.Equal(c.m_normalSprite, c.GetComponent<Image>().sprite);
        }

        /// <summary>The music subject page lists the Keyboard category it adds to music; a tap on it opens the keyboard with the
        /// page's subject as its key.</summary>
        [Fact]
        public void TheMusicSubjectPageOpensTheKeyboard()
        {
            new CYDAVIK.Tests.Homepage.SubjectPageTests(); // the subject page's art and the homepage's tiles, as its tests set them
            Server.ServerStandIn server = CYDAVIK.Tests.Homepage.Tiles.Start("{ \"success\": true, \"payload\": { \"path_info\": { \"level\": 3 } } }", "api/get_navigation_build",
                "{ \"success\": true, \"payload\": { \"navigation_grade_level_info\": [ \"Kindergarten\" ], \"page_files\": {}, " +
                "\"navigation_nodes\": [ { \"key\": \"en-tk-mu-kind\", \"label\": \"Music\", \"child_nodes\": [] } ] } }");
            Resources.RegisterPrefab(Prefab, KeyboardUI);
            CYDAVIK.Core.Synapse.V1.Transmitter.instance.Send(new NavigationEventRequestedSC("SubjectPageMain", new System.Collections.Generic.Dictionary<string, string>
                { { "SUBJECT_PAGE_KEY", "en-tk-mu-kind" }, { "SUBJECT_PAGE_JSON_PARAMS", "[\"music\",\"tk\",\"2017\",\"Kindergarten\"]" } }));
            App.RunTo("SubjectPageMain");
            CYDAVIK.SubjectPage.SubjectPageCategory category = null;
            App.Run(() => (category = UnityEngine.Object.FindObjectsOfType<CYDAVIK.SubjectPage.SubjectPageCategory>().FirstOrDefault(c => c.APIKey == "en-tk-mu-kb-kind")) != null
                && Keyboard.KeyboardObject != null, "the keyboard category");
            // A tap: pointer down, up, then the button's click.
            category.OnPointerDown(null);
            category.OnPointerUp(null);
            ((Button)typeof(CYDAVIK.SubjectPage.SubjectPageCategory).GetField("m_categoryButton", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(category)).onClick.Invoke();
            FieldInfo opened = typeof(CYDAVIK.SubjectPage.SubjectPageBuilder).GetField("m_keyboard", BindingFlags.Instance | BindingFlags.NonPublic);
            App.Run(() => (GameObject)opened.GetValue(CYDAVIK.SubjectPage.SubjectPageBuilder.Instance) != null, "the keyboard");
            var keyboard = (GameObject)opened.GetValue(CYDAVIK.SubjectPage.SubjectPageBuilder.Instance);
            Assert.True(keyboard.activeInHierarchy);
            Assert.NotNull(keyboard.GetComponentInChildren<KeyboardManager>());
            Assert.Equal("en-tk-mu-kind", Keyboard.CURRENT_GATE_KEY);
        }

        [Fact]
        public void TheLabelButtonsShowAndHideTheKeysNames()
        {
            App.StartAsStudent();
            Resources.RegisterPrefab(Prefab, KeyboardUI);
            Keyboard.LoadBundle();
            Keyboard.Create("en-tk-mu-kb-kind");
            EngineLoop.RunFrames(3);
            if (EventSystem.current == null) new GameObject("EventSystem").AddComponent<EventSystem>();
            Transform labels = App.Find("Labels");
            GameObject name = App.Find("Key_C").Find("m_name").gameObject;
            labels.Find("On/Button").GetComponent<Button>().onClick.Invoke();
            App.Run(() => labels.GetComponent<UIToogleNotes>().m_notesOnObject.activeSelf, "the labels on", 100);
            Assert.True(name.activeSelf);
            labels.Find("Off/Button").GetComponent<Button>().onClick.Invoke();
            App.Run(() => !name.activeSelf, "the keys' names hidden", 100);
        }
    }
}
