using System.Linq;
using CYDAVIK.AE.V1;
using CYDAVIK.AE.V1.UI;
using CYDAVIK.Assessments.V1.Commands;
using CYDAVIK.Assessments.V1.Completion;
using CYDAVIK.Assessments.V1.UI;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Core.V1.TicketMachine;
using CYDAVIK.Core.V1.UI;
using CYDAVIK.KrakenIoc.Core.V1;
using CYDAVIK.KrakenIoc.Core.V1.Interfaces;
using CYDAVIK.PA.V1.UI;
using CYDAVIK.PA.V3;
using CYDAVIK.PA.V4.Center;
using Server;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace CYDAVIK.Tests.Assessments
{
    /// <summary>Taking an assessment (AEContext on the AssessmentExperience prefab) from the assessment scene's AssessmentId.</summary>
    public class AssessmentExperienceTests : System.IDisposable
    {
        public AssessmentExperienceTests() { EngineLoop.Reset(); }
        public void Dispose() => EngineLoop.Reset();

        /// <summary>
        /// A screen of the instance 55 of the full assessment 7 (skill 300, Colors): "Which one is red?" with the picture apple.png, read out by question.mp3,
        /// and the answers Apple (1) and Banana (2), shown with the template single-image-multi-answer-horizontal.
        /// </summary>
        const string Screen = "{ \"success\": true, \"payload\": { \"assessment_instance\": { \"assessment_instance_id\": 55, \"assessment_id\": 7 }, " +
            "\"assessment_info\": { \"assessment_id\": 7, \"assessment_name\": \"Kindergarten Full\", \"assessment_display_skill_name\": true, \"assessment_display_group_name\": true }, " +
            "\"group_info\": { \"grade_level_name\": \"Kindergarten\", \"skill_name\": \"Colors\", \"assessment_scope\": \"full\" }, \"assessment_skills\": [300], \"screen_index\": 1, \"total_screens\": 2, " +
            "\"progress_bar\": { \"300\": [2] }, \"screen_info\": { \"900\": { \"screen_id\": 900, \"screen_template_name\": \"single-image-multi-answer-horizontal\", \"screen_audio\": \"question.mp3\", \"skill_id\": 300 } }, " +
            "\"questions_info\": { \"901\": { \"question_id\": 901, \"screen_id\": 900, \"question_text\": \"Which one is red?\", \"question_image\": \"apple.png\", \"answer_ids\": [1, 2] } }, " +
            "\"answer_info\": { \"1\": { \"answer_id\": 1, \"question_id\": 901, \"answer_text\": \"Apple\", \"answer_value\": \"1\", \"answer_position\": 0 }, " +
            "\"2\": { \"answer_id\": 2, \"question_id\": 901, \"answer_text\": \"Banana\", \"answer_value\": \"0\", \"answer_position\": 1 } } } }";

        static ServerStandIn Start(bool audio = true)
        {
            ServerStandIn server = AssessmentEntryTests.Enter("AssessmentId", "7", "user_get_assessment_center_home_info", AssessmentCenterTests.Home);
            server.SetAnswer("api/user_start_assessment", Screen);
            Show(server, audio);
            return server;
        }

        /// <summary>Serves the screen's picture (2 x 2) and sound on the CDN, and waits for the first screen's answers.</summary>
        static void Show(ServerStandIn server, bool audio = true)
        {
            server.SetAnswer("AssessmentScreens/900/apple.png", new Texture2D(2, 2).EncodeToPNG());
            if (audio) server.SetAnswer("AssessmentScreens/900/question.mp3", System.Text.Encoding.UTF8.GetBytes("sound"));
            App.Run(() => Object.FindObjectsOfType<AnswerView>().Length == 2, "the question's answers");
        }

        /// <summary>A tap on the experience's button of that name, once it takes taps.</summary>
        static void Press(string name)
        {
            App.Run(() => App.Find<Button>(name).IsInteractable(), "the button " + name);
            App.Tap(App.Find(name).gameObject);
        }

        /// <summary>A tap on the answer, once the screen lets the child answer.</summary>
        static void TapAnswer(string answer)
        {
            Toggle toggle = Object.FindObjectsOfType<AnswerView>().First(a => a.text.text == answer).toggle;
            App.Run(() => toggle.IsInteractable(), "the answers open");
            App.Tap(toggle.gameObject);
        }

        [Fact]
        public void TheFirstScreenShowsItsQuestionAndTheChosenAnswerIsSubmitted()
        {
            ServerStandIn server = Start();
            var card = Object.FindObjectOfType<QuestionCardView>().transform;
            Assert.Equal("Which one is red?", card.Find("_textLabel").GetComponent<TMP_Text>().text);
            Assert.Equal(2, card.Find("_image").GetComponent<Image>().sprite.texture.width);
            App.Run(() => server.Requests.Any(r => r.Path == "AssessmentScreens/900/question.mp3"), "the question's sound");
            Assert.Equal("Kindergarten (Skill 1 of 1)", App.Find<TMP_Text>("GroupNameLabel").text);
            Assert.Equal("Colors", App.Find<TMP_Text>("SkillNameLabel").text);
            Assert.Contains(server.Requests, r => r.Path == "api/assessment_get_next_screen");
            // "No response" stays off until the child picks it.
            Assert.False(Context.GetContext<AEContext>().Container.Resolve<IQuestionPanelViewController>().NoResponseToggle.isOn);
            TapAnswer("Apple");
            Press("Submit");
            App.Run(() => server.Requests.Any(r => r.Path == "api/user_submit_screen"), "the answer's submission");
            Assert.Equal("[55,[{\"question_id\":901,\"answers\":[{\"answer_id\":1,\"answer_response\":\"1\",\"type\":\"0\"}]}]]",
                server.Requests.First(r => r.Path == "api/user_submit_screen").Form["arguments"]);
        }

        [Fact]
        public void AnAnswerTheScreenEmphasizesIsHighlightedWhileTheQuestionIsRead()
        {
            string emphasis = Screen.Replace("\"questions_info\"", "\"screen_events\": { \"900\": [5] }, \"screen_event_info\": { \"5\": { \"id\": 5, " +
                "\"screen_id\": 900, \"type\": \"EMPHASIZE_ANSWER\", \"time\": 100, \"target_id\": 1 } }, \"questions_info\"").Replace("\"Apple\"", "\"Red apple\"");
            ServerStandIn server = AssessmentEntryTests.Enter("AssessmentId", "7", "user_get_assessment_center_home_info", AssessmentCenterTests.Home);
            server.SetAnswer("api/user_start_assessment", emphasis);
            server.SetAnswer("AssessmentScreens/900/question.mp3", Books.BookPlayerTests.Narration(1));
            Show(server, false);
            Transform apple = Object.FindObjectsOfType<AnswerView>().First(a => a.text.text == "Red apple").transform;
            App.Run(() => apple.Find("Highlighters") != null && apple.Find("Highlighters").gameObject.activeSelf, "the answer's highlight");
            Assert.Equal(2, apple.Find("Highlighters").GetComponentsInChildren<Image>().Length);
        }

        [Fact]
        public void AWordPickedInATextQuestionsLineIsTheAnswerSubmitted()
        {
            ServerStandIn server = AssessmentEntryTests.Enter("AssessmentId", "7", "user_get_assessment_center_home_info", AssessmentCenterTests.Home);
            server.SetAnswer("api/user_start_assessment", Screen.Replace("single-image-multi-answer-horizontal", "text-question-multi-answer"));
            App.Run(() => Object.FindObjectOfType<TextQuestionMultiAnswerQuestionCardView>() != null, "the text question");
            var label = Object.FindObjectOfType<TextQuestionMultiAnswerQuestionCardView>().transform.Find("_textLabel").GetComponent<TextMeshProUGUI>();
            // The finger on the middle of the line's second word, Banana.
            TMP_WordInfo banana = label.textInfo.wordInfo[1];
            Vector3 middle = (label.textInfo.characterInfo[banana.firstCharacterIndex].bottomLeft + label.textInfo.characterInfo[banana.lastCharacterIndex].topRight) / 2;
            App.Tap(label.gameObject, label.transform.Find("_camera").GetComponent<Camera>().WorldToScreenPoint(label.transform.TransformPoint(middle)));
            Press("Submit");
            App.Run(() => server.Requests.Any(r => r.Path == "api/user_submit_screen"), "the answer's submission");
            Assert.Equal("[55,[{\"question_id\":901,\"answers\":[{\"answer_id\":2,\"answer_response\":\"0\",\"type\":\"0\"}]}]]",
                server.Requests.First(r => r.Path == "api/user_submit_screen").Form["arguments"]);
        }

        [Fact]
        public void AWordTappedGoesIntoTheSentencesBlankAndIsTheAnswerSubmitted()
        {
            ServerStandIn server = AssessmentEntryTests.Enter("AssessmentId", "7", "user_get_assessment_center_home_info", AssessmentCenterTests.Home);
            server.SetAnswer("api/user_start_assessment", Screen.Replace("single-image-multi-answer-horizontal", "text-question-select-a-word").Replace("Which one is red?", "The _ is red."));
            App.Run(() => Object.FindObjectsOfType<TextQuestionSelectAWordAnswerView>().Length == 2, "the words");
            EngineLoop.RunFrames(5);
            App.Tap(Object.FindObjectsOfType<TextQuestionSelectAWordAnswerView>().First(a => a.text.text == "Apple")._dropItem.gameObject);
            Press("Submit");
            App.Run(() => server.Requests.Any(r => r.Path == "api/user_submit_screen"), "the answer's submission");
            Assert.Equal("[55,[{\"question_id\":901,\"answers\":[{\"answer_id\":1,\"answer_response\":\"1\",\"type\":\"0\"}]}]]",
                server.Requests.First(r => r.Path == "api/user_submit_screen").Form["arguments"]);
        }

        /// <summary>Answers the screen shown (Apple) and submits it.</summary>
        static void Answer()
        {
            TapAnswer("Apple");
            Press("Submit");
        }

        [Fact]
        public void TheStandInsAssessmentTakenFromTheCenterEndsOnItsCompletionScreenAndGoesBackToTheCenter()
        {
            // The stand-in's own documents: its one screen ("Let's begin!", no answer to pick) is submitted, and the run is completed to the center's completion screen.
            ServerStandIn server = TakeFromTheCenter();
            Begin();
            App.Run(() => server.Requests.Any(r => r.Path == "api/user_get_completion_screen_info"), "the completion screen's data");
            Assert.StartsWith("[\"1001\",7,1,", server.Requests.First(r => r.Path == "api/user_get_completion_screen_info").Form["arguments"]);
            App.Run(() => Object.FindObjectOfType<CompletionScreenTheme0>() != null, "the completion screen");
            var screen = App.Find("CompletionScreenPA");
            EngineLoop.RunFrames(60);
            Assert.Equal("80%", App.Child(screen, "Viewport/_score").GetComponent<TMP_Text>().text);
            Assert.Equal("Kindergarten Full Completed", App.Child(screen, "Viewport/_thisAssessmentName").GetComponent<TMP_Text>().text);
            Assert.True(App.Child(screen, "Viewport/_panelAllCompleteFull").activeSelf);
            // The center button leaves the completion screen (it unloads the pictures it showed) for the center.
            var faults = App.Logged((message, type) => type == LogType.Exception);
            App.Tap(App.Child(screen, "Viewport/_buttonCenter"));
            App.Run(() => Object.FindObjectOfType<CompletionScreenTheme0>() == null && Object.FindObjectOfType<PAContext>() != null, "the center");
            Assert.Empty(faults);
        }

        static TicketMachineData Tickets;

        /// <summary>Plays assessment 7 from the activity 4401 to its end on the stand-in's own documents (its one screen, "Let's begin!").</summary>
        static ServerStandIn Play()
        {
            // The stand-in's activity 4401 is the assessment 7.
            ServerStandIn server = AssessmentEntryTests.Enter("cid", "4401");
            Tickets = null;
            Transmitter.instance.AddListener<TicketMachineDataSC>(c => Tickets = c.TicketMachineData);
            Begin();
            App.Run(() => Tickets != null, "the ticket machine");
            return server;
        }

        /// <summary>The center's assessment (the stand-in's), taken by its row's button and the confirmation's accept once the first visit's tour is closed.</summary>
        static ServerStandIn TakeFromTheCenter()
        {
            ServerStandIn server = AssessmentEntryTests.Enter(null, null);
            App.Run(() => Object.FindObjectOfType<TourPopup>() != null, "the tour");
            App.Tap(Object.FindObjectOfType<TourPopup>().transform.Find("m_acceptButton").GetComponent<TextButton>().baseButton.gameObject);
            App.Run(() => Object.FindObjectOfType<AssessmentListElementUnStarted>() != null, "the center's assessment");
            EngineLoop.RunFrames(10);
            App.Tap(Object.FindObjectOfType<AssessmentListElementUnStarted>().transform.Find("_takeAssessmentButton").gameObject);
            App.Tap(Object.FindObjectOfType<ConfirmPopup>().transform.Find("m_acceptButton").GetComponent<TextButton>().baseButton.gameObject);
            return server;
        }

        /// <summary>Submits the stand-in's first screen, "Let's begin!" (no answer to pick), once it shows.</summary>
        static void Begin()
        {
            App.Run(() => Object.FindObjectsOfType<QuestionCardView>().Any(c => c.transform.Find("_textLabel").GetComponent<TMP_Text>().text == "Let's begin!"), "the first screen");
            Press("Submit");
        }

        [Fact]
        public void AnAssessmentPlayedFromAnActivityRestartsItEndsTheActivityAndShowsTheTicketMachine()
        {
            ServerStandIn server = Play();
            Assert.StartsWith("[\"1001\",7,null,\"ASSESSMENT_PLAYER\",", server.Requests.First(r => r.Path == "api/user_restart_assessment").Form["arguments"]);
            // The run the activity restarted (its instance 4401) ends on the player's completion, not the center's.
            Assert.StartsWith("[4401,", server.Requests.First(r => r.Path == "api/user_submit_screen").Form["arguments"]);
            Assert.StartsWith("[\"88\"", server.Requests.First(r => r.Path == "api/user_end_activity").Form["arguments"]);
            Assert.Equal(3, Tickets.numberOfTickets);
            Assert.Equal(4401, Tickets.currentCid);
            // The player's own completion screen: 80 % (proficiency 3) earns the middle star.
            Transform words = App.Find("CompletionScreenASMTPlayer").Find("Offset/SortingLayer30/MainPanel/Middle/Container/Text");
            Assert.Equal("Great Job!", words.GetComponent<TMP_Text>().text);
            Assert.True(words.parent.Find("Banner/Banner/Middle").gameObject.activeSelf);
            Assert.False(words.parent.Find("Banner/Banner/Right").gameObject.activeSelf);
        }

        [Fact]
        public void AnAssessmentInProgressIsResumedByItsInstanceFromTheCenter()
        {
            ServerStandIn server = AssessmentEntryTests.Enter(null, null, "user_get_assessment_center_home_info", AssessmentCenterTests.Home.Replace(
                "\"Letters\", \"assessment_short_description\": \"Letter names\", \"assessment_instance_status\": \"NEW\"",
                "\"Letters\", \"assessment_short_description\": \"Letter names\", \"assessment_instance_status\": \"START\", \"assessment_instance_id\": 55, \"progress\": 40"));
            server.SetAnswer("api/user_resume_assessment", Screen);
            App.Run(() => Object.FindObjectOfType<AssessmentListElementInProgress>() != null, "the row in progress");
            App.Tap(Object.FindObjectOfType<AssessmentListElementInProgress>().transform.Find("_takeAssessmentButton").gameObject);
            App.Tap(Object.FindObjectOfType<ConfirmPopup>().transform.Find("m_acceptButton").GetComponent<TextButton>().baseButton.gameObject);
            Show(server);
            Assert.Equal("[55,\"PARENT_ASSESSMENT_CENTER\"]", server.Requests.First(r => r.Path == "api/user_resume_assessment").Form["arguments"]);
            Assert.DoesNotContain(server.Requests, r => r.Path == "api/user_start_assessment");
        }

        [Fact]
        public void SkippingTheOnlySkillEndsTheRunBackAtTheCenter()
        {
            ServerStandIn server = Start();
            Press("SkipButton");
            App.Run(() => Object.FindObjectOfType<SkipSkillPopup>() != null, "the skip popup");
            Assert.Equal("Are you sure you want to skip skill?", Object.FindObjectOfType<SkipSkillPopup>().transform.Find("m_title").GetComponent<Text>().text);
            App.Tap(Object.FindObjectOfType<SkipSkillPopup>().transform.Find("m_acceptButton").GetComponent<TextButton>().baseButton.gameObject);
            App.Run(() => server.Requests.Any(r => r.Path == "api/user_skip_assessment_skill"), "the skip");
            Assert.Equal("[55]", server.Requests.First(r => r.Path == "api/user_skip_assessment_skill").Form["arguments"]);
            App.Run(() => Object.FindObjectOfType<PAContext>() != null && Object.FindObjectOfType<AssessmentExperienceView>() == null, "the center after the skip");
            Assert.DoesNotContain(server.Requests, r => r.Path == "api/user_get_completion_screen_info");
        }

        [Fact]
        public void AFailedSubmissionIsAnnouncedAndTheRunStaysOnItsScreen()
        {
            ServerStandIn server = Start();
            server.SetAnswer("api/user_submit_screen", "{ \"success\": false }");
            bool failed = false;
            Context.GetContext<AEContext>().Container.Resolve<ICommandDispatcher>()
                .AddListener<AssessmentFailToSubmitAndGetNextScreen>(c => failed = true);
            Answer();
            App.Run(() => failed, "the failed submission");
            EngineLoop.RunFrames(60);
            Assert.NotNull(Object.FindObjectOfType<QuestionCardView>());
            Assert.DoesNotContain(server.Requests, r => r.Path == "api/user_get_completion_screen_info");
        }

        [Fact]
        public void ASoundThatFailsToLoadOffersToLeaveTheAssessment()
        {
            ServerStandIn server = Start(audio: false);
            App.Run(() => Object.FindObjectOfType<ConfirmPopup>() != null, "the failure popup");
            var popup = Object.FindObjectOfType<ConfirmPopup>().transform;
            Assert.StartsWith("Content in this assessment failed to load.", popup.Find("m_message").GetComponent<Text>().text);
            App.Tap(popup.Find("m_acceptButton").GetComponent<TextButton>().baseButton.gameObject);
            App.Run(() => Object.FindObjectOfType<PAContext>() != null && Object.FindObjectOfType<AssessmentExperienceView>() == null, "the center");
            Assert.DoesNotContain(server.Requests, r => r.Path == "api/user_submit_screen");
        }

        [Fact]
        public void AScreenOfSeveralQuestionsGetsASubCardForEachWithItsAnswers()
        {
            // The same screen as two questions of the template multi-image-multi-answer-horizontal: 901 with Apple and Banana, 902 with none.
            string two = Screen.Replace("single-image-multi-answer-horizontal", "multi-image-multi-answer-horizontal").Replace("\"answer_ids\": [1, 2] }",
                "\"answer_ids\": [1, 2] }, \"902\": { \"question_id\": 902, \"screen_id\": 900, \"question_text\": \"And this one?\", \"answer_ids\": [] }");
            ServerStandIn server = AssessmentEntryTests.Enter("AssessmentId", "7", "user_get_assessment_center_home_info", AssessmentCenterTests.Home);
            server.SetAnswer("api/user_start_assessment", two);
            Show(server);
            Transform sub = Object.FindObjectsOfType<QuestionCardView>().First(c => c.name == "subQuestion_901").transform;
            Assert.Equal(2, sub.GetComponentsInChildren<AnswerView>().Length);
            Assert.Equal("And this one?", Object.FindObjectsOfType<QuestionCardView>().First(c => c.name == "subQuestion_902").transform.Find("_textLabel").GetComponent<TMP_Text>().text);
        }

        [Fact]
        public void BackAsksFirstAndLeavingReturnsToTheCenterAndReloadsIt()
        {
            ServerStandIn server = Start();
            int loads = server.Requests.Count(r => r.Path == "api/user_get_assessment_center_home_info");
            App.Tap(Object.FindObjectOfType<AssessmentExperienceView>().transform.Find("BackButton").gameObject);
            App.Run(() => Object.FindObjectOfType<CancelSkillPopup>() != null, "the leave popup");
            Assert.Equal("AssessmentsMain", App.Scene);
            Assert.Equal("Are you sure you want to leave the assessment?", Object.FindObjectOfType<CancelSkillPopup>().transform.Find("m_title").GetComponent<Text>().text);
            App.Tap(Object.FindObjectOfType<CancelSkillPopup>().transform.Find("m_acceptButton").GetComponent<TextButton>().baseButton.gameObject);
            App.Run(() => Object.FindObjectOfType<PAContext>() != null && Object.FindObjectOfType<AssessmentExperienceView>() == null, "the center");
            App.Run(() => server.Requests.Count(r => r.Path == "api/user_get_assessment_center_home_info") > loads, "the center's data again");
            Assert.DoesNotContain(server.Requests, r => r.Path == "api/user_submit_screen");
            // A second run in the same scene takes its own question panel.
            App.Run(() => Object.FindObjectsOfType<AssessmentListElementUnStarted>().Length == 2, "the center's rows");
            App.Tap(Object.FindObjectsOfType<AssessmentListElementUnStarted>().First(r => r.transform.Find("_assessmentTitleLabel").GetComponent<TMP_Text>().text == "Kindergarten Full")
                .transform.Find("_takeAssessmentButton").gameObject);
            App.Tap(Object.FindObjectOfType<ConfirmPopup>().transform.Find("m_acceptButton").GetComponent<TextButton>().baseButton.gameObject);
            App.Run(() => server.Requests.Count(r => r.Path == "api/user_start_assessment") == 2, "the second start");
            Show(server);
            Answer();
            App.Run(() => server.Requests.Any(r => r.Path == "api/user_submit_screen"), "the second run's answer");
        }

        [Fact]
        public void InARunTakenFromTheCenterBackAsksAgainAfterTheChildStayed()
        {
            ServerStandIn server = TakeFromTheCenter();
            App.Run(() => Object.FindObjectsOfType<QuestionCardView>().Any(c => c.transform.Find("_textLabel").GetComponent<TMP_Text>().text == "Let's begin!"), "the first screen");
            // The child reads it for two seconds; then the device's back asks to leave, "no" keeps the run, and the next back asks again.
            EngineLoop.RunFrames(60);
            for (int i = 0; i < 2; i++)
            {
                App.Back();
                App.Run(() => Object.FindObjectOfType<CancelSkillPopup>() != null, "the leave dialog");
                EngineLoop.RunFrames(10);
                App.Tap(App.Child(Object.FindObjectOfType<CancelSkillPopup>().transform, "m_cancelButton"));
                App.Run(() => Object.FindObjectOfType<CancelSkillPopup>() == null, "the dialog closed");
                EngineLoop.RunFrames(30);
                Assert.Equal("AssessmentsMain", App.Scene);
                Assert.NotNull(Object.FindObjectOfType<AssessmentExperienceView>());
            }
            App.Back();
            App.Run(() => Object.FindObjectOfType<CancelSkillPopup>() != null, "the leave dialog");
            EngineLoop.RunFrames(10);
            App.Tap(Object.FindObjectOfType<CancelSkillPopup>().transform.Find("m_acceptButton").GetComponent<TextButton>().baseButton.gameObject);
            App.Run(() => Object.FindObjectOfType<PAContext>() != null && Object.FindObjectOfType<AssessmentExperienceView>() == null, "the center");
            Assert.Equal("AssessmentsMain", App.Scene);
            Assert.DoesNotContain(server.Requests, r => r.Path == "api/user_submit_screen");
        }

        [Fact]
        public void TheCompletionsNextButtonStartsTheNextAssessment()
        {
            ServerStandIn server = Start();
            server.SetAnswer("api/user_get_completion_screen_info", "{ \"success\": true, \"payload\": { \"assessment_ids\": [7], \"assessment_info\": { \"7\": { " +
                "\"assessment_id\": 7, \"assessment_name\": \"Kindergarten Full\", \"previous_instance_info\": { \"percentage\": 80, \"proficiency_level\": 3 }, " +
                "\"next_assessment_info\": { \"assessment_id\": 8, \"assessment_name\": \"Letters\", \"assessment_estimated_time\": 5 } } } } }");
            Answer();
            App.Run(() => Object.FindObjectOfType<CompletionScreenTheme0>() != null, "the completion screen");
            Transform screen = App.Find("CompletionScreenPA").Find("Viewport");
            App.Run(() => screen.Find("_nextAssessmentName").GetComponent<TMP_Text>().text == "Letters", "the next assessment");
            Assert.Equal("Estimated Time: 5 Minutes \n(Independent)", screen.Find("_nextAsessmentInfo").GetComponent<TMP_Text>().text);
            App.Tap(screen.Find("_buttonNext").gameObject);
            App.Run(() => server.Requests.Count(r => r.Path == "api/user_start_assessment") == 2, "the next assessment's start");
            Assert.StartsWith("[\"1001\",8,", server.Requests.Last(r => r.Path == "api/user_start_assessment").Form["arguments"]);
        }

        [Fact]
        public void PlayingAgainFromTheTicketMachineStartsTheActivityAgain()
        {
            ServerStandIn server = Play();
            Pages.TicketMachineTests.TapPlayAgain();
            App.Run(() => server.Requests.Count(r => r.Path == "api/user_restart_assessment") == 2, "the second run");
            Assert.Equal(2, server.Requests.Count(r => r.Path == "api/user_start_activity"));
            Assert.DoesNotContain(Object.FindObjectsOfType<Transform>(), t => t.name == "CompletionScreenASMTPlayer");
        }

        [Fact]
        public void SkippingASkillWithMoreToComeShowsTheNextSkillsScreen()
        {
            // Two skills (300, 301); the skip's answer is the first screen of Shapes (301).
            ServerStandIn server = AssessmentEntryTests.Enter("AssessmentId", "7", "user_get_assessment_center_home_info", AssessmentCenterTests.Home,
                "user_skip_assessment_skill", Screen.Replace("[300]", "[300, 301]").Replace("\"skill_id\": 300", "\"skill_id\": 301").Replace("Colors", "Shapes")
                .Replace("Which one is red?", "Which one is round?"));
            server.SetAnswer("api/user_start_assessment", Screen.Replace("[300]", "[300, 301]").Replace("{ \"300\": [2] }", "{ \"300\": [2], \"301\": [2] }"));
            Show(server);
            Press("SkipButton");
            App.Run(() => Object.FindObjectOfType<SkipSkillPopup>() != null, "the skip popup");
            App.Tap(Object.FindObjectOfType<SkipSkillPopup>().transform.Find("m_acceptButton").GetComponent<TextButton>().baseButton.gameObject);
            App.Run(() => App.Find<TMP_Text>("SkillNameLabel").text == "Shapes", "the next skill");
            App.Run(() => Object.FindObjectsOfType<QuestionCardView>().Any(c => c.transform.Find("_textLabel").GetComponent<TMP_Text>().text == "Which one is round?"), "its screen");
            Assert.Equal("[55]", server.Requests.First(r => r.Path == "api/user_skip_assessment_skill").Form["arguments"]);
            Assert.NotNull(Object.FindObjectOfType<AssessmentExperienceView>());
        }

        [Fact]
        public void SkippingTheLastSkillEndsTheRunOnTheCompletionScreen()
        {
            // Two skills (300, 301): the first answered, whose answer is the first screen of Shapes (301); then Shapes skipped (the stand-in's skip answer).
            ServerStandIn server = AssessmentEntryTests.Enter("AssessmentId", "7", "user_get_assessment_center_home_info", AssessmentCenterTests.Home,
                "user_submit_screen", Screen.Replace("[300]", "[300, 301]").Replace("\"skill_id\": 300", "\"skill_id\": 301").Replace("Colors", "Shapes"));
            server.SetAnswer("api/user_start_assessment", Screen.Replace("[300]", "[300, 301]").Replace("{ \"300\": [2] }", "{ \"300\": [2], \"301\": [2] }"));
            Show(server);
            Answer();
            App.Run(() => App.Find<TMP_Text>("SkillNameLabel").text == "Shapes", "the next skill");
            Press("SkipButton");
            App.Run(() => Object.FindObjectOfType<SkipSkillPopup>() != null, "the skip popup");
            App.Tap(Object.FindObjectOfType<SkipSkillPopup>().transform.Find("m_acceptButton").GetComponent<TextButton>().baseButton.gameObject);
            App.Run(() => Object.FindObjectOfType<CompletionScreenTheme0>() != null, "the completion screen");
            App.Run(() => server.Requests.Any(r => r.Path == "api/user_get_completion_screen_info"), "the completion screen's data");
            Assert.Equal("[55]", server.Requests.Single(r => r.Path == "api/user_skip_assessment_skill").Form["arguments"]);
            Assert.StartsWith("[\"1001\",7,55,", server.Requests.First(r => r.Path == "api/user_get_completion_screen_info").Form["arguments"]);
        }

        [Fact]
        public void AStartTheServerRefusesIsNotAvailableAndClosingGoesBack()
        {
            AssessmentEntryTests.Enter("AssessmentId", "7", "user_get_assessment_center_home_info", AssessmentCenterTests.Home, "user_start_assessment", "{ \"success\": false }");
            App.Run(() => Object.FindObjectOfType<AssessmentCenterWarningModal>() != null, "the warning");
            Transform warning = Object.FindObjectOfType<AssessmentCenterWarningModal>().transform;
            Assert.Equal("Oops!", warning.Find("m_title").GetComponent<Text>().text);
            App.Tap(warning.Find("_closeButton").gameObject);
            // Back where the child came from.
            App.RunTo("StudentHomepageMain");
        }
    }
}
