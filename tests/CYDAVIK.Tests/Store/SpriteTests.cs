using System;
using System.Linq;
using CYDAVIK.Assets.V2;
using CYDAVIK.Core.Synapse.V1;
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

        static void LoadManager()
        {
            bool done = false;
            BundleStorage.instance.GetInstantiatedGameObject("Classroom_Assets", (ok, go, request) => done = true, Manager);
            App.Run(() => done, "the sprite manager");
        }

        [Fact]
        public void AManagerIsFoundByNameOnceAndGoesWithItsScene()
        {
            App.StartAsStudent();
            LoadManager();
            LoadManager();

            Assert.Equal("january", SpritesManager.Find(Manager).GetSprite("january")?.name);
            Assert.Null(SpritesManager.Find(Manager).GetSprite("smarch"));
            App.Run(() => UnityEngine.Object.FindObjectsOfType<SpritesManager>().Length == 1, "one manager");
            Transmitter.instance.Send(new NavigationEventRequestedSC("SiteMap"));
            App.RunTo("SiteMap");
            Assert.Null(SpritesManager.Find(Manager));
        }
    }
}
