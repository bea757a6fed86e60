using System;
using System.Collections.Generic;
using System.Linq;
using CYDAVIK.Assets.V2;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Sprites;
using UnityEngine;
using Xunit;

namespace CYDAVIK.Tests.Store
{
    /// <summary>Sprite atlases: a sprite manager the asset storage brings in is found by its name and gives its sprites by theirs.</summary>
    public class SpriteTests : IDisposable
    {
        public SpriteTests() { EngineLoop.Reset(); }
        public void Dispose() => EngineLoop.Reset();

        const string Manager = "SpriteManager_ClassroomResSprites";

        static void LoadManager()
        {
            bool done = false;
            BundleStorage.instance.GetInstantiatedGameObject("ClassroomAssets", (ok, go, request) => done = true, Manager);
            App.Run(() => done, "the sprite manager");
        }

        [Fact]
        public void AManagerIsFoundByNameOnceAndGoesWithItsScene()
        {
            Sprite january = Sprite.Create(new Texture2D(2, 2), new Rect(0, 0, 2, 2), Vector2.zero);
            january.name = "January";
            Resources.RegisterPrefab("!PrefabsForBundlesOnly/AnyPlatform/en/US/sdpi/NoEvent/NoRotation/ClassroomAssets/" + Manager, () =>
            {
                var go = new GameObject(Manager);
                go.AddComponent<SpritesManager>().spritesList = new List<Sprite> { january };
                return go;
            });
            App.StartAsStudent();
            LoadManager();
            LoadManager();

            Assert.Same(january, SpritesManager.Find(Manager).GetSprite("January"));
            Assert.Null(SpritesManager.Find(Manager).GetSprite("February"));
            App.Run(() => UnityEngine.Object.FindObjectsOfType<SpritesManager>().Length == 1, "one manager");
            Transmitter.instance.Send(new NavigationEventRequestedSC("SiteMap"));
            App.RunTo("SiteMap");
            Assert.Null(SpritesManager.Find(Manager));
        }
    }
}
