using System;
using System.Linq;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.DalneTia.ToddlerTime;
using CYDAVIK.UnityAudio.V1;
using Server;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace CYDAVIK.Tests.Pages
{
    /// <summary>Toddler time from the site map: the page's sounds, and the crank that sets the toys' animations going.</summary>
    public class ToddlerTimeTests : IDisposable
    {
        public ToddlerTimeTests() { EngineLoop.Reset(); }
        public void Dispose() => EngineLoop.Reset();

        /// <summary>The crank sets some of the toys going: each plays its own sound (the page's, named as the toy), and its animation
        /// starts with it.</summary>
        [Fact]
        public void TheCrankStartsSomeOfTheToysWithTheirSounds()
        {
            ServerStandIn server = App.StartAsStudent();
            Transmitter.instance.Send(new NavigationEventRequestedSC("SiteMap"));
            App.Run(() => UnityEngine.Object.FindObjectOfType<SiteMapLandingPage>()?.transform.Find("Buttons/GoToScene/ToddlerTime").GetComponent<PointerEventHandler>() != null, "the site map");
            EngineLoop.RunFrames(3);
            // The site map's GoToScene button navigates to the scene it is named after.
            App.Tap(UnityEngine.Object.FindObjectOfType<SiteMapLandingPage>().transform.Find("Buttons/GoToScene/ToddlerTime").gameObject);
            App.RunTo("ToddlerTime");
            App.Run(() => UnityEngine.Object.FindObjectOfType<ToddlerTimeLandingPage>()?.transform.Find("Buttons/AnimationTrigger/Crank").GetComponent<PointerEventHandler>() != null, "the page's buttons");
            Animator[] toys = UnityEngine.Object.FindObjectsOfType<Animator>();
            Assert.Equal(3, toys.Length);
            // The page's sounds loaded (as its loading indicator waits for), the toys' among them.
            App.Run(() => toys.All(a => UnityAudioPlayerController.instance.GetConfig(a.transform.parent.name) != null), "the toys' sounds");
            // The toys' animators wait (disabled) until a toy is triggered.
            Assert.All(toys, a => Assert.False(a.enabled));
            App.Tap(UnityEngine.Object.FindObjectOfType<ToddlerTimeLandingPage>().transform.Find("Buttons/AnimationTrigger/Crank").gameObject);
            App.Run(() => toys.Any(a => a.enabled), "a toy's animation");
            Assert.All(toys.Where(a => a.enabled), a => Assert.True(UnityAudioPlayerController.instance.IsSoundPlayingDownloadingOrDelaying(a.transform.parent.name)));
        }

        [Fact]
        public void TheLadybugSliderPlaysTheSoundOfItsPlaceAndStopsThePreviousOne()
        {
            ServerStandIn server = App.StartAsStudent();
            Transmitter.instance.Send(new NavigationEventRequestedSC("ToddlerTime"));
            App.RunTo("ToddlerTime");
            App.Run(() => UnityAudioPlayerController.instance.GetConfig("toddler_time_slide_13") != null, "the slider's sounds");
            EngineLoop.RunFrames(10);
            Slider ladybug = UnityEngine.Object.FindObjectOfType<ToddlerTimeLandingPage>().GetComponentInChildren<Slider>();
            // Halfway along plays the 7th of the 13 slide sounds.
            ladybug.value = 0.5f;
            Assert.True(UnityAudioPlayerController.instance.IsSoundPlayingDownloadingOrDelaying("toddler_time_slide_7"));
            ladybug.value = 0f;
            Assert.True(UnityAudioPlayerController.instance.IsSoundPlayingDownloadingOrDelaying("toddler_time_slide_1"));
            Assert.False(UnityAudioPlayerController.instance.IsSoundPlayingDownloadingOrDelaying("toddler_time_slide_7"));
        }
    }
}
