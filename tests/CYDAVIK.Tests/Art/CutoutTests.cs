using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using CYDAVIK.Art.V1.UI;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Core.V1.UI;
using CYDAVIK.DalneTia.Activities.V1;
using CYDAVIK.Puzzles.V1;
using CYDAVIK.Puzzles.V1.Cutout;
using CYDAVIK.Puzzles.V1.UI;
using CYDAVIK.UnityAudio.V1;
using Server;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace CYDAVIK.Tests.Art
{
    /// <summary>The cut-out puzzle from the start: a 40 x 30 board and two 10 x 10 shapes to drag onto it.</summary>
    public class CutoutTests : IDisposable
    {
        const string Start = "{ \"success\": true, \"payload\": { \"game_result_id\": 88, \"engine_info\": { \"activity_info\": { \"id\": 5555, \"type\": \"cutout\" }, " +
            "\"unity_bundle_info\": { \"bundle_info\": { \"cutout5555\": {} }, \"bundle_paths\": { \"cutout5555\": \"bundles/cutout5555\" } }, " +
            "\"content_info\": { \"background_image_path\": \"board.png\", \"level\": 1, \"level_info\": { \"1\": { \"click_to_snap\": false } }, " +
            "\"number_of_levels\": 1, \"generic_puzzle_info\": { \"background_music_paths\": [\"/music/bg.mp3\"] }, \"puzzle_completion_audio_path\": \"/audio/done.mp3\", " +
            "\"cutout_pieces\": [ { \"id\": 1, \"x\": 0, \"y\": 0, \"name\": \"sun\", \"image_path\": \"sun.png\" }, { \"id\": 2, \"x\": 20, \"y\": 10, \"name\": \"moon\", \"image_path\": \"moon.png\" } ] } } } }";

        public CutoutTests()
        {
            EngineLoop.Reset();
        }

        public void Dispose()
        {
            EngineLoop.Reset();
        }

        /// <summary>A finger takes the shape from the tray and lets it go at <paramref name="to"/>.</summary>
        static void Drag(CutoutPiece piece, Vector2 to)
        {
            JigsawTests.Drag(piece.previewDragItem, to);
            EngineLoop.RunFrames(2);
        }

        [Fact]
        public void ShapesDroppedOnTheirPlacesCompleteThePuzzle()
        {
            // The stand-in's cut-out 5555 (a sun and a moon, its music and completion sound), from the homepage's subject page.
            ServerStandIn server = ArtContent.FromHomepage("5555");
            App.Run(() => CutoutGameControl.instance != null && CutoutGameControl.instance.board != null && CutoutGameControl.instance.board.pieces.Count == 2, "the board's pieces");
            EngineLoop.RunFrames(2);

            CutoutPiece sun = CutoutGameControl.instance.board.pieces[0], moon = CutoutGameControl.instance.board.pieces[1];

            // Dropped away from its place, a shape goes back to the tray; on its place it stays there.
            Drag(moon, moon.targetPosition + new Vector2(60, 0));
            Assert.False(moon.gameObject.activeSelf);
            Drag(sun, sun.targetPosition);
            Assert.True(sun.gameObject.activeSelf);
            Assert.Equal(new Vector3(sun.targetPosition.x, sun.targetPosition.y, 0), sun.transform.position);
            Assert.DoesNotContain(server.Requests, r => r.Path == "api/user_end_activity");

            // The last shape completes the puzzle: the activity's end goes to the server.
            Drag(moon, moon.targetPosition);
            Assert.True(moon.gameObject.activeSelf);
            App.Run(() => server.Requests.Any(r => r.Path == "api/user_end_activity"), "the end of the activity");
            Assert.StartsWith("[\"88\"", server.Requests.First(r => r.Path == "api/user_end_activity").Form["arguments"]);
            // The stand-in's tickets show on the scene's ticket machine.
            ArtContent.TicketMachineShown("3");
        }

        [Fact]
        public void TheIntroPlaysAtTheStartAndTheListenButtonPlaysItAgain()
        {
            ArtContent.FromHomepage("5555", server =>
            {
                server.SetAnswer("api/user_start_activity", Start.Replace("\"cutout_pieces\"", "\"activity_start_audio_path\": \"/audio/intro.wav\", \"cutout_pieces\""));
                server.SetAnswer("audio/intro.wav", CYDAVIK.Tests.Books.BookPlayerTests.Narration(1));
                ArtContent.ServeBundles(server, "cutout5555", new Dictionary<string, byte[]> { { "board.png", ArtContent.Png(40, 30, Color.white) },
                    { "sun.png", ArtContent.Png(10, 10, Color.yellow) }, { "moon.png", ArtContent.Png(10, 10, Color.gray) } });
            });
            App.Run(() => UnityAudioPlayerController.instance.IsPlaying("/audio/intro.wav"), "the intro");
            Transform listen = UnityEngine.Object.FindObjectOfType<PuzzleUiRoot>().listenButton;
            Assert.True(listen.gameObject.activeSelf);

            App.Run(() => !UnityAudioPlayerController.instance.IsPlaying("/audio/intro.wav"), "the intro's end");
            App.Tap(listen.gameObject);
            App.Run(() => UnityAudioPlayerController.instance.IsPlaying("/audio/intro.wav"), "the intro again");
        }
    }
}
