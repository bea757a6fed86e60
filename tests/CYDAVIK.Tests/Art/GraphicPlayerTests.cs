using System.IO;
using System.IO.Compression;
using System.Text;
using CYDAVIK.BookPlayer.V1.Animation;
using CYDAVIK.BookPlayer.V1.AssetBundle;
using CYDAVIK.BookPlayer.V1.Book;
using CYDAVIK.BookPlayer.V1.JSON;
using UnityEngine;
using Xunit;

namespace CYDAVIK.Tests.Art
{
    /// <summary>The graphic player as the book player runs it: a page's animation loaded from the book's bundle.</summary>
    public class GraphicPlayerTests
    {
        AnimationManager m_manager;

        /// <summary>A book whose bundle holds one 4-frame animation at 30 frames a second (one frame per engine frame).</summary>
        public GraphicPlayerTests()
        {
            EngineLoop.Reset();
            var zip = new MemoryStream();
            using (var archive = new ZipArchive(zip, ZipArchiveMode.Create, true))
            using (var entry = new StreamWriter(archive.CreateEntry("anim/wave.json").Open(), Encoding.UTF8))
                entry.Write("{ \"id\": \"wave\", \"width\": 64, \"height\": 32, \"totalFrames\": 4, \"frameRate\": 30 }");
            new GameObject("BookContentManager").AddComponent<BookContentManager>().BookBundle = AssetBundle.LoadFromMemory(zip.ToArray());
            var flip = new GameObject("Book", typeof(RectTransform)).AddComponent<PageFlipAnimator>();
            m_manager = new GameObject("AnimationManager").AddComponent<AnimationManager>();
            var tap = new JsonAnimation { id = "wave", animation_path = "wave", playOnClick = true, width = 64, height = 32 };
            m_manager.Initialize("book", new[] { new JsonPage { Animations = new[] { tap } } }, flip);
        }

        [Fact]
        public void ATapAnimationPlaysItsFramesOnceAndATapOnItsLastFrameRewindsIt()
        {
            BookAnimation wave = m_manager.AnimationList[0];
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
