/*
 * Checks what MarketAndLanguage reads from the app-data config set by an AppDataConfigScope: the
 * market location, the default and localization languages, and the strings derived from them. The
 * engine loop is reset before and after each test, so no scene or singleton state carries over
 * from one test to the next.
 */
using System;
using Core.Localization.LinguaFranca.Runtime;
using CYDAVIK.Core.V1.AppData;
using CYDAVIK.Core.V1.Utils;
using UnityEngine;
using Xunit;

namespace CYDAVIK.Tests.Localization
{
    public class MarketAndLanguageTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for every test, so this runs before each test and Dispose
        /// runs after it.
        /// </summary>
        public MarketAndLanguageTests() { EngineLoop.Reset(); }

        public void Dispose() { EngineLoop.Reset(); }

        [Fact]
        public void InternationalConfigGivesItsMarketAndLanguages()
        {
            // The asserts read the three arguments back as the market ("CN"), the default language
            // (en_US, shown as "en-US") and the localization language (zh_CN, shown as "zh-CN").
            using (new AppDataConfigScope("CN", "en_US", "zh_CN"))
            {
                MarketLocation location;
                Language language;
                // A CN market info with an en_US default gives the INTERNATIONAL location rather
                // than a CN one.
                MarketAndLanguage.Initialize(out location, out language);

                Assert.Equal(MarketLocation.INTERNATIONAL, location);
                Assert.Equal(Language.en_US, language);
                Assert.Equal(MarketInfo.CN, MarketAndLanguage.GetMarketInfo());
                Assert.Equal("CN", MarketAndLanguage.GetMarketInfoString());
                Assert.Equal("zh-CN", MarketAndLanguage.GetLocalizationLanguageString());
                // The native code is a separate form of the same language: "zhs" for zh-CN.
                Assert.Equal("zhs", MarketAndLanguage.GetLocalizedLanguageNative());
                Assert.Equal("en-US", MarketAndLanguage.GetDefaultLanguageString());

                // The toggle moves the current language from the default to the localization
                // language, while the parent language stays the default, en_US.
                TranslationManager.instance.ToggleLanguage();
                Assert.Equal(Language.zh_CN, MarketAndLanguage.GetLanguage());
                Assert.Equal("zh-CN", MarketAndLanguage.GetLanguageString());
                Assert.Equal(Language.en_US, MarketAndLanguage.GetParentLanguage());
            }
        }

        [Fact]
        public void UsConfigIsTheUsMarket()
        {
            // A US market info with an es_US localization language gives the US location and
            // "es-US".
            using (new AppDataConfigScope("US", "en_US", "es_US"))
            {
                Assert.Equal(MarketLocation.US, MarketAndLanguage.GetMarketLocation());
                Assert.Equal("es-US", MarketAndLanguage.GetLocalizationLanguageString());
            }
        }
    }
}
