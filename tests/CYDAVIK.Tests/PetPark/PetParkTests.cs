/*
 * Covers the pet park, which Store.Stores.Open reaches by logging in with 50 tickets, buying the
 * store's first pet and following the go-to. OpenPark can rewrite the default pet_park_get_info
 * answer read from server data. Each test waits for the food thought bubble's CanvasGroup to reach
 * full alpha as the sign that the park is ready. Interactions are taps, or pointer paths that set
 * Input.mousePosition once per frame, either until a condition holds (Drag) or for a fixed count
 * (Move). Results are read from the server's request log, and from images, particle systems and
 * animations in the scene.
 */
using System;
using System.IO;
using System.Linq;
using CYDAVIK.PetPark.V1;
using CYDAVIK.DalneTia.Webview;
using Server;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace CYDAVIK.Tests.PetPark
{
    /// <summary>The pet park, reached from the student homepage through the pet store's purchase-complete "go to".</summary>
    public class PetParkTests : IDisposable
    {
        public PetParkTests() { EngineLoop.Reset(); }

        public void Dispose() { EngineLoop.Reset(); }

        /// <summary>
        /// Reads the default JSON answer for an api path from the ServerData folder next to the
        /// test binaries.
        /// </summary>
        static string Document(string name) => File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "ServerData", "api", name + ".json"));


        /// <summary>
        /// Logs in with 50 tickets and goes as the user does: the homepage's map, the site map's shopping plaza, its pets shop and pet
        /// store; buys the store's first pet (the stand-in's Puppy, 20 tickets) and takes the purchase-complete "go to" into the park.
        /// </summary>
        static ServerStandIn OpenPark(Func<string, string> info = null) => Store.Stores.Open("MyPetPark", 50,
            answers: info == null ? null : server => server.SetAnswer("api/pet_park_get_info", info(Document("pet_park_get_info"))));

        /// <summary>Moves the pointer (screen pixels) frame by frame until <paramref name="done"/>.</summary>
        static void Drag(Func<int, Vector3> pointer, Func<bool> done, string what)
        {
            // frame counts the polls, so the pointer function sees 0, 1, 2 and so on, and the
            // position is set before done is checked.
            int frame = 0;
            App.Run(() => { Input.mousePosition = pointer(frame++); return done(); }, what);
        }

        static void Move(Func<int, Vector3> pointer, int frames)
        {
            // The position is set before each frame runs, for exactly the given number of frames.
            for (int frame = 0; frame < frames; frame++) { Input.mousePosition = pointer(frame); EngineLoop.RunFrame(); }
        }

        /// <summary>
        /// Looks the path up only below the PetParkView, returning null when it is absent.
        /// </summary>
        static Transform Park(string path) => UnityEngine.Object.FindObjectOfType<PetParkView>().transform.Find(path);

        /// <summary>
        /// Returns the arguments of the last complete_interaction request with spaces removed, so
        /// comparisons ignore spacing, or null if there was none.
        /// </summary>
        static string Completed(ServerStandIn server) => server.Requests.LastOrDefault(r => r.Path == "api/pet_park_complete_interaction")?.Form["arguments"].Replace(" ", "");

        /// <summary>
        /// Found again on every read, as the CanvasGroup on FoodThought's parent.
        /// </summary>
        static CanvasGroup Bubble => App.Find("FoodThought").parent.GetComponent<CanvasGroup>();

        [Fact]
        public void TheParkShowsThePetItsMoodAndABubbleForASadNeed()
        {
            ServerStandIn server = OpenPark();
            App.Run(() => Bubble.alpha == 1f, "the thought bubble");
            Assert.NotNull(App.Find("PetSpawn").GetComponentInChildren<AnimationLayer.V1.SpineAnimatedObject>());
            // The default heart_meter_value is 40 and shows as a fill of 40 / 100 = 0.4, compared
            // to three decimals.
            Assert.Equal(0.4f, App.Find<Image>("Heart_Fill").fillAmount, 3);
            Assert.NotNull(App.Find<Image>("FoodThought").sprite);
            // The park's own assets are requested with the arguments [["pet_park"]].
            Assert.Contains(server.Requests, r => r.Path == "api/unity_get_assets" && r.Form["arguments"] == "[[\"pet_park\"]]");
        }

        /// <summary>When the park's asset list is refused, the park still opens with its pet, only without its sounds.</summary>
        [Fact]
        public void ARefusedAssetListStillOpensThePark()
        {
            // The asset list answers with success false.
            Store.Stores.Open("MyPetPark", 50, answers: server => server.SetAnswer("api/unity_get_assets", "{ \"success\": false }"));
            App.Run(() => Bubble.alpha == 1f, "the thought bubble");
            Assert.NotNull(App.Find("PetSpawn").GetComponentInChildren<AnimationLayer.V1.SpineAnimatedObject>());
        }

        [Fact]
        public void BackLeavesForTheSiteMap()
        {
            OpenPark();
            App.Run(() => Bubble.alpha == 1f, "the thought bubble");
            App.Tap(Park("Content/ButtonWithParameters/BackButton").gameObject);
            App.Run(() => App.Scene == "SiteMap", "the site map");
        }

        [Fact]
        public void TappingTheBubbleCompletesThatInteractionOnTheServer()
        {
            // With drink and wash happy and play sad, the bubble asks for play. Tapping it
            // completes [7,"play"] and raises the heart fill from 0.4 to 0.6.
            ServerStandIn server = OpenPark(doc => doc.Replace("\"drink\": \"sad\", \"wash\": \"sad\", \"play\": \"content\"", "\"drink\": \"happy\", \"wash\": \"happy\", \"play\": \"sad\""));
            App.Run(() => Bubble.alpha == 1f, "the thought bubble");
            App.Tap(App.Find("Bubble").gameObject);
            App.Run(() => server.Requests.Any(r => r.Path == "api/pet_park_complete_interaction"), "the completed interaction");
            Assert.Equal("[7,\"play\"]", server.Requests.Last(r => r.Path == "api/pet_park_complete_interaction").Form["arguments"].Replace(" ", ""));
            App.Run(() => Math.Abs(App.Find<Image>("Heart_Fill").fillAmount - 0.6f) < 0.001f, "the heart meter");
        }

        [Fact]
        public void LearnSetsTheLessonCookiesAndOpensTheNextLesson()
        {
            ServerStandIn server = OpenPark();
            App.Run(() => Bubble.alpha == 1f, "the thought bubble");
            App.Tap(App.Find("LearnButton").gameObject);
            // Learn opens the next lesson with lessonid 345 and pathid 12, and sets the cookies
            // listed below for the server's URL.
            App.Run(() => (UnityWebviewController.instance.m_Webview.currentUrl ?? "").Contains("/html5/abc/lesson.php?lessonid=345&pathid=12"), "the next lesson");
            string cookies = UniWebViewPlugin.GetCookie(server.Url);
            foreach (string cookie in new[] { "petItemId=7", "pathid=12", "pageArea=pet+park", "lastactivityarea=petpark", "lessonid=345" })
                Assert.Contains(cookie, cookies);
        }

        [Fact]
        public void ChoosingAnotherPetMakesItActiveAndReloadsThePark()
        {
            ServerStandIn server = OpenPark();
            App.Run(() => Bubble.alpha == 1f, "the thought bubble");
            // Tapping the second pet card's Data object sets pet 8 active and then asks for the
            // park info a second time.
            App.Tap(App.Find("Pets").GetChild(1).Find("Data").gameObject);
            App.Run(() => server.Requests.Count(r => r.Path == "api/pet_park_get_info") == 2, "the reload");
            Assert.Equal("[8]", server.Requests.Single(r => r.Path == "api/pet_park_set_active_pet").Form["arguments"]);
        }

        [Fact]
        public void AnEmptyPetNameIsRefusedAndANewOneSaved()
        {
            ServerStandIn server = OpenPark();
            App.Run(() => Bubble.alpha == 1f, "the thought bubble");
            var field = App.Find<TMP_InputField>("NameInputField");
            // A blank name of two spaces is refused and the field goes back to "Rex"; "Max" is
            // then saved as [7,"Max"].
            TypeName(field, "  ");
            Assert.Equal("Rex", field.text);
            TypeName(field, "Max");
            App.Run(() => server.Requests.Any(r => r.Path == "api/pet_save_name"), "the saved name");
            Assert.Equal("[7,\"Max\"]", server.Requests.Single(r => r.Path == "api/pet_save_name").Form["arguments"].Replace(" ", ""));
        }

        /// <summary>A tap on the name field, the text typed, then the keyboard's done (a submit, as the event system sends it).</summary>
        static void TypeName(TMP_InputField field, string text)
        {
            App.Tap(field.gameObject);
            field.text = text;
            // Sends a submit event straight to the field, as the event system does when the
            // keyboard's done is pressed.
            UnityEngine.EventSystems.ExecuteEvents.Execute(field.gameObject, new UnityEngine.EventSystems.BaseEventData(UnityEngine.EventSystems.EventSystem.current), UnityEngine.EventSystems.ExecuteEvents.submitHandler);
        }

        /// <summary>
        /// With no active pet and empty lists, the park opens the first-pet modal instead of a pet.
        /// </summary>
        const string NoPet = "{ \"success\": true, \"payload\": { \"active_pet\": null, \"interaction_info\": [], \"did_learn_interaction\": false, " +
            "\"badge_info\": { \"level_info\": {}, \"level_thresholds\": {} }, \"next_activity_info\": [] } }";

        [Fact]
        public void WithoutAPetTheParkOffersFirstPetsAndAdoptsTheChosenOne()
        {
            ServerStandIn server = OpenPark(doc => NoPet);
            App.Run(() => UnityEngine.Object.FindObjectsOfType<Transform>().Any(t => t.name == "FirstPetModal"), "the first-pet modal");
            // The cards take taps only once they have a PointerEventHandler.
            App.Run(() => App.Find("Pet1").GetComponent<PointerEventHandler>() != null, "the pet cards");
            // The park's welcome (one of its preloaded sounds) greets the new owner.
            App.Run(() => UnityAudio.V1.UnityAudioPlayerController.instance.IsSoundPlayingDownloadingOrDelaying("pet_park_welcome_to_pet_park"), "the welcome");
            App.Tap(App.Find("Pet1").gameObject);
            // The name is set directly in the modal's field; Accept then adds Pet1 as
            // [502,"Whiskers"] and reloads the park.
            App.Find("FirstPetModal").Find("Modal/panel/Content/NameInputField").GetComponent<TMP_InputField>().text = "Whiskers";
            App.Tap(App.Find("Accept").gameObject);
            App.Run(() => server.Requests.Count(r => r.Path == "api/pet_park_get_info") == 2, "the park with the new pet");
            Assert.Equal("[502,\"Whiskers\"]", server.Requests.Single(r => r.Path == "api/pet_park_add_pet").Form["arguments"].Replace(" ", ""));
        }

        /// <summary>The first card is on in the art: Accept with no card tapped adopts it.</summary>
        [Fact]
        public void AcceptWithNoCardTappedAdoptsTheFirstPet()
        {
            ServerStandIn server = OpenPark(doc => NoPet);
            App.Run(() => UnityEngine.Object.FindObjectsOfType<Transform>().Any(t => t.name == "FirstPetModal"), "the first-pet modal");
            App.Run(() => App.Find("Pet0").GetComponent<PointerEventHandler>() != null, "the pet cards");
            App.Tap(App.Find("Accept").gameObject);
            App.Run(() => server.Requests.Any(r => r.Path == "api/pet_park_add_pet"), "the adopted pet");
            // Pet0's id is 501, and it is adopted without any card being tapped.
            Assert.StartsWith("[501,", server.Requests.Single(r => r.Path == "api/pet_park_add_pet").Form["arguments"].Replace(" ", ""));
        }

        [Fact]
        public void TappingAcceptTwiceAdoptsOnce()
        {
            ServerStandIn server = OpenPark(doc => NoPet);
            App.Run(() => UnityEngine.Object.FindObjectsOfType<Transform>().Any(t => t.name == "FirstPetModal"), "the first-pet modal");
            App.Run(() => App.Find("Pet0").GetComponent<PointerEventHandler>() != null, "the pet cards");
            App.Tap(App.Find("Accept").gameObject);
            // The second Accept must not send a second add_pet request; the reload confirms the
            // first one went through.
            App.Tap(App.Find("Accept").gameObject);
            App.Run(() => server.Requests.Count(r => r.Path == "api/pet_park_get_info") == 2, "the park with the new pet");
            Assert.Single(server.Requests, r => r.Path == "api/pet_park_add_pet");
        }

        [Fact]
        public void CancellingTheFirstPetGoesBackToTheHomepage()
        {
            OpenPark(doc => NoPet);
            App.Run(() => UnityEngine.Object.FindObjectsOfType<Transform>().Any(t => t.name == "FirstPetModal"), "the first-pet modal");
            // Cancel on the first-pet modal leaves the park for the student homepage.
            App.Tap(App.Find("Cancel").gameObject);
            App.RunTo("StudentHomepageMain");
        }

        [Fact]
        public void TheBadgeShowsTheActivitiesToTheNextBadgeAndLeadsToTheNextLesson()
        {
            OpenPark();
            App.Run(() => Bubble.alpha == 1f, "the thought bubble");
            App.Tap(App.Find("PetName").Find("Badges").gameObject);
            App.Run(() => UnityEngine.Object.FindObjectsOfType<Transform>().Any(t => t.name == "BadgeModal"), "the badge modal");
            Transform panel = App.Find("BadgeModal").Find("Modal/panel");
            // Three activities done and seven more to go place the next badge at 10, the count the
            // level-up test uses for silver. Bronze is fully opaque and silver is dimmed.
            Assert.Equal("3 activities completed!", panel.Find("ActivitiesCompleted").GetComponent<TextMeshProUGUI>().text);
            Assert.Equal("7 more activities to the next badge.", panel.Find("ActivitiesNeeded").GetComponent<TextMeshProUGUI>().text);
            Assert.True(panel.Find("Badges/BadgeList/Bronze").GetComponent<Image>().color.a >= 1f);
            Assert.True(panel.Find("Badges/BadgeList/Silver").GetComponent<Image>().color.a < 1f);
            App.Tap(panel.Find("Accept").gameObject);
            App.Run(() => (UnityWebviewController.instance.m_Webview.currentUrl ?? "").Contains("/html5/abc/lesson.php?lessonid=345&pathid=12"), "the next lesson");
        }

        [Fact]
        public void BackFromALessonThatReachedANewBadgeThePetLevelsUp()
        {
            // A finished learn interaction, combined with a badge that moved to silver at 10
            // activities, opens the level-up popup, whose go-to leads to the lesson.
            OpenPark(doc => doc.Replace("\"did_learn_interaction\": false", "\"did_learn_interaction\": true")
                .Replace("\"badge_info\": { \"level\": \"bronze\", \"activity_count\": 3 }", "\"badge_info\": { \"level\": \"silver\", \"activity_count\": 10 }"));
            App.Run(() => UnityEngine.Object.FindObjectsOfType<Transform>().Any(t => t.name == "PopupBadge"), "the level-up modal");
            Assert.True(App.Find("PopupBadge").Find("Content/UIPanel/PopupContent/Badges/Silver").gameObject.activeSelf);
            App.Tap(App.Find("PopupBadge").Find("Content/UIPanel/Footer/GotoButton").gameObject);
            App.Run(() => (UnityWebviewController.instance.m_Webview.currentUrl ?? "").Contains("/html5/abc/lesson.php?lessonid=345&pathid=12"), "the next lesson");
        }

        [Fact]
        public void PettingThePetNeedsNoServerCall()
        {
            ServerStandIn server = OpenPark();
            App.Run(() => Bubble.alpha == 1f, "the thought bubble");
            CanvasGroup bubble = Bubble;
            App.Tap(App.Find("PetSpawn").GetComponentInChildren<AnimationLayer.V1.SpineAnimatedObject>().gameObject);
            // Petting hides the bubble and then shows it again at full alpha, with no
            // complete_interaction request.
            App.Run(() => !bubble.gameObject.activeSelf, "the bubble hidden while petting");
            App.Run(() => bubble.gameObject.activeSelf && bubble.alpha == 1f, "the bubble back after petting");
            Assert.DoesNotContain(server.Requests, r => r.Path == "api/pet_park_complete_interaction");
        }
    
        [Fact]
        public void FeedingPoursFoodOverTheBowlUntilItIsFullThenThePetEats()
        {
            ServerStandIn server = OpenPark();
            App.Run(() => Bubble.alpha == 1f, "the thought bubble");
            App.Tap(App.Find("FeedButton").gameObject);
            // The bag comes in beside the bowl (no pouring there), then is held above it.
            Drag(frame => frame < 20 ? new Vector3(100f, 100f) : new Vector3(512f, 600f), () => Completed(server) != null, "the pet fed");
            Assert.Equal("[7,\"eat\"]", Completed(server));
            // The food landing in the bowl sounds the park's common bowl sound.
            Assert.Contains(server.Requests, r => r.Path == "pets/bowl.mp3");
            // The food bowl is hidden once the pet has eaten.
            Assert.False(Park("Content/ParkActions/Feed/FoodBowl").gameObject.activeSelf);
            // A second feed in the same visit pours again (the bag's cursor, hidden after the first, is shown before it is used).
            App.Run(() => UnityEngine.Object.FindObjectOfType<PetParkUICanvasView>().Raycaster.enabled, "the park taking taps again");
            App.Tap(App.Find("FeedButton").gameObject);
            Drag(frame => frame < 20 ? new Vector3(100f, 100f) : new Vector3(512f, 600f), () => server.Requests.Count(r => r.Path == "api/pet_park_complete_interaction") == 2, "the pet fed again");
        }

        [Fact]
        public void TheBagPoursOnlyAboveTheBowl()
        {
            ServerStandIn server = OpenPark();
            App.Run(() => Bubble.alpha == 1f, "the thought bubble");
            App.Tap(App.Find("FeedButton").gameObject);
            var bag = Park("Content/ParkActions/Feed/Cursor/ParticleSystem").GetComponent<ParticleSystem>();
            // Below the bowl the bag stays upright and pours nothing.
            Drag(frame => new Vector3(512f, 200f), () => bag.isPlaying, "the bag in hand");
            Move(frame => new Vector3(512f, 200f), 60);
            Assert.False(bag.emission.enabled);
            Assert.Equal(0, bag.particleCount);
            Assert.Null(Completed(server));
        }

        [Fact]
        public void TheHoseFillsTheWaterBowlThenThePetDrinks()
        {
            ServerStandIn server = OpenPark();
            App.Run(() => Bubble.alpha == 1f, "the thought bubble");
            App.Tap(App.Find("WaterButton").gameObject);
            // The hose starts at (100, 600) for 20 frames, then moves to (512, 284) over the water
            // bowl until drink is completed.
            Drag(frame => frame < 20 ? new Vector3(100f, 600f) : new Vector3(512f, 284f), () => Completed(server) != null, "the pet watered");
            Assert.Equal("[7,\"drink\"]", Completed(server));
        }

        [Fact]
        public void SoapingThePetThenRinsingEveryBubbleWashesIt()
        {
            ServerStandIn server = OpenPark();
            App.Run(() => Bubble.alpha == 1f, "the thought bubble");
            App.Tap(App.Find("WashButton").gameObject);
            GameObject rinse = Park("Content/ParkActions/Wash/RinseCursor").gameObject;
            // Scrubbing over the pet makes bubbles; the rinse's water below the cursor washes them off.
            Drag(frame => rinse.activeSelf ? new Vector3(562f, 534f) : new Vector3(562f + frame % 2, 434f), () => Completed(server) != null, "the pet washed");
            Assert.Equal("[7,\"wash\"]", Completed(server));
        }

        [Fact]
        public void SoapMakesBubblesOnlyWhileItMovesOverThePet()
        {
            OpenPark();
            App.Run(() => Bubble.alpha == 1f, "the thought bubble");
            App.Tap(App.Find("WashButton").gameObject);
            var soap = Park("Content/ParkActions/Wash/SoapCursor/BubbleParticles").GetComponent<ParticleSystem>();
            // Moved beside the pet: no bubbles; coming onto it makes some, held still there no more.
            Move(frame => new Vector3(300f + frame % 2, 434f), 30);
            Assert.Equal(0, soap.particleCount);
            Move(frame => new Vector3(562f, 434f), 1);
            // Arriving on the pet makes some bubbles, 30 still frames add none, and moving on the
            // pet again adds more.
            int arrived = soap.particleCount;
            Move(frame => new Vector3(562f, 434f), 30);
            Assert.Equal(arrived, soap.particleCount);
            Drag(frame => new Vector3(562f + frame % 2, 434f), () => soap.particleCount > arrived, "bubbles on the pet");
        }

        [Fact]
        public void AHeartNotYetFullDoesNotCelebrate()
        {
            OpenPark();
            App.Run(() => Bubble.alpha == 1f, "the thought bubble");
            App.Tap(App.Find("HeartButton").gameObject);
            // A heart at 40 does not play the celebrate animation.
            Assert.False(App.Find("PetSpawn").GetComponentInChildren<AnimationLayer.V1.SpineAnimatedObject>().CheckAnimation("celebrate"));
        }

        [Fact]
        public void AFullHeartCelebratesWithoutAServerCall()
        {
            // At 100 the heart celebrates at once; the animation then ends and the bubble returns,
            // with its sound from pets/celebrate.mp3 and no complete_interaction request.
            ServerStandIn server = OpenPark(doc => doc.Replace("\"heart_meter_value\": 40", "\"heart_meter_value\": 100"));
            App.Run(() => Bubble.alpha == 1f, "the thought bubble");
            var pet = App.Find("PetSpawn").GetComponentInChildren<AnimationLayer.V1.SpineAnimatedObject>();
            App.Tap(App.Find("HeartButton").gameObject);
            Assert.True(pet.CheckAnimation("celebrate"));
            App.Run(() => !pet.CheckAnimation("celebrate") && Bubble.alpha == 1f, "the celebration's end");
            // Its sound is the park's common celebrate sound.
            Assert.Contains(server.Requests, r => r.Path == "pets/celebrate.mp3");
            Assert.Null(Completed(server));
        }

        [Fact]
        public void BuyMorePetsOpensThePetShop()
        {
            ServerStandIn server = OpenPark();
            App.Run(() => Bubble.alpha == 1f, "the thought bubble");
            App.Tap(App.Find("BuyMorePets").gameObject);
            App.RunTo("MyPetParkShopSpecialPet");
            App.Run(() => server.Requests.Any(r => r.Path == "api/store_get"), "the pet store's items");
            // The pet shop asks store_get for the STORE_PETS items with the platform argument
            // "android".
            Assert.Equal("[\"android\",[\"STORE_PETS\"]]", server.Requests.First(r => r.Path == "api/store_get").Form["arguments"]);
        }
    }
}
