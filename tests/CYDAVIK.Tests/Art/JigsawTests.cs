using System;
using System.Collections.Generic;
using System.Linq;
using CYDAVIK.Art.V1.UI;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Core.V1.UI;
using CYDAVIK.DalneTia.Activities.V1;
using CYDAVIK.Puzzles.V1;
using CYDAVIK.Puzzles.V1.Jigsaw;
using CYDAVIK.Puzzles.V1.UI;
using CYDAVIK.UnityAudio.V1;
using Server;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace CYDAVIK.Tests.Art
{
    /// <summary>The jigsaw from the start: a 40 x 40 picture from the content bundle cut into 2 x 2 pieces.</summary>
    public class JigsawTests : IDisposable
    {
        const string Start = "{ \"success\": true, \"payload\": { \"game_result_id\": 99, \"engine_info\": { \"activity_info\": { \"id\": 4321, \"type\": \"jigsaw\" }, " +
            "\"unity_bundle_info\": { \"bundle_info\": { \"jigsaw4321\": {} }, \"bundle_paths\": { \"jigsaw4321\": \"bundles/jigsaw4321\" } }, " +
            "\"content_info\": { \"background_image_path\": \"picture.png\", \"level\": 1, \"number_of_levels\": 1, \"level_info\": { \"1\": { \"rows\": 2, \"columns\": 2 } }, " +
            "\"generic_puzzle_info\": { \"background_music_paths\": [\"/music/bg.mp3\"] }, \"puzzle_completion_audio_path\": \"/audio/done.mp3\" } } } }";

        public JigsawTests()
        {
            EngineLoop.Reset();
        }

        public void Dispose()
        {
            EngineLoop.Reset();
        }

        /// <summary>A finger takes the piece from the tray and lets it go at <paramref name="to"/>.</summary>
        static void Drop(JigsawPiece piece, Vector2 to)
        {
            Drag(piece.previewDragItem, to);
            EngineLoop.RunFrames(10);
        }

        /// <summary>
        /// A finger drags the item in 100 small moves so that it comes to rest at <paramref name="to"/>: the item follows the finger from
        /// the drag's begin (its first move) and stays that far behind it, so the finger lifts one move further on.
        /// </summary>
        internal static void Drag(CYDAVIK.Puzzles.V1.DragItem drag, Vector2 to)
        {
            Vector2 from = drag.transform.position;
            App.Drag(drag.gameObject, from, from + (to - from) * 100 / 99, 100);
        }

        /// <summary>From the homepage's subject page (its Jigsaw button) with the test's own <paramref name="start"/> and a square picture of
        /// <paramref name="size"/> pixels in the content bundle, to the board cut into <paramref name="count"/> pieces.</summary>
        static List<JigsawPiece> OpenBoard(string start, int size, int count, Action<ServerStandIn> answers = null)
        {
            ArtContent.FromHomepage("4322", server =>
            {
                server.SetAnswer("api/user_start_activity", start);
                ArtContent.ServeBundles(server, "jigsaw4321", new Dictionary<string, byte[]> { { "picture.png", ArtContent.Png(size, size, Color.green) } });
                answers?.Invoke(server);
            });
            return Board(count);
        }

        /// <summary>The board, once it is cut into <paramref name="count"/> pieces.</summary>
        static List<JigsawPiece> Board(int count)
        {
            App.Run(() => JigsawGameControl.instance != null && JigsawGameControl.instance.board != null && JigsawGameControl.instance.board.pieces.Count == count, "the board's pieces");
            EngineLoop.RunFrames(2);
            return JigsawGameControl.instance.board.pieces;
        }

        [Fact]
        public void TheHintShowsThePictureForItsTimeThenHidesItAgain()
        {
            // The board's picture hidden (opacity 1), a hint of one second.
            OpenBoard(Start.Replace("\"columns\": 2 }", "\"columns\": 2, \"background_opacity\": 1, \"completion_thumbnail\": true, \"preview_duration\": 1 }"), 40, 4);
            JigsawBoard board = JigsawGameControl.instance.board;
            Button hint = UnityEngine.Object.FindObjectOfType<ToolBox>().hintButton;
            Assert.True(hint.gameObject.activeSelf);
            Assert.Equal(0f, board.boardImage.color.a);

            App.Tap(hint.gameObject);
            EngineLoop.RunFrames(20);
            Assert.Equal(JigsawGameControl.BOARD_HINT_ALPHA, board.boardImage.color.a, 3);
            Assert.False(hint.interactable);
            EngineLoop.RunFrames(60);
            Assert.Equal(0f, board.boardImage.color.a, 3);
            Assert.True(hint.interactable);
        }

        [Fact]
        public void AnotherLevelCancelsTheActivityAndStartsItAgainAtThatLevel()
        {
            ServerStandIn server = null;
            OpenBoard(Start.Replace("\"number_of_levels\": 1", "\"number_of_levels\": 2").Replace("\"level_info\": { ", "\"level_info\": { \"2\": { \"rows\": 3, \"columns\": 3 }, "), 60, 4,
                s => (server = s).SetAnswer("api/user_cancel_activity", "{ \"success\": true, \"payload\": {} }"));

            // The level selector has a button for each of the payload's levels.
            Assert.Equal(new[] { 1, 2 }, UnityEngine.Object.FindObjectsOfType<LevelSelectButton>().Select(b => b.level).OrderBy(l => l));
            App.Tap(UnityEngine.Object.FindObjectsOfType<LevelSelectButton>().Single(b => b.level == 2).gameObject);
            App.Run(() => server.Requests.Count(r => r.Path == "api/user_start_activity") == 2, "the level 2 start");
            Assert.StartsWith("[\"99\"", server.Requests.Single(r => r.Path == "api/user_cancel_activity").Form["arguments"]);
            Assert.StartsWith("[\"4322\",\"\",\"2\",", server.Requests.Last(r => r.Path == "api/user_start_activity").Form["arguments"]);
        }

        [Fact]
        public void PiecesDroppedOnTheirPlacesCompleteThePuzzle()
        {
            // The stand-in's jigsaw 4322 (2 x 2, its music and completion sound), from the homepage's subject page; the puzzles' shared
            // sounds (the snap) under their assets key.
            ServerStandIn server = ArtContent.FromHomepage("4322", s =>
            {
                s.SetAnswer("api/unity_get_assets", r => ArtContent.Text(r.Form["arguments"].Contains(GameController.ASSETS_KEY)
                    ? "{ \"success\": true, \"payload\": { \"asset_info\": { \"Activity_Assets\": { \"puzzlepiece5\": \"/audio/snap.wav\" } } } }" : "{ \"success\": false }"));
                s.SetAnswer("audio/snap.wav", CYDAVIK.Tests.Books.BookPlayerTests.Narration(2));
            });
            List<JigsawPiece> pieces = Board(4);
            App.Run(() => UnityAudioPlayerController.instance.IsSoundReady("/audio/snap.wav"), "the snap sound loaded");
            // Dropped away from its slot, a piece stays loose and silent; on its slot it snaps in with the snap sound.
            Drop(pieces[0], pieces[0].worldPosition + new Vector2(300, 300));
            Assert.False(pieces[0].isPlaced);
            Assert.False(UnityAudioPlayerController.instance.IsPlaying("/audio/snap.wav"));
            Drop(pieces[1], pieces[1].worldPosition);
            Assert.True(UnityAudioPlayerController.instance.IsPlaying("/audio/snap.wav"));
            foreach (JigsawPiece piece in pieces.Skip(2))
                Drop(piece, piece.worldPosition);
            Assert.All(pieces.Skip(1), p => Assert.True(p.isPlaced));
            Assert.DoesNotContain(server.Requests, r => r.Path == "api/user_end_activity");

            // The loose piece dragged back onto the tray waits there again; from there onto its slot, it completes the board and the
            // activity's end goes to the server.
            App.Drag(pieces[0].gameObject, pieces[0].transform.position, App.ScreenPoint(App.Find("ToolSubBar").gameObject));
            EngineLoop.RunFrames(10);
            Assert.True(pieces[0].previewDragItem.gameObject.activeSelf);
            Drop(pieces[0], pieces[0].worldPosition);
            Assert.True(pieces[0].isPlaced);
            App.Run(() => server.Requests.Any(r => r.Path == "api/user_end_activity"), "the end of the activity");
            Assert.StartsWith("[\"99\"", server.Requests.First(r => r.Path == "api/user_end_activity").Form["arguments"]);

            // The stand-in's tickets show on the scene's ticket machine; its Play Again starts the puzzle again, its pieces back in the tray.
            ArtContent.TicketMachineShown("3");
            CYDAVIK.Tests.Pages.TicketMachineTests.TapPlayAgain();
            App.Run(() => server.Requests.Count(r => r.Path == "api/user_start_activity") == 2, "the puzzle's second start");
            Assert.All(Board(4), p => Assert.False(p.isPlaced));
        }

        [Fact]
        public void TwoNeighboursLetGoSideBySideOffTheBoardJoinIntoAChunk()
        {
            List<JigsawPiece> pieces = OpenBoard(Start, 40, 4);
            JigsawPiece a = pieces[0], b = a.neighbors.First();
            Drop(a, a.worldPosition + new Vector2(300, 300));
            Assert.False(a.isInChunk);
            // Its neighbour let go beside it as the picture has them: the two join, away from their slots.
            Drop(b, (Vector2)a.transform.position + b.worldPosition - a.worldPosition);
            Assert.True(a.isInChunk);
            Assert.True(b.isInChunk);
            Assert.False(a.isPlaced || b.isPlaced);
            Assert.Same(a.transform.parent, b.transform.parent);
        }

        /// <summary>A picture of the bundle the jigsaw loaded is also loaded asynchronously (GetAssetAsync, run on the loader), and handed
        /// to the caller.</summary>
        [Fact]
        public void AnAssetOfTheLoadedBundleComesAsynchronouslyToItsCaller()
        {
            OpenBoard(Start, 40, 4);
            Texture2D picture = null;
            ActivityBundleLoader.Instance.StartCoroutine(ActivityBundleLoader.Instance.GetAssetAsync<Texture2D>("jigsaw4321", "picture.png", t => picture = t));
            App.Run(() => picture != null, "the picture");
            Assert.Equal(40, picture.width);
            Assert.Equal(Color.green, picture.GetPixel(0, 0));
        }

        /// <summary>A later batch asking again for the bundle the jigsaw loaded completes too, as a success.</summary>
        [Fact]
        public void ALaterBatchForTheLoadedBundleCompletesAsASuccess()
        {
            OpenBoard(Start, 40, 4);
            ActivityBundleLoader.DownloadStatus? status = null;
            ActivityBundleLoader.Instance.LoadBundles(new List<BundleLoadRequest> { new BundleLoadRequest("jigsaw4321", GameController.CID_VARIANT) }, s => status = s);
            App.Run(() => status != null, "the second batch");
            Assert.Equal(ActivityBundleLoader.DownloadStatus.SUCCESS, status);
        }
    }
}
