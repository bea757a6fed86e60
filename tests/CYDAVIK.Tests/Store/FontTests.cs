using System;
using System.Collections.Generic;
using System.Linq;
using CYDAVIK.Fonts.V1;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace CYDAVIK.Tests.Store
{
    /// <summary>
    /// Fonts restored at run time: the start's server-init step preloads the font set (the EnglishFonts bundle with its
    /// FontContainer), then each page the asset storage brings from a bundle gets its fonts back by their FontInfo names.
    /// </summary>
    public class FontTests : IDisposable
    {
        public FontTests() { EngineLoop.Reset(); }
        public void Dispose() => EngineLoop.Reset();

        static FontInfo Label<T>(Transform page, string name, string font) where T : Component
        {
            var go = new GameObject(name, typeof(RectTransform));
            go.transform.SetParent(page, false);
            go.AddComponent<T>();
            FontInfo info = go.AddComponent<FontInfo>();
            info.m_fontName = font;
            info.m_isFont = typeof(T) == typeof(Text);
            info.m_isTextMeshPro = !info.m_isFont;
            return info;
        }

        [Fact]
        public void AfterServerInitThePagesFontsAreRestoredByName()
        {
            var chewy = new Font("Chewy");
            var chewyAsset = ScriptableObject.CreateInstance<TMP_FontAsset>();
            chewyAsset.name = "Chewy SDF";
            chewyAsset.material = new Material(Shader.Find("TextMeshPro/Distance Field"));
            Resources.RegisterPrefab("!PrefabsForBundlesOnly/AnyPlatform/en/US/sdpi/NoEvent/NoRotation/EnglishFonts/EnglishFonts", () =>
            {
                var set = new GameObject("EnglishFonts");
                FontContainer fonts = set.AddComponent<FontContainer>();
                fonts.m_fonts = new List<Font> { chewy };
                fonts.m_fontAssets = new List<TMP_FontAsset> { chewyAsset };
                return set;
            });
            App.Boot();
            // The restorer sits among the app's persistent services, where the server-init step finds it.
            App.Run(() => UnityEngine.Object.FindObjectsOfType<Transform>().Any(t => t.name == "RequiredComponents"), "the app's services");
            App.Find("RequiredComponents").gameObject.AddComponent<RuntimeFontRestorer>();
            App.GoToLoginPage();

            var page = new GameObject("SomePage(Clone)", typeof(RectTransform));
            FontInfo text = Label<Text>(page.transform, "Title", "Chewy"), tmp = Label<TextMeshProUGUI>(page.transform, "Caption", "Chewy SDF");
            FontInfo arial = Label<Text>(page.transform, "Missing", "NoSuchFont");
            RuntimeFontRestorer.instance.RestoreFonts(page);

            Assert.Same(chewy, text.GetComponent<Text>().font);
            Assert.Same(chewyAsset, tmp.GetComponent<TextMeshProUGUI>().font);
            Assert.True(arial.m_forceToArial);
            Assert.Equal("Arial", arial.GetComponent<Text>().font.name.Replace(".ttf", ""));
        }
    }
}
