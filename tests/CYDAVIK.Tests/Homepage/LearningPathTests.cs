using System.Linq;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.IOC.V1.Assets;
using CYDAVIK.KrakenIoc.Core.V1;
using CYDAVIK.LearningPath.V2;
using CYDAVIK.LearningPath.V2.Core;
using CYDAVIK.StudentHomepage.V1;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace CYDAVIK.Tests.Homepage
{
    /// <summary>The learning path, opened from the homepage's My Learning Path tile (its biome: stubs/Server/data/api/biome_build_path.json).</summary>
    public class LearningPathTests
    {
        const string Homepage = "{ \"success\": true, \"payload\": { \"path_info\": { \"level\": 3 } } }";
        NavigationEventRequestedSC m_asked;

        public LearningPathTests() => EngineLoop.Reset();

        /// <summary>Opens the path from the tile (the biome: <paramref name="path"/>, else the data file's) and waits for its current
        /// dot's activities; then notes where the path asks to go.</summary>
        Server.ServerStandIn Open(string path = null, params string[] answers)
        {
            var server = Tiles.Start(Homepage, answers);
            if (path != null) server.SetAnswer("api/biome_build_path", path);
            Tiles.Tap(StudentHomepageButtonType.MY_LEARNING_PATH);
            App.RunTo("LearningPath");
            if (path == null) App.Run(() => Object.FindObjectsOfType<ActivityTemplateView>().Any(t => Label(t) == "Circle Song"), "the current dot's activities");
            Transmitter.instance.AddListener<NavigationEventRequestedSC>(c => m_asked = c);
            return server;
        }

        /// <summary>The data file's biome, for a variant of it.</summary>
        static string Biome() => System.IO.File.ReadAllText(System.IO.Path.Combine(System.AppContext.BaseDirectory, "ServerData/api/biome_build_path.json"));

        static string Label(Component c) => c.transform.Find("ButtonContent/Label").GetComponent<TMP_Text>().text;

        static string Text(string path) => App.Find("UICanvas").Find("Content/UIPanel/" + path).GetComponent<TMP_Text>().text;

        static Transform Popup(string name) => Object.FindObjectsOfType<Transform>().FirstOrDefault(t => t.name == name + "(Clone)");

        /// <summary>Closes the prize popup as the learner does, by its overlay (its animator goes down to idle).</summary>
        static void ClosePrizePopup()
        {
            Transform popup = Popup("prizePopup");
            Press(popup, "Overlay");
            App.Run(() => !popup.gameObject.activeSelf, "the prize popup closed");
        }

        /// <summary>Taps a button the learner sees (active in the hierarchy).</summary>
        static void Press(Transform t, string path = null)
        {
            Button button = (path == null ? t : t.Find(path)).GetComponent<Button>();
            Assert.True(button.gameObject.activeInHierarchy, button.name + " is shown");
            App.Tap(button.gameObject);
        }

        /// <summary>Taps the popup's overlay, which closes it once its animator has gone down to idle.</summary>
        static void CloseByOverlay(Component popup)
        {
            Press(popup.transform, "Overlay");
            App.Run(() => !popup.gameObject.activeSelf, popup.name + " closed");
        }

        /// <summary>The tile opens the learning path: its 2017 UI bundle, then the learner's biome (biome_build_path from the
        /// start), its bundle, the dots (an activity, the lesson's prize, the graduation at the last biome's end), the progress
        /// bar and the header; the avatar walks to the current dot, whose activity pops up. No way back to a previous biome.</summary>
        [Fact]
        public void TheTileOpensThePathWithItsDotsAndProgress()
        {
            var server = Open();
            Assert.Equal("[[{\"bundle_key\":\"learningpath_ui_en-us\",\"platform\":\"android\",\"variant\":\"2017\"}],2]",
                server.Requests.First(r => r.Path == "api/unity_get_bundles").Form["arguments"]);
            Assert.Equal("[0,\"android\",\"2017\"]", server.Requests.Single(r => r.Path == "api/biome_build_path").Form["arguments"]);
            var dots = Object.FindObjectsOfType<PathDotView>().OrderBy(d => d.transform.GetSiblingIndex()).ToArray();
            Assert.Equal(new[] { "pathDotIcon(Clone)", "pathGiftIcon(Clone)", "pathGraduateIcon(Clone)" },
                dots.Take(3).Select(d => d.transform.Find("IconContainer").GetChild(0).name));
            Assert.Equal("40%", Text("FooterContainer/ProgressBar/Slider/Handle Slide Area/Handle/PercentageLabel"));
            Assert.Equal("Kindergarten", Text("FooterContainer/ProgressBar/ProgressLabel/Text"));
            Assert.Equal("Level 3: Lesson 5\nShapes", Text("HeaderContainer/DimmableHeader/LevelInfo/Label"));
            Assert.False(App.Find("BackgroundContainer").Find("PreviousButton").gameObject.activeSelf);
        }

        /// <summary>The current dot's activity opens for this path and lesson, which the activity page reads from the cookies.</summary>
        [Fact]
        public void TheCurrentDotsActivityOpensForThePathsLesson()
        {
            var server = Open();
            Press(Object.FindObjectsOfType<ActivityTemplateView>().Single(t => Label(t) == "Circle Song").transform);
            Assert.Equal("/html5/abc/song?id=101", m_asked.m_originalSceneName);
            Assert.Equal("5", m_asked.m_parameters["lessonid"]);
            Assert.Contains("pathid=1", UniWebViewPlugin.GetCookie(server.Url));
            Assert.Contains("lastactivityarea=path", UniWebViewPlugin.GetCookie(server.Url));
        }

        /// <summary>The header's print button lists the lesson's printables; a worksheet in levels (an activity group) asks for its
        /// levels (activitygroup_getactivityinfo), and printing fetches the chosen level's page. The overlay closes the popup.</summary>
        [Fact]
        public void TheLessonsWorksheetPrintsByLevel()
        {
            var server = Open();
            Press(App.Find("StaticHeader"), "PrintButton");
            Press(Object.FindObjectsOfType<ActivityTemplateView>().Single(t => Label(t) == "Shapes Worksheet").transform);
            App.Run(() => server.Requests.Any(r => r.Path == "print/shapes.png"), "the level's preview");
            Assert.Equal("[\"102\"]", server.Requests.Single(r => r.Path == "api/activitygroup_getactivityinfo").Form["arguments"]);
            Press(Object.FindObjectOfType<PrintablesPopupView>().transform, "DynamicContainer/PopupContainer/PrintReview/ButtonPanel/CTAButton");
            App.Run(() => server.Requests.Any(r => r.Path == "artwork/print/shapes.png"), "the page to print");
            CloseByOverlay(Object.FindObjectOfType<PrintablesPopupView>());
        }

        /// <summary>A hotspot tells its subject's fact with its picture (the biome's thumbnails); once the fact is heard to its end the
        /// server is told (fact, path level). The overlay closes the popup.</summary>
        [Fact]
        public void AHotspotTellsItsSubjectsFact()
        {
            var server = Open();
            EngineLoop.RunFrames(5);
            Press(App.Find("HotSpotsContainer"), "Turtle");
            var popup = Object.FindObjectOfType<HotspotFactsPopupView>();
            Assert.Equal("Sea turtles swim far.", popup.transform.Find("DynamicContainer/PopupContainer/FactPanel/FactText/Label").GetComponent<TMP_Text>().text);
            Assert.Equal("turtle", ((Sprite)typeof(MeshImage).GetField("m_sprite", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                .GetValue(popup.transform.Find("DynamicContainer/PopupContainer/Thumbnail").GetComponent<MeshImage>())).name);
            App.Run(() => server.Requests.Any(r => r.Path == "api/complete_biome_fact"), "the heard fact");
            Assert.Equal("[\"7\",\"3\"]", server.Requests.Single(r => r.Path == "api/complete_biome_fact").Form["arguments"]);
            CloseByOverlay(popup);
        }

        /// <summary>The lesson's prize dot (the avatar's next stop once the lesson is done) offers the lesson's six prizes, one to each slot with its
        /// picture: with no prize picked the choice's button does nothing; the learner picks a prize, the choice turns to the gift box with its
        /// picture, the server gives that prize for the lesson, and the gift box leads to the prize's shop (the pet park's).</summary>
        [Fact]
        public void ThePrizeDotGivesThePickedPrize()
        {
            var server = Open(Biome().Replace("\"point_index\": 0", "\"point_index\": 1"));
            App.Run(() => Object.FindObjectsOfType<PrizePopupView>().Any(p => p.gameObject.activeSelf), "the prize popup");
            Transform choice = Popup("prizePopup").Find("DynamicContainer/PopupContainer/PrizeSelection");
            Press(choice, "CTAButton");
            Assert.True(choice.gameObject.activeSelf);
            App.Run(() => Enumerable.Range(1, 6).All(n => choice.Find("PrizesPanel/PrizeContainer" + n + "/ButtonContent/Icon").GetComponent<RawImage>().texture != null), "the prizes' pictures");
            App.Tap(choice.Find("PrizesPanel/PrizeContainer3").gameObject);
            Press(choice, "CTAButton");
            App.Run(() => server.Requests.Any(r => r.Path == "api/complete_biome_lesson"), "the prize claim");
            Assert.Equal("[\"5\",\"pet_1\"]", server.Requests.Single(r => r.Path == "api/complete_biome_lesson").Form["arguments"]);
            Assert.False(choice.gameObject.activeSelf);
            Transform goTo = Popup("prizePopup").Find("DynamicContainer/PopupContainer/PrizeConfirmation/GiftBoxContainer/ButtonPanel/CTAButton_GoTo");
            App.Run(() => goTo.Find("ButtonContent/TextHighlight/Text").GetComponent<TMP_Text>().text == "Go to My Pet Park", "the way to the shop");
            Assert.NotNull(Popup("prizePopup").Find("DynamicContainer/PopupContainer/PrizeConfirmation/GiftBoxContainer/PrizeImage").GetComponent<RawImage>().texture);
            Press(goTo);
            App.RunTo("MyPetPark");
        }

        /// <summary>A biome of two lessons with prizes (lesson 5's two, lesson 6's six): after lesson 6's six prizes, lesson 5's prize dot offers its
        /// two, and the slots past them no longer show lesson 6's prizes.</summary>
        [Fact]
        public void APrizeDotWithFewerPrizesShowsNoneOfTheLastLessonsPrizes()
        {
            Open(Biome().Replace("\"point_index\": 0", "\"point_index\": 3")
                .Replace("{ \"type\": \"lesson_prize\", \"lesson_id\": 5 } ]", "{ \"type\": \"lesson_prize\", \"lesson_id\": 5 }, { \"type\": \"activity\", \"block_id\": 11, \"lesson_id\": 6 }, { \"type\": \"lesson_prize\", \"lesson_id\": 6 } ]")
                .Replace("\"lesson_info\": { ", "\"lesson_info\": { \"6\": { \"lesson_id\": 6, \"seq\": 5, \"name\": \"Colours\" }, ")
                .Replace("\"lesson_prizes\": { \"5\": [", "\"lesson_prizes\": { \"5\": [ { \"id\": 7, \"name\": \"Starfish\", \"sku\": \"fish_3\", \"shop\": \"fish\", \"image\": \"/artwork/prizes/goldfish.png\" }, " +
                    "{ \"id\": 8, \"name\": \"Bone\", \"sku\": \"pet_2\", \"shop\": \"pet\", \"image\": \"/artwork/prizes/ball.png\" } ], \"6\": ["));
            App.Run(() => Object.FindObjectsOfType<PrizePopupView>().Any(p => p.gameObject.activeSelf), "lesson 6's prize popup");
            Transform choice = Popup("prizePopup").Find("DynamicContainer/PopupContainer/PrizeSelection");
            RawImage Icon(int n) => choice.Find("PrizesPanel/PrizeContainer" + n + "/ButtonContent/Icon").GetComponent<RawImage>();
            App.Run(() => Enumerable.Range(1, 6).All(n => Icon(n).texture != null), "lesson 6's prizes' pictures");
            ClosePrizePopup();
            Press(App.Find("Dot2"));
            App.Run(() => Object.FindObjectsOfType<PrizePopupView>().Any(p => p.gameObject.activeSelf), "lesson 5's prize popup");
            App.Run(() => Icon(1).texture != null && Icon(2).texture != null, "lesson 5's prizes' pictures");
            Assert.All(Enumerable.Range(3, 4), n => Assert.Null(Icon(n).texture));
        }

        /// <summary>Past the last biome's last lesson, the graduation dot congratulates the learner and leads to the graduation page.</summary>
        [Fact]
        public void TheGraduationDotLeadsToTheGraduationPage()
        {
            Open(Biome().Replace("\"point_index\": 0", "\"point_index\": 1"));
            App.Run(() => Object.FindObjectsOfType<PrizePopupView>().Any(p => p.gameObject.activeSelf), "the prize dot's popup");
            ClosePrizePopup();
            Press(App.Find("Dot3"));
            Transform popup = Popup("graduationPopup");
            App.Run(() => popup.Find("DynamicContainer/PopupContainer/Text").GetComponent<TMP_Text>().text == "You have completed Level 3!", "the graduation popup");
            Press(popup, "DynamicContainer/PopupContainer/CTAButton");
            Assert.Equal("/html5/abc/graduation", m_asked.m_originalSceneName);
        }

        /// <summary>Without a path for the learner (biome_build_path refused), the no-account popup offers the settings.</summary>
        [Fact]
        public void AFailedPathOffersTheSettings()
        {
            Open("{ \"success\": false, \"payload\": { \"error\": { \"code\": 100000 } } }");
            App.Run(() => Popup("noAccountPopup") != null, "the no-account popup");
            Press(Popup("noAccountPopup"), "DynamicContainer/PopupContainer/ButtonPanel/CTAButton_GoTo");
            Assert.Equal("Settings", m_asked.m_originalSceneName);
        }

        /// <summary>Where the biome allows it (biome_allow_previous), the previous button walks the avatar back to the path's start
        /// and asks for the biome before this one.</summary>
        [Fact]
        public void ThePreviousBiomeIsOfferedWhereAllowed()
        {
            var server = Open(Biome().Replace("\"biome_allow_previous\": false", "\"biome_allow_previous\": true"));
            App.Run(() => Object.FindObjectsOfType<Transform>().Any(t => t.name == "PreviousButton"), "the previous button");
            Press(App.Find("BackgroundContainer"), "PreviousButton");
            App.Run(() => server.Requests.Any(r => r.Path == "api/biome_build_path" && r.Form["arguments"] == "[-1,\"android\",\"2017\"]"), "the biome before");
        }

        /// <summary>A bundle whose manifest request fails (the server answers nothing, twice) is asked for again by the path's bundle
        /// resolver on the next request for it, which then gets the bundle.</summary>
        [Fact]
        public void ABundleWhoseManifestFailedIsAskedForAgain()
        {
            var server = Open();
            var resolver = Context.GetContext<LearningPathPageContext>().Container.Resolve<IBundleResolver>();
            server.SetAnswer("api/unity_get_bundles", "");
            resolver.LoadBundle("activitiesbg.2017", bundle => { });
            App.Run(() => server.Requests.Count(r => r.Path == "api/unity_get_bundles" && r.Form["arguments"].Contains("activitiesbg")) == 2, "the manifest's two tries");
            EngineLoop.RunFrames(10);

            server.SetAnswer("api/unity_get_bundles", System.IO.File.ReadAllText(System.IO.Path.Combine(System.AppContext.BaseDirectory, "ServerData/api/unity_get_bundles/activitiesbg.json")));
            AssetBundle loaded = null;
            resolver.LoadBundle("activitiesbg.2017", bundle => loaded = bundle);
            App.Run(() => loaded != null, "the bundle");
            Assert.Equal(3, server.Requests.Count(r => r.Path == "api/unity_get_bundles" && r.Form["arguments"].Contains("activitiesbg")));
        }

        /// <summary>The learner's avatar (a boy's, from the biome's bundle) with its GAF animation's textures from that bundle, tinted with
        /// the hair and skin colours its sprite sheet names, walks (its animator given IsMoving and Heading) to the current dot.</summary>
        [Fact]
        public void TheAvatarComesFromTheBiomeAndWalksToTheCurrentDot()
        {
            Open();
            var avatar = Object.FindObjectOfType<LearningPathAvatar>();
            Assert.Equal("AvatarBoy", avatar.GetComponent<GAF.Core.GAFAnimator>().resource.name, ignoreCase: true);
            Assert.Equal(new Color32(0xFF, 0xCC, 0x99, 0xFF), (Color32)avatar.GetComponent<MeshRenderer>().sharedMaterial.GetColor("_TintBG"));
            Assert.Equal(Color.black, avatar.GetComponent<MeshRenderer>().sharedMaterial.GetColor("_TintAR"));
            Assert.Equal(2, avatar.GetComponent<Animator>().parameterCount);
            Assert.False(avatar.GetComponent<Animator>().GetBool("IsMoving"));
        }

        /// <summary>On the last dot of a biome that is not the last, with its prize popup closed, the next button walks the avatar to the path's end, and the
        /// learner's next biome is built (biome_build_path again) with the avatar walking in from its start to its first dot.</summary>
        [Fact]
        public void TheNextButtonWalksOnToTheNextBiome()
        {
            var server = Open(Biome().Replace("\"point_index\": 0", "\"point_index\": 1").Replace("\"is_last_biome\": true", "\"is_last_biome\": false"));
            App.Run(() => Object.FindObjectsOfType<PrizePopupView>().Any(p => p.gameObject.activeSelf), "the last dot");
            server.SetAnswer("api/biome_build_path", Biome());
            Assert.DoesNotContain(Object.FindObjectsOfType<ActivityTemplateView>(), t => Label(t) == "Circle Song");
            ClosePrizePopup();
            Press(App.Find("BackgroundContainer"), "NextButton");
            App.Run(() => Object.FindObjectsOfType<ActivityTemplateView>().Any(t => Label(t) == "Circle Song"), "the next biome's first dot");
            Assert.Equal(2, server.Requests.Count(r => r.Path == "api/biome_build_path" && r.Form["arguments"] == "[0,\"android\",\"2017\"]"));
        }

        /// <summary>Once the path is shown the mascot asks for the next activity: its voice (unity_get_assets) plays while the
        /// mouth follows the lip-sync keyframes of Resources LearningPath/ABCMouseVO/clickonthenextactivity.spk. (The mascot
        /// button's animator goes down, then to its ButtonHold clip, whose event starts the voice.) Tapped, it asks to click on the
        /// pictures (the biome's voice and lip-sync), then for the next activity again.</summary>
        [Fact]
        public void TheMascotsMouthFollowsItsLipSync()
        {
            Open();
            Animator mascot = App.Find("ABCmouseButton").GetComponent<Animator>();
            var mouth = mascot.transform.Find("ButtonContent/ABCmouse/mouth").GetComponent<SVGImporter.SVGFrameAnimator>();
            App.Run(() => mascot.GetCurrentAnimatorStateInfo(0).IsName("ButtonUp"), "the end of the lip-sync");
            Assert.Equal(4f, mouth.frameIndex);
            // (The biome's voices load after the path shows.)
            App.Run(() => Object.FindObjectsOfType<Transform>(true).Any(t => t.name == "[~Sound2D] clickonthepictures"), "the pictures prompt's voice");
            for (int tap = 0; tap < 2; tap++)
            {
                Press(mascot.transform);
                App.Run(() => !mascot.GetCurrentAnimatorStateInfo(0).IsName("ButtonUp"), "the mascot pressed");
                App.Run(() => mascot.GetCurrentAnimatorStateInfo(0).IsName("ButtonUp"), "the end of the prompt");
                Assert.Equal(4f, mouth.frameIndex);
            }
        }

        /// <summary>A tap on the dot the avatar is walking to lets it walk on: the dot's activity pops up when it gets there, not before.</summary>
        [Fact]
        public void ATapOnTheDotBeingWalkedToWaitsForTheAvatar()
        {
            Tiles.Start(Homepage);
            Tiles.Tap(StudentHomepageButtonType.MY_LEARNING_PATH);
            App.RunTo("LearningPath");
            App.Run(() => Object.FindObjectOfType<LearningPathAvatar>()?.GetComponent<Animator>().GetBool("IsMoving") == true, "the avatar walking");
            Press(App.Find("Dot1"));
            Assert.DoesNotContain(Object.FindObjectsOfType<ActivityTemplateView>(), t => Label(t) == "Circle Song");
            App.Run(() => Object.FindObjectsOfType<ActivityTemplateView>().Any(t => Label(t) == "Circle Song"), "the current dot's activities");
        }

        /// <summary>The header's back button leads home.</summary>
        [Fact]
        public void TheBackButtonLeadsHome()
        {
            Open();
            Press(App.Find("StaticHeader"), "BackButton");
            App.RunTo("StudentHomepageMain");
        }
    }
}
