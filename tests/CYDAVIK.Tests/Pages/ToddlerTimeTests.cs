using System;
using System.Linq;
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

        /// <summary>From the homepage, the Map tile to the site map, whose GoToScene button opens the scene it is named after.</summary>
        static void OpenToddlerTime()
        {
            LandingPagesTests.OpenSiteMap();
            LandingPagesTests.Tap<SiteMapLandingPage>("Buttons/GoToScene/ToddlerTime");
            App.RunTo("ToddlerTime");
        }

        /// <summary>The crank sets some of the toys going: each plays its own sound (the page's, named as the toy), and its animation
        /// starts with it.</summary>
        [Fact]
        public void TheCrankStartsSomeOfTheToysWithTheirSounds()
        {
            ServerStandIn server = App.StartAsStudent();
            OpenToddlerTime();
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
            OpenToddlerTime();
            App.Run(() => UnityAudioPlayerController.instance.GetConfig("toddler_time_slide_13") != null, "the slider's sounds");
            EngineLoop.RunFrames(10);
            Slider ladybug = UnityEngine.Object.FindObjectOfType<ToddlerTimeLandingPage>().GetComponentInChildren<Slider>();
            // A drag from a quarter along to halfway ends on the 7th of the 13 slide sounds.
            App.Drag(ladybug.gameObject, App.Along(ladybug, 0.25f), App.Along(ladybug, 0.5f));
            Assert.True(UnityAudioPlayerController.instance.IsSoundPlayingDownloadingOrDelaying("toddler_time_slide_7"));
            // Dragged back to its start: the 1st.
            App.Drag(ladybug.gameObject, App.Along(ladybug, 0.5f), App.Along(ladybug, 0f));
            Assert.True(UnityAudioPlayerController.instance.IsSoundPlayingDownloadingOrDelaying("toddler_time_slide_1"));
            Assert.False(UnityAudioPlayerController.instance.IsSoundPlayingDownloadingOrDelaying("toddler_time_slide_7"));
        }
    }
}
