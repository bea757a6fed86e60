using System.Linq;
using System.Collections.Generic;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.DalneTia.AboutMe;
using CYDAVIK.UnityAudio.V1;
using UnityEngine;
using Xunit;

namespace CYDAVIK.Tests.Books
{
    public class AudioServiceTests
    {
        /// <summary>
        /// xUnit builds a new instance for every test, so this reset runs before each one and keeps
        /// engine state from leaking between tests.
        /// </summary>
        public AudioServiceTests()
        {
            EngineLoop.Reset();
        }

        [Fact]
        public void SoundsLoadFromResourcesAndNavigationReleasesAllButKeptAliveOnes()
        {
            App.Boot();
            App.Run(App.OnNonMemberPage, "the non-member page");
            UnityAudioPlayerController audio = UnityAudioPlayerController.instance;
            // Only this sound is marked keep-alive; the next one leaves that flag unset, so the
            // two differ only in whether navigation may release them.
            audio.PreloadSound(new SoundConfigParamObject { m_pathToClip = "Audio/kept", m_uniqueId = "kept", m_isKeepAlive = true, m_isPlayOnAwake = false });
            audio.PreloadSound(new SoundConfigParamObject { m_pathToClip = "Audio/dropped", m_uniqueId = "dropped", m_isPlayOnAwake = false });

            // Both loads must finish before navigating, or the later check that "dropped" is gone
            // would pass without proving a release.
            Assert.True(EngineLoop.RunUntil(() => audio.IsSoundReady("kept") && audio.IsSoundReady("dropped"), 100));

            // The page's log-in call navigates on to the login page.
            CYDAVIK.DalneTia.Webview.UnityWebviewController.instance.m_Webview.ReceiveMessage("unity://call/{\"action\":\"goLogin\"}");
            // Two frames give the navigation time to happen and the release to follow.
            EngineLoop.RunFrames(2);

            Assert.True(audio.IsSoundReady("kept"));
            Assert.False(audio.IsSoundReady("dropped"));
        }

        /// <summary>
        /// The test runs twice, once streamed with an mp3 and once unstreamed with a wav, and
        /// neither file exists on the server.
        /// </summary>
        [Theory]
        [InlineData(true, "none.mp3")]
        [InlineData(false, "none.wav")]
        public void ASoundWhoseDownloadFailsIsReportedNotLoadedOnce(bool streamed, string file)
        {
            Server.ServerStandIn server = App.Boot();
            App.Run(App.OnNonMemberPage, "the non-member page");
            UnityAudioPlayerController audio = UnityAudioPlayerController.instance;
            // Collects the success flag from every callback, so a repeated report would show up as
            // a second entry.
            var answers = new List<bool>();
            // No such file on the server.
            audio.PreloadSound(new SoundConfigParamObject { m_pathToClip = server.Url + "/sounds/" + file, m_uniqueId = "none", m_isStreamed = streamed, m_isPlayOnAwake = false },
                (success, id) => answers.Add(success));

            App.Run(() => answers.Count > 0, "the preload's answer", 200);
            // Extra frames after the first answer give a duplicate callback the chance to arrive
            // before the list is checked.
            EngineLoop.RunFrames(5);
            Assert.Equal(new[] { false }, answers);
            Assert.False(audio.IsSoundReady("none"));
        }

        [Fact]
        public void AContentSoundStopsAPlayingRolloverAndKeepsNewRolloversFromPlaying()
        {
            // On a native page (a webview page sets its own rules).
            Server.ServerStandIn server = App.StartAsStudent();
            // Both sound paths are answered with narration audio so that each one can actually
            // play.
            server.SetAnswer("sounds/rollover.wav", BookPlayerTests.Narration(2));
            server.SetAnswer("sounds/content.wav", BookPlayerTests.Narration(2));
            UnityAudioPlayerController audio = UnityAudioPlayerController.instance;
            // Preloads one sound in the rollover group and one in the content group.
            foreach (var (id, group) in new[] { ("rollover", AudioGroupType.ROLLOVER_AUDIO), ("content", AudioGroupType.CONTENT_AUDIO) })
                audio.PreloadSound(new SoundConfigParamObject { m_pathToClip = server.Url + "/sounds/" + id + ".wav", m_uniqueId = id, m_groupType = group, m_isPlayOnAwake = false });
            App.Run(() => audio.IsSoundReady("rollover") && audio.IsSoundReady("content"), "the sounds loaded");

            audio.PlaySoundById("rollover");
            EngineLoop.RunFrames(2);
            Assert.True(audio.IsPlaying("rollover"));

            // Starting the content sound must stop the rollover that is already playing.
            audio.PlaySoundById("content");
            EngineLoop.RunFrames(2);
            Assert.False(audio.IsPlaying("rollover"));
            Assert.True(audio.IsPlaying("content"));
            // Each sound plays through its group of the Resources mixer.
            Assert.Contains(UnityEngine.Object.FindObjectsOfType<AudioSource>(), a => a.isPlaying && a.outputAudioMixerGroup != null && a.outputAudioMixerGroup.name == "content_audio");

            // While content is playing, a new rollover request must not start at all.
            audio.PlaySoundById("rollover");
            EngineLoop.RunFrames(2);
            Assert.False(audio.IsPlaying("rollover"));
        }
    
        [Fact]
        public void AReplayedSoundKeepsItsPitchScaledOnceByTheTimeScale()
        {
            Server.ServerStandIn server = App.StartAsStudent();
            server.SetAnswer("sounds/slowed.wav", BookPlayerTests.Narration(2));
            UnityAudioPlayerController audio = UnityAudioPlayerController.instance;
            audio.PreloadSound(new SoundConfigParamObject { m_pathToClip = server.Url + "/sounds/slowed.wav", m_uniqueId = "slowed", m_groupType = AudioGroupType.CONTENT_AUDIO, m_isPlayOnAwake = false });
            App.Run(() => audio.IsSoundReady("slowed"), "the sound loaded");
            // Set after loading so it applies only to playback; the scale is 0.5.
            Time.timeScale = 0.5f;

            // Playing, stopping and replaying means the pitch gets set a second time on the same
            // source.
            audio.PlaySoundById("slowed");
            EngineLoop.RunFrames(2);
            audio.StopSound("slowed");
            audio.PlaySoundById("slowed");
            EngineLoop.RunFrames(2);

            Assert.True(audio.IsPlaying("slowed"));
            // The pitch is 1 × 0.5 = 0.5. If the scale were applied again on each play, the replay
            // would give 0.25.
            Assert.Equal(0.5f, UnityEngine.Object.FindObjectsOfType<AudioSource>().Single(a => a.gameObject.name == "[~Sound2D] slowed").pitch);
        }

        [Fact]
        public void ASoundPlayedThroughSceneLoadsKeepsPlayingWhenThePageChanges()
        {
            Server.ServerStandIn server = App.StartAsStudent();
            server.SetAnswer("sounds/through.wav", BookPlayerTests.Narration(30));
            UnityAudioPlayerController audio = UnityAudioPlayerController.instance;
            // The played-through-scene-load flag is the only difference from an ordinary preload.
            audio.PreloadSound(new SoundConfigParamObject { m_pathToClip = server.Url + "/sounds/through.wav", m_uniqueId = "through", m_isPlayedThroughSceneLoad = true, m_isPlayOnAwake = false });
            App.Run(() => audio.IsSoundReady("through"), "the sound loaded");
            audio.PlaySoundById("through");
            EngineLoop.RunFrames(2);
            Assert.True(audio.IsPlaying("through"));

            // The nav bar's avatar opens about me.
            App.Tap(App.Find("AvatarButton").gameObject);
            // Waits until the About Me page is open, so the sound's state is checked after the
            // scene has changed.
            App.RunTo("AboutMe");

            Assert.True(audio.IsPlaying("through"));
        }

        [Fact]
        public void CountingSaysANumberAsItsClipsInOrder()
        {
            // My stats (from the nav bar's avatar and about me) holds the number reader; it asks for its clips as it opens.
            Server.ServerStandIn server = CYDAVIK.Tests.Pages.AboutMeTests.OpenAboutMe(0, null);
            // Builds the names 0–99 and 100–1000 in steps of 100, each plain and with a "t" suffix
            // (220 names), plus five word clips.
            var clips = Enumerable.Range(0, 100).Concat(Enumerable.Range(1, 10).Select(h => h * 100)).SelectMany(n => new[] { n + "", n + "t" })
                .Concat(new[] { "hundred", "million1", "million2", "million3", "thousand" });
            // Maps every clip name to counting/<name>.mp3 under the counting_audio asset set.
            server.SetAnswer("api/unity_get_assets", "{ \"success\": true, \"payload\": { \"asset_info\": { \"counting_audio\": { " +
                string.Join(", ", clips.Select(c => "\"" + c + "\": \"counting/" + c + ".mp3\"")) + " } } } }");
            App.Tap(App.Child(UnityEngine.Object.FindObjectOfType<AboutMeLandingPage>().transform, "Buttons/ButtonWithParameters/MyStats"));
            App.RunTo("MyStats");
            Counting counting = UnityEngine.Object.FindObjectOfType<Counting>();
            // The reader fills in clip paths only once its assets arrive, so this waits until the
            // clip for 0 has a path.
            App.Run(() => counting.GetOrderedNumber(0)[0].m_pathToClip != null, "the number clips");

            // Reduces each clip to its file name so the order can be compared without the server's
            // path.
            string[] Said(int number, bool daily) => counting.GetOrderedNumber(number, daily).Select(c => c.m_pathToClip.Substring(c.m_pathToClip.LastIndexOf('/') + 1)).ToArray();
            // Traced: 2,345,067 reads as 2, million1, then 345 as 300 + 45, then thousand, then
            // 067 as 67.
            Assert.Equal(new[] { "2.mp3", "million1.mp3", "300.mp3", "45.mp3", "thousand.mp3", "67.mp3" }, Said(2345067, false));
            // With daily set, the "t" variants are used: 105 becomes 100t, then 5t.
            Assert.Equal(new[] { "100t.mp3", "5t.mp3" }, Said(105, true));
        }
    
        [Fact]
        public void ALocalizedSoundPlaysFromItsContextsAssetsInTheChildsLanguage()
        {
            Server.ServerStandIn server = App.StartAsStudent();
            // The asset set's key joins the context "songs" with the language "en-US".
            server.SetAnswer("api/unity_get_assets", "{ \"success\": true, \"payload\": { \"asset_info\": { \"songs_en-US\": { \"hello\": \"/audio/hello.wav\" } } } }");
            server.SetAnswer("audio/hello.wav", BookPlayerTests.Narration(2));

            UnityAudioPlayerLocalized.instance.PlaySound(new SoundConfigParamObject { m_localizedKey = "hello", m_localizationContext = "songs", m_groupType = AudioGroupType.CONTENT_AUDIO });

            // The playing id is the key, the context and the language joined by underscores.
            App.Run(() => UnityAudioPlayerController.instance.IsPlaying("hello_songs_en-US"), "the localized sound playing", 300);
            Assert.Equal("[[\"songs_en-US\"]]", server.Requests.Last(r => r.Path == "api/unity_get_assets").Form["arguments"]);
        }
    }
}
