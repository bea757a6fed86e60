using System;
using CYDAVIK.Sprites;
using UnityEngine;
using Xunit;

namespace CYDAVIK.Tests.Store
{
    /// <summary>Sprite atlases: the classroom's sprite manager, which the asset storage brings in as the classroom loads it, is found by its name and gives its sprites by theirs.</summary>
    public class SpriteTests : IDisposable
    {
        public SpriteTests() { EngineLoop.Reset(); }
        public void Dispose() => EngineLoop.Reset();

        const string Manager = "SpriteManager_ClassroomResSprites";

        /// <summary>The homepage's classroom tile opens the classroom, which loads its sprite manager once; the manager goes with its scene.</summary>
        [Fact]
        public void AManagerIsFoundByNameOnceAndGoesWithItsScene()
        {
            App.StartAsStudent();
            Stores.Through("CLASSROOMButton", "ClassroomMain");
            App.Run(() => SpritesManager.Find(Manager) != null, "the sprite manager");
            EngineLoop.RunFrames(30);

            Assert.Equal("january", SpritesManager.Find(Manager).GetSprite("january")?.name);
            Assert.Null(SpritesManager.Find(Manager).GetSprite("smarch"));
            Assert.Single(UnityEngine.Object.FindObjectsOfType<SpritesManager>());
            App.Back();
            App.RunTo("StudentHomepageMain");
            Stores.Through("MAPButton", "SiteMap");
            Assert.Null(SpritesManager.Find(Manager));
        }
    }
}
