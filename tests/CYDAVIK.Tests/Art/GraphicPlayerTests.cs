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
        /// <summary>
        /// A finger on the book's pages (their input grabber) at the animation, lifted where it was pressed: the page input finds what lies
        /// under the finger. (App.Tap presses an object's centre; App.Drag without a move presses the given point.)
        /// </summary>
        static void Tap(BookAnimation animation)
        {
            var rect = (RectTransform)animation.transform;
            Vector2 at = RectTransformUtility.WorldToScreenPoint(null, rect.TransformPoint(rect.rect.center));
            App.Drag(Object.FindObjectOfType<PageInput>().m_InputGrabber, at, at, 1);
        }

        /// <summary>Book 21645's page 2 holds a tap animation, anim/wave.json in its bundle: 4 frames at 30 a second (one frame per engine frame).</summary>
        [Fact]
        public void ATapAnimationPlaysItsFramesOnceAndATapOnItsLastFrameRewindsIt()
        {
            EngineLoop.Reset();
            App.StartAsStudent();
            // The library's cover of the book (from the homepage's map tile and the site map's library).
            CYDAVIK.Tests.Books.LibraryTests.FromTheSiteMap("GoToLibraryWithGlow/Library");
            UnityEngine.UI.Image cover = null;
            App.Run(() => (cover = Object.FindObjectsOfType<UnityEngine.UI.Image>().FirstOrDefault(i => i.name == "Cover" && i.sprite != null && i.gameObject.activeInHierarchy)) != null, "the book's cover");
            App.Tap(cover.gameObject);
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
