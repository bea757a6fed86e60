using System.Collections.Generic;
using System.Linq;
using CYDAVIK.BookPlayer.V1.Animation;
using CYDAVIK.BookPlayer.V1.Audio;
using CYDAVIK.BookPlayer.V1.Book;
using CYDAVIK.BookPlayerUI.V1.UI;
using CYDAVIK.Core.Synapse.V1;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace CYDAVIK.Tests.Art
{
    /// <summary>The graphic player as the book player runs it: a page's animation loaded from the book's bundle.</summary>
    public class GraphicPlayerTests
    {
        /// <summary>A finger's tap on the book's pages at the animation: the page input finds what lies under the finger.</summary>
        static void Tap(BookAnimation animation)
        {
            var rect = (RectTransform)animation.transform;
            var data = new PointerEventData(EventSystem.current) { position = RectTransformUtility.WorldToScreenPoint(null, rect.TransformPoint(rect.rect.center)) };
            GameObject page = Object.FindObjectOfType<PageInput>().m_InputGrabber;
            foreach (var h in page.GetComponents<IPointerDownHandler>()) h.OnPointerDown(data);
            foreach (var h in page.GetComponents<IPointerUpHandler>()) h.OnPointerUp(data);
            foreach (var h in page.GetComponents<IPointerClickHandler>()) h.OnPointerClick(data);
        }

        /// <summary>Book 21645's page 2 holds a tap animation, anim/wave.json in its bundle: 4 frames at 30 a second (one frame per engine frame).</summary>
        [Fact]
        public void ATapAnimationPlaysItsFramesOnceAndATapOnItsLastFrameRewindsIt()
        {
            EngineLoop.Reset();
            App.StartAsStudent();
            Transmitter.instance.Send(new NavigationEventRequestedSC("BookPlayerMain", new Dictionary<string, string> { { "cid", "21645" } }));
            BookplayerAudioPlayer narration = null;
            App.Run(() => (narration = Object.FindObjectsOfType<BookplayerAudioPlayer>().FirstOrDefault(a => a.name == "AudioPlayer")) != null
                && narration.IsAudioPlaying(), "the narration playing");
            BookAnimation wave = Assert.Single(narration.AnimationManager.AnimationList);
            Assert.Equal(4, wave.GraphicAnim.GetTotalFrames());
            Assert.Equal(new Vector2(64, 32), wave.GraphicAnim.GetSize());
            // The narration turns to pages 1 and 2; taps play only while it is paused (its timeline stops tap animations).
            App.Run(() => wave.gameObject.activeInHierarchy && !Object.FindObjectOfType<PageFlipAnimator>().m_isFlipping, "page 2 shown");
            App.Tap(App.Child(App.Find(UIFooterManager.INSTANCE_NAME), "m_playPauseButton"));

            Tap(wave);
            EngineLoop.RunFrames(2);
            Assert.True(wave.IsPlaying());
            EngineLoop.RunFrames(10);
            Assert.False(wave.IsPlaying());
            Assert.Equal(3, wave.GraphicAnim.GetCurrenFrame());

            Tap(wave);
            Assert.True(wave.IsPlaying());
            Assert.Equal(0, wave.GraphicAnim.GetCurrenFrame());
        }
    }
}
