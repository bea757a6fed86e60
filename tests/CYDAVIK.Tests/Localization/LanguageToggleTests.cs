using System;
using Core.Localization.LinguaFranca.Runtime;
using CYDAVIK.Core.V1.Utils;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace CYDAVIK.Tests.Localization
{
    public class LanguageToggleTests : IDisposable
    {
        readonly AppDataConfigScope m_config;

        public LanguageToggleTests()
        {
            EngineLoop.Reset();
            m_config = new AppDataConfigScope("US", "en_US", "es_US");
        }

        public void Dispose()
        {
            EngineLoop.Reset();
            m_config.Dispose();
        }

        static GameObject NewPanel()
        {
            GameObject panel = new GameObject("Panel");
            panel.AddComponent<LFHandlerComponent>();
            panel.AddComponent<RunTranslateOnEnable>();
            return panel;
        }

        [Fact]
        public void ToggleSwapsAMarkedTextToSpanishAndBack()
        {
            GameObject panel = NewPanel();
            GameObject label = new GameObject("PlayAgain");
            label.transform.SetParent(panel.transform);
            TextToTranslate_TicketMachine translator = label.AddComponent<TextToTranslate_TicketMachine>();
            TextMeshProUGUI text = label.GetComponentInChildren<TextMeshProUGUI>();
            text.text = "Play Again";
            translator.RefreshDumpKeyAndTranslate();

            TranslationManager.instance.ToggleLanguage();
            Assert.Equal(Language.es_US, TranslationManager.instance.currentLanguage);
            Assert.Equal("Jugar de nuevo", text.text);

            TranslationManager.instance.ToggleLanguage();
            Assert.Equal(Language.en_US, TranslationManager.instance.currentLanguage);
            Assert.Equal("Play Again", text.text);
        }

        [Fact]
        public void PanelHiddenDuringTheToggleIsTranslatedWhenShownAgain()
        {
            GameObject panel = NewPanel();
            GameObject content = new GameObject("Content");
            content.transform.SetParent(panel.transform);
            ScriptForTestHowToPrefabLocalizationWork script = content.AddComponent<ScriptForTestHowToPrefabLocalizationWork>();
            script.notNullText_yes.text = "Play Again";

            panel.SetActive(false);
            TranslationManager.instance.ToggleLanguage();
            Assert.Equal("Play Again", script.notNullText_yes.text);

            panel.SetActive(true);
            Assert.Equal("Jugar de nuevo", script.notNullText_yes.text);
        }

        [Fact]
        public void ObserversHearTheNewLanguageAndAnUnchangedSelectionSendsNothing()
        {
            Language heard = Language.ru_RU;
            int calls = 0;
            TranslationManager.instance.m_observerDelegates += language => { heard = language; calls++; };

            TranslationManager.instance.SelectLanguage(Language.en_US);
            Assert.Equal(0, calls);

            TranslationManager.instance.SelectLanguage(Language.es_US);
            Assert.Equal(1, calls);
            Assert.Equal(Language.es_US, heard);
            Assert.True(TranslationManager.instance.isLocalized);
        }

        [Fact]
        public void ParentDashboardTextFollowsTheParentLanguageNotTheStudentOne()
        {
            GameObject label = new GameObject("Year");
            TextToTranslate_ParentDashboard translator = label.AddComponent<TextToTranslate_ParentDashboard>();
            TextMeshProUGUI text = label.GetComponentInChildren<TextMeshProUGUI>();
            text.text = "Year";
            translator.RefreshDumpKeyAndTranslate();

            TranslationManager.instance.ToggleLanguage_parent_dashboard();
            Assert.Equal("Año", text.text);
            Assert.Equal(Language.en_US, TranslationManager.instance.currentLanguage);

            TranslationManager.instance.ToggleLanguage_parent_dashboard();
            Assert.Equal("Year", text.text);
        }
    }
}
