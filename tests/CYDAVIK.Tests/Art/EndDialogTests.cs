using System;
using System.Linq;
using CYDAVIK.Art.V1.EndDialog;
using CYDAVIK.ArtActivities.UI;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.DalneTia.Popups;
using CYDAVIK.Core.V1.Doodle;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using CYDAVIK.Core.V1.UI;
using Server;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace CYDAVIK.Tests.Art
{
    /// <summary>The end of a drawing (free draw's done): its dialog merges the layers, prints and saves the picture and makes a puzzle of it.</summary>
    public class EndDialogTests : IDisposable
    {
        public EndDialogTests()
        {
            EngineLoop.Reset();
        }

        public void Dispose()
        {
            EngineLoop.Reset();
        }

        [Fact]
        public void TheDialogPrintsAndSavesTheMergedPictureAndMakesAPuzzleOfIt()
        {
            // A line over free draw's saved picture (white, 40 x 40), then done.
            ServerStandIn server = FreeDrawTests.Open();
            FreeDrawTests.Stroke(new Vector2(2, 5), new Vector2(6, 5));
            App.Tap(ArtToolBox.Find().GetComponentInChildren<ToolSet>(true).doneButton.gameObject);
            App.Run(() => ArtActivitySaver.Find() != null && ArtActivitySaver.Find().IsArtReady(), "the merged picture");
            Texture2D picture = ArtActivitySaver.Find().GetArt();
            Assert.Equal(ColorPicker.DEFAULT_COLOR, picture.GetPixel(4, 5));
            Assert.Equal(Color.white, picture.GetPixel(15, 5));

            // Print hands the picture to the device's printer plug-in; this device has none, so the app says the feature is unavailable.
            OpenPopupSC popup = null;
            Transmitter.instance.AddListener<OpenPopupSC>(c => popup = c);
            App.Tap(App.Find("m_printButton").gameObject);
            Assert.Equal("POPUP_FEATURE_UNAVAILABLE_DEVICE", popup.m_popup);

            // Save sends the picture to the server, and the dialog's answer says it is saved; its button closes the answer.
            App.Tap(App.Find("m_saveButton").gameObject);
            App.Run(() => UnityEngine.Object.FindObjectOfType<ConfirmSavingDilaog>() != null, "the save's answer");
            Transform saved = UnityEngine.Object.FindObjectOfType<ConfirmSavingDilaog>().transform;
            Assert.Equal("Your picture has been saved.", App.Child(saved, "m_messagePro").GetComponent<TMPro.TMP_Text>().text);
            App.Tap(App.Child(saved, "m_cancelButton"));
            EngineLoop.RunFrames(30);
            Assert.Null(UnityEngine.Object.FindObjectOfType<ConfirmSavingDilaog>());

            App.Tap(App.Find("m_makePuzzleButton").gameObject);
            App.RunTo("JigsawMain");

            Assert.Equal(2, server.Requests.Count(r => r.Path == "api/save_user_art"));
            ServerStandIn.Request save = server.Requests.Last(r => r.Path == "api/save_user_art");
            Assert.Matches("name=\"?userart\"?; filename=\"?[0-9]+\\.jpg", save.Body);
            // The puzzle starts from the saved picture (the user-art start with the path the save answered, under the user-art root, not the
            // activity start).
            App.Run(() => server.Requests.Count(r => r.Path == "api/user_start_user_art_activity") == 2, "the user-art puzzle start");
            Assert.StartsWith("[\"jigsaw\",\"/saved/1.png\",", server.Requests.Last(r => r.Path == "api/user_start_user_art_activity").Form["arguments"]);
            Assert.DoesNotContain(server.Requests, r => r.Path == "api/user_start_activity");
            // The board is the saved picture (40 x 40, fetched again from the user-art root, no content bundle) cut into 2 x 2 pieces.
            App.Run(() => CYDAVIK.Puzzles.V1.Jigsaw.JigsawGameControl.instance?.board != null && CYDAVIK.Puzzles.V1.Jigsaw.JigsawGameControl.instance.board.pieces.Count == 4, "the board's pieces");
            Texture2D board = CYDAVIK.Puzzles.V1.Jigsaw.JigsawGameControl.instance.board.boardTexture;
            Assert.Equal(new Vector2(40, 40), new Vector2(board.width, board.height));
            Assert.Equal(2, server.Requests.Count(r => r.Path == "saved/1.png"));
            Assert.DoesNotContain(server.Requests, r => r.Path == "api/unity_get_bundles" && r.Form["arguments"].Contains("jigsaw"));
        }
    }
}
