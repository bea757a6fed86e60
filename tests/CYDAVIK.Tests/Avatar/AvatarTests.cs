/*
 * Checks how the avatar makers turn an item list into textures, using an image service that
 * answers every request at once and logs each url it is asked for, in order. ItemPayload and
 * AvatarPayload carry the items in. FakeImageService runs its callback inside GetTexture, so
 * AvatarMaker and AvatarLayerMaker finish within the call and their results can be read as soon as
 * it returns. The requested list then shows which layers were fetched and in what order. Each test
 * builds a new service, and the constructor resets EngineLoop first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYDAVIK.Avatar.V1;
using CYDAVIK.Avatar.V1.Interface;
using UnityEngine;
using Xunit;

namespace CYDAVIK.Tests.Avatar
{
    /// <summary>One item of an avatar as the server describes it.</summary>
    class ItemPayload : IAvatarItemPayload
    {
        public string type, path; public Vector2 offset; public bool specialHair;
        /// <summary>
        /// Every item reports the same sku, id and a zero pivot, so the tests here tell items apart
        /// only by type, path, offset and special-hair flag.
        /// </summary>
        public long GetSku() => 1;
        public long GetId() => 2;
        public string GetPath() => path;
        public Vector2 GetOffset() => offset;
        public Vector2 GetPivot() => Vector2.zero;
        public bool GetSpecialHair() => specialHair;
        /// <summary>
        /// Types are passed on exactly as written, and the tests use "shirt", "Eyes" and "SKIN"
        /// alike, so the makers are expected to match types regardless of case.
        /// </summary>
        public string GetItemType() => type;
    }

    class AvatarPayload : IAvatarItemsPayload
    {
        readonly List<IAvatarItemPayload> m_items;
        /// <summary>
        /// With no items, params gives an empty array and so an empty list, which
        /// AvatarMakerFailsWithoutItems relies on.
        /// </summary>
        public AvatarPayload(params ItemPayload[] items) { m_items = items.Cast<IAvatarItemPayload>().ToList(); }
        public List<IAvatarItemPayload> GetAvatarPayload() => m_items;
    }

    /// <summary>Answers each image path with a new texture of its registered size and colour (the CDN root prefixed to the url it reports).
    /// Paths not registered fail.</summary>
    class FakeImageService : IAvatarWebService
    {
        /// <summary>
        /// Only prefixed onto the url handed back to the callback; the lookup key is the bare path.
        /// </summary>
        public const string Cdn = "http://cdn.test";
        public readonly Dictionary<string, (int w, int h, Color32 c)> images = new Dictionary<string, (int, int, Color32)>();
        /// <summary>
        /// The url is logged before the lookup, so paths that fail are logged too; tests compare
        /// this to exact sequences.
        /// </summary>
        public readonly List<string> requested = new List<string>();
        public void GetTexture(string url, Action<bool, Texture2D, string> callback)
        {
            requested.Add(url);
            // An unregistered path still answers, but synchronously, with false and a null
            // texture.
            if (!images.TryGetValue(url, out var img)) { callback(false, null, Cdn + url); return; }
            var tex = new Texture2D(img.w, img.h, TextureFormat.ARGB32, false);
            // SetPixels32 needs exactly w * h colours; for example (4, 1, Green) fills a 4x1
            // texture with four green pixels.
            tex.SetPixels32(Enumerable.Repeat(img.c, img.w * img.h).ToArray());
            tex.Apply();
            callback(true, tex, Cdn + url);
        }
    }

    public class AvatarTests
    {
        static readonly Color32 Blue = new Color32(0, 0, 255, 255), Green = new Color32(0, 255, 0, 255), White = new Color32(255, 255, 255, 255);
        /// <summary>
        /// An alpha of 128 makes this colour blend over lower layers instead of covering them.
        /// </summary>
        static readonly Color32 HalfRed = new Color32(255, 0, 0, 128);
        readonly FakeImageService m_service = new FakeImageService();

        public AvatarTests() { EngineLoop.Reset(); }

        static ItemPayload Item(string type, string path, float x = 0, float y = 0, bool specialHair = false)
            => new ItemPayload { type = type, path = path, offset = new Vector2(x, y), specialHair = specialHair };

        /// <summary>
        /// result stays null unless the success callback has already run before GetAvatar returns,
        /// which the synchronous service makes happen. Failure throws, so a failed build breaks the
        /// test.
        /// </summary>
        AvatarData MakeAvatar(params ItemPayload[] items)
        {
            AvatarData result = null;
            new AvatarMaker(m_service).GetAvatar(new AvatarPayload(items), d => result = d, () => throw new Exception("failed"));
            return result;
        }

        [Fact]
        public void AvatarMakerFlattensTheLayersIntoOneTexture()
        {
            // The 4x4 skin sets the canvas. The 4x1 pants are drawn at offset y 3. The 2x2
            // half-red shirt sits in the top-left corner, and its red comes out as 255 * 128/255 =
            // 128.
            m_service.images["/skin.png"] = (4, 4, Blue);
            m_service.images["/eyes.png"] = (1, 1, White);
            m_service.images["/pants.png"] = (4, 1, Green);
            m_service.images["/shirt.png"] = (2, 2, HalfRed);

            // Items arrive out of order, but the expected request order is skin, eyes, pants,
            // shirt, so the maker sorts by layer rather than by payload order.
            AvatarData avatar = MakeAvatar(Item("shirt", "/shirt.png"), Item("pants", "/pants.png", 0, 3), Item("skin", "/skin.png"), Item("Eyes", "/eyes.png", 3, 1));

            Texture2D tex = avatar.texture;
            Assert.Equal("AVATAR", tex.name);
            Assert.Equal((4, 4), (tex.width, tex.height));
            Assert.Equal(new[] { "/skin.png", "/eyes.png", "/pants.png", "/shirt.png" }, m_service.requested);
            // Offsets count down from the top while GetPixel counts up from the bottom. Pants at y
            // 3 with height 1 land on row 4 - 3 - 1 = 0.
            for (int x = 0; x < 4; x++) Assert.Equal(Green, (Color32)tex.GetPixel(x, 0));
            // Eyes at offset (3, 1): row 4 - 1 - 1 = 2.
            Assert.Equal(White, (Color32)tex.GetPixel(3, 2));
            // (2, 1) is outside the shirt's rows 2 and 3, the eyes pixel and the pants row, so
            // only the skin shows.
            Assert.Equal(Blue, (Color32)tex.GetPixel(2, 1));
            // the half-transparent shirt is blended over the skin: premultiplied, and truncated (255 * (1 - 128/255f) is just under 127)
            foreach (var (x, y) in new[] { (0, 2), (1, 2), (0, 3), (1, 3) })
                Assert.Equal(new Color32(128, 0, 126, 255), (Color32)tex.GetPixel(x, y));
        }

        [Fact]
        public void AvatarMakerGrowsTheCanvasAndSkipsALayerThatFailsToDownload()
        {
            m_service.images["/skin.png"] = (2, 2, Blue);
            m_service.images["/pet.png"] = (3, 1, White);
            m_service.images["/pants.png"] = (1, 1, Green);

            // "/missing.png" is never registered, so the shirt download fails. MakeAvatar would
            // throw if that failed the whole avatar.
            AvatarData avatar = MakeAvatar(Item("SKIN", "/skin.png"), Item("PET", "/pet.png", 0, 1), Item("PANTS", "/pants.png"), Item("SHIRT", "/missing.png"));

            Assert.Contains("/missing.png", m_service.requested);
            // The canvas grows to cover every layer. The skin is 2x2, and the pet is 3 wide and
            // reaches 1 + 1 = 2 high, so the result is 3x2.
            Assert.Equal((3, 2), (avatar.texture.width, avatar.texture.height));
            // The pet at y 1 on a canvas 2 high sits on row 2 - 1 - 1 = 0.
            Assert.Equal(White, (Color32)avatar.texture.GetPixel(2, 0));
            Assert.Equal(Green, (Color32)avatar.texture.GetPixel(0, 1));
            Assert.Equal(Blue, (Color32)avatar.texture.GetPixel(1, 1));
            // No layer covers (2, 1), so the grown area stays fully transparent.
            Assert.Equal(new Color32(0, 0, 0, 0), (Color32)avatar.texture.GetPixel(2, 1));
        }

        [Fact]
        public void AvatarMakerAddsTheDefaultPantsAndShirt()
        {
            m_service.images["/skin.png"] = (2, 2, Blue);

            // Only the skin is registered. The jacket and both defaults fail, yet an avatar is
            // still produced.
            Assert.NotNull(MakeAvatar(Item("skin", "/skin.png"), Item("jacket", "/jacket.png")));

            // a jacket is no top: the default shirt goes under it
            Assert.Equal(new[] { "/skin.png", AvatarDefaults.PANTS_IMAGE_PATH, AvatarDefaults.SHIRT_IMAGE_PATH, "/jacket.png" }, m_service.requested);
        }

        [Fact]
        public void AvatarMakerLetsADressWinOverPantsAndShirtAndACostumeTakeSpecialHair()
        {
            m_service.images["/skin.png"] = (2, 2, Blue);
            // With a dress present, the pants and shirt are never requested and no defaults are
            // added. The dress is requested even though it is unregistered.
            MakeAvatar(Item("skin", "/skin.png"), Item("pants", "/pants.png"), Item("shirt", "/shirt.png"), Item("dress", "/dress.png"));
            Assert.Equal(new[] { "/skin.png", "/dress.png" }, m_service.requested);

            // The same service serves both builds, so the log is cleared to compare the second
            // build's requests on their own.
            m_service.requested.Clear();
            // A costume with special hair drops both the hair and the shoes.
            MakeAvatar(Item("skin", "/skin.png"), Item("hair", "/hair.png"), Item("shoes", "/shoes.png"), Item("costume", "/costume.png", specialHair: true));
            Assert.Equal(new[] { "/skin.png", "/costume.png" }, m_service.requested);
        }

        [Fact]
        public void AvatarMakerFailsWithoutItems()
        {
            bool failed = false, succeeded = false;
            var maker = new AvatarMaker(m_service);
            maker.GetAvatar(null, d => succeeded = true, () => failed = true);
            Assert.True(failed);
            // Reset so that the next assertion proves the empty payload fails in its own right,
            // not by leftover state.
            failed = false;
            maker.GetAvatar(new AvatarPayload(), d => succeeded = true, () => failed = true);
            Assert.True(failed);
            Assert.False(succeeded);
            // Neither null nor empty input reaches the image service.
            Assert.Empty(m_service.requested);
        }

        [Fact]
        public void AvatarLayerMakerKeepsEachLayerInItsOwnTexture()
        {
            m_service.images["/skin.png"] = (4, 4, Blue);
            m_service.images["/hair.png"] = (2, 2, White);
            m_service.images["/shirt.png"] = (3, 1, HalfRed);
            m_service.images[AvatarDefaults.PANTS_IMAGE_PATH] = (1, 1, Green);

            // GetAvatar only plans the layers; nothing is fetched until DownloadAll, which goes in
            // itemOrder.
            AvatarLayerData layers = new AvatarLayerMaker(m_service).GetAvatar(new AvatarPayload(Item("shirt", "/shirt.png"), Item("hair", "/hair.png"), Item("skin", "/skin.png")));
            AvatarLayerData done = null;
            // The completion runs within DownloadAll here because each download answers at once.
            layers.DownloadAll(d => done = d);

            Assert.Same(layers, done);
            // The default pants are slotted in between the hair and the shirt.
            Assert.Equal(new[] { AvatarLayers.SKIN, AvatarLayers.HAIR, AvatarLayers.PANTS, AvatarLayers.SHIRT }, layers.itemOrder);
            Assert.Equal(new[] { "/skin.png", "/hair.png", AvatarDefaults.PANTS_IMAGE_PATH, "/shirt.png" }, m_service.requested);
            // Each layer keeps its own size, 3x1, and its own unblended half-red colour; nothing
            // is flattened.
            Assert.Equal((3, 1), (layers.items[AvatarLayers.SHIRT].texture.width, layers.items[AvatarLayers.SHIRT].texture.height));
            Assert.Equal(HalfRed, layers.items[AvatarLayers.SHIRT].texture.GetPixels32()[0]);
            Assert.Equal(White, (Color32)layers.items[AvatarLayers.HAIR].texture.GetPixel(1, 1));
            Assert.Equal(Blue, (Color32)layers.items[AvatarLayers.SKIN].texture.GetPixel(0, 0));
            // Each downloaded texture is named after its image path.
            Assert.Equal("/hair.png", layers.items[AvatarLayers.HAIR].texture.name);
        }

        [Fact]
        public void PreparedLayersLetPantsWinOverADressAndFillTheTopWithTheDefaultShirt()
        {
            // Nothing is registered or downloaded; this only checks the plan.
            AvatarLayerData layers = new AvatarLayerMaker(m_service).GetAvatar(new AvatarPayload(Item("skin", "/skin.png"), Item("dress", "/dress.png"), Item("pants", "/pants.png")));

            // Here the pants beat the dress, the reverse of AvatarMaker. The top left bare is
            // filled with the default shirt.
            Assert.Equal(new[] { AvatarLayers.SKIN, AvatarLayers.PANTS, AvatarLayers.SHIRT }, layers.itemOrder);
            Assert.Equal(AvatarDefaults.SHIRT_IMAGE_PATH, layers.items[AvatarLayers.SHIRT].avatarItem.itemImagePath);
            // The losing dress is moved to cleanupItems rather than dropped.
            Assert.Equal("/dress.png", Assert.Single(layers.cleanupItems).avatarItem.itemImagePath);
        }

        [Fact]
        public void AddingAnItemReplacesTheItemsItClashesWithAndCleanupFreesTheirTextures()
        {
            m_service.images["/skin.png"] = (1, 1, Blue);
            m_service.images["/pants.png"] = (1, 1, Green);
            m_service.images["/shirt.png"] = (1, 1, White);
            AvatarLayerData layers = new AvatarLayerMaker(m_service).GetAvatar(new AvatarPayload(Item("skin", "/skin.png"), Item("pants", "/pants.png"), Item("shirt", "/shirt.png")));
            layers.DownloadAll(d => { });
            Texture2D pantsTexture = layers.items[AvatarLayers.PANTS].texture;

            // The dress pushes out both the pants and the shirt, which makes two cleanup items.
            layers.AddItem(AvatarLayers.DRESS, new AvatarItem { itemImagePath = "/dress.png" });
            Assert.Equal(new[] { AvatarLayers.SKIN, AvatarLayers.DRESS }, layers.itemOrder);
            Assert.Equal(2, layers.cleanupItems.Count);

            layers.AddItem(AvatarLayers.PANTS, new AvatarItem { itemImagePath = "/jeans.png" });
            // the new pants push the dress out, and the top left bare gets the default shirt
            Assert.Equal(new[] { AvatarLayers.SKIN, AvatarLayers.PANTS, AvatarLayers.SHIRT }, layers.itemOrder);
            Assert.Equal(AvatarDefaults.SHIRT_IMAGE_PATH, layers.items[AvatarLayers.SHIRT].avatarItem.itemImagePath);

            // Unity's overloaded == counts a destroyed object as null, while Assert.Null would
            // only check the reference. That is why == is used both before and after CleanupItems.
            Assert.True(pantsTexture != null);
            layers.CleanupItems();
            Assert.True(pantsTexture == null);
            Assert.Empty(layers.cleanupItems);
        }

        [Fact]
        public void RemovedHairComesBackAsTheDefaultHairUnlessACostumeBringsItsOwn()
        {
            AvatarLayerData layers = new AvatarLayerMaker(m_service).GetAvatar(new AvatarPayload(Item("skin", "/skin.png"), Item("hair", "/hair.png"), Item("gown", "/gown.png")));

            // The hair layer stays in the order after removal, still with "/hair.png" as its path.
            layers.RemoveItem(AvatarLayers.HAIR);
            Assert.Equal("/hair.png", layers.items[AvatarLayers.HAIR].avatarItem.itemImagePath);
            Assert.Contains(AvatarLayers.HAIR, layers.itemOrder);

            // A costume with special hair leaves only the skin and the costume.
            layers.AddItem(AvatarLayers.COSTUME, new AvatarItem { itemImagePath = "/wizard.png", hasSpecialHair = true });
            Assert.Equal(new[] { AvatarLayers.SKIN, AvatarLayers.COSTUME }, layers.itemOrder);
        }

        [Fact]
        public void LayersWithNoSkinStillFinishDownloading()
        {
            m_service.images["/eyes.png"] = (1, 1, White);
            m_service.images[AvatarDefaults.PANTS_IMAGE_PATH] = (1, 1, Green);
            m_service.images[AvatarDefaults.SHIRT_IMAGE_PATH] = (1, 1, White);
            // No skin is given, yet the default pants and shirt are still added after the eyes.
            AvatarLayerData layers = new AvatarLayerMaker(m_service).GetAvatar(new AvatarPayload(Item("eyes", "/eyes.png")));
            AvatarLayerData done = null;

            layers.DownloadAll(d => done = d);

            // The completion still fires, handing back the same layer data.
            Assert.Same(layers, done);
            Assert.Equal(new[] { "/eyes.png", AvatarDefaults.PANTS_IMAGE_PATH, AvatarDefaults.SHIRT_IMAGE_PATH }, m_service.requested);
        }

        [Fact]
        public void DownloadingLayersStopsAtTheFirstFailure()
        {
            m_service.images["/skin.png"] = (1, 1, Blue);
            // The eyes are unregistered, so the second download fails.
            AvatarLayerData layers = new AvatarLayerMaker(m_service).GetAvatar(new AvatarPayload(Item("skin", "/skin.png"), Item("eyes", "/eyes.png"), Item("dress", "/dress.png")));
            bool failed = false, succeeded = false;

            layers.DownloadAll(d => succeeded = true, () => failed = true);

            Assert.True(failed);
            Assert.False(succeeded);
            // The download stopped at the eyes: the dress was never requested.
            Assert.Equal(new[] { "/skin.png", "/eyes.png" }, m_service.requested);
        }
    }
}
