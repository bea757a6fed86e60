using System.Collections.Generic;
using System.Linq;
using CYDAVIK.BookPlayer.V1.Animation;
using CYDAVIK.BookPlayer.V1.Audio;
using CYDAVIK.BookPlayerUI.V1.UI;
using CYDAVIK.Core.Synapse.V1;
using UnityEngine;
using Xunit;

namespace CYDAVIK.Tests.Art
{
    /// <summary>The graphic player as the book player runs it: a page's animation loaded from the book's bundle.</summary>
    public class GraphicPlayerTests
    {
        /// <summary>Book 21645's cover holds a tap animation, anim/wave.json in its bundle: 4 frames at 30 a second (one frame per engine frame).</summary>
        [Fact]
        public void ATapAnimationPlaysItsFramesOnceAndATapOnItsLastFrameRewindsIt()
        {
            EngineLoop.Reset();
            App.StartAsStudent();
            Transmitter.instance.Send(new NavigationEventRequestedSC("BookPlayerMain", new Dictionary<string, string> { { "cid", "21645" } }));
            BookplayerAudioPlayer narration = null;
            App.Run(() => (narration = Object.FindObjectsOfType<BookplayerAudioPlayer>().FirstOrDefault(a => a.name == "AudioPlayer")) != null
                && narration.IsAudioPlaying(), "the narration playing");
            // Taps play only while the narration is paused (the narration's timeline stops tap animations).
            App.Find<UIFooterManager>(UIFooterManager.INSTANCE_NAME).PausePlay();
            BookAnimation wave = Assert.Single(narration.AnimationManager.AnimationList);
            Assert.Equal(4, wave.GraphicAnim.GetTotalFrames());
            Assert.Equal(new Vector2(64, 32), wave.GraphicAnim.GetSize());

            wave.OnClick();
            EngineLoop.RunFrames(2);
            Assert.True(wave.IsPlaying());
            EngineLoop.RunFrames(10);
            Assert.False(wave.IsPlaying());
            Assert.Equal(3, wave.GraphicAnim.GetCurrenFrame());

            wave.OnClick();
            Assert.True(wave.IsPlaying());
            Assert.Equal(0, wave.GraphicAnim.GetCurrenFrame());
        }
    }
}
