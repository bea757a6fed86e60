/*
 * Covers switching the app language. One test taps the options panel's US language button and
 * checks that a ticket machine shown afterwards is labelled in Spanish. The other calls
 * TranslationManager.SelectLanguage directly and counts observer calls.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Core.Localization.LinguaFranca.Runtime;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Core.V1.TicketMachine;
using CYDAVIK.Core.V1.Utils;
using TMPro;
using UnityEngine;
using Xunit;

namespace CYDAVIK.Tests.Localization
{
    public class LanguageToggleTests : IDisposable
    {
        public LanguageToggleTests() { EngineLoop.Reset(); }

        public void Dispose() { EngineLoop.Reset(); }

        /// <summary>
        /// After the options' language button switches to Spanish, the ticket machine that an animal activity's end shows says Play Again in Spanish.
        /// </summary>
        [Fact]
        public void TheTicketMachinesLabelsShowInTheToggledLanguage()
        {
            // Boots with animal data through AnimalPagesTests, which also supplies the wait for a
            // given animal page.
            Pages.AnimalPagesTests.BootWithAnimals();
            App.Tap(App.Find("OptionsButton").gameObject);
            App.Run(() => UnityEngine.Object.FindObjectsOfType<Transform>().Any(t => t.name == "LanguageButton_US"), "the options panel");
            App.Tap(App.Find("LanguageButton_US").gameObject);
            // Tapping LanguageButton_US switches the current language to es_US.
            App.Run(() => TranslationManager.instance.currentLanguage == Language.es_US, "Spanish");

            // The lion's page opened as an activity: its first fact plays out and the activity's end shows the ticket machine.
            Transmitter.instance.Send(new NavigationEventRequestedSC("AnimalPage", new Dictionary<string, string> { { "id", "lion" }, { "cid", "77" }, { "continueTo", "ZooMap" } }));
            Pages.AnimalPagesTests.WaitForAnimalPage("lion");
            // The machine is found by TicketMachine.Find and must be shown, not merely present,
            // before its m_playAgain label is read.
            App.Run(() => TicketMachine.Find() != null && TicketMachine.Find().isShown, "the machine sliding in");

            Assert.Equal("Jugar de nuevo", App.Child(TicketMachine.Find().transform, "m_playAgain/Label/text").GetComponent<TextMeshProUGUI>().text);
        }

        [Fact]
        public void ObserversHearTheNewLanguageAndAnUnchangedSelectionSendsNothing()
        {
            using (new AppDataConfigScope("US", "en_US", "es_US"))
            {
                // ru_RU is a starting value neither selection uses, so heard changes only if an
                // observer is called.
                Language heard = Language.ru_RU;
                int calls = 0;
                TranslationManager.instance.m_observerDelegates += language => { heard = language; calls++; };

                // en_US is the current selection under this config, so observers get no call.
                // Selecting es_US then gives exactly one call, carrying es_US, and marks the
                // manager as localized.
                TranslationManager.instance.SelectLanguage(Language.en_US);
                Assert.Equal(0, calls);

                TranslationManager.instance.SelectLanguage(Language.es_US);
                Assert.Equal(1, calls);
                Assert.Equal(Language.es_US, heard);
                Assert.True(TranslationManager.instance.isLocalized);
            }
        }
    }
}
