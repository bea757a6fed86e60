using System;
using System.Collections.Generic;
using System.Linq;
using CYDAVIK.Art.V1.UI;
using CYDAVIK.Core.Synapse.V1;
using CYDAVIK.Core.V1.UI;
using CYDAVIK.DalneTia.Activities.V1;
using CYDAVIK.Puzzles.V1.Jigsaw;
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
            "\"generic_puzzle_info\": { \"background_music_paths\": [\"music/bg.mp3\"] }, \"puzzle_completion_audio_path\": \"audio/done.mp3\" } } } }";

        public JigsawTests()
        {
            EngineLoop.Reset();
        }

        public void Dispose()
        {
            EngineLoop.Reset();
        }

        /// <summary>A piece's slot in the tray (art): its layout size and the picture that follows the finger.</summary>
        static GameObject PiecePreview()
        {
            var preview = new GameObject("JigsawPiecePreview", typeof(RectTransform), typeof(Image), typeof(LayoutElement));
            preview.AddComponent<CYDAVIK.Puzzles.V1.DragItem>().m_dragIcon = App.Child(preview.transform, "DragIcon");
            preview.transform.Find("DragIcon").gameObject.AddComponent<Image>();
            return preview;
        }

        /// <summary>A finger takes the piece from the tray and lets it go at <paramref name="to"/>.</summary>
        static void Drop(JigsawPiece piece, Vector2 to) => Move(piece.previewDragItem, piece.previewDragItem.transform.position, to);

        static void Move(CYDAVIK.Puzzles.V1.DragItem drag, Vector2 from, Vector2 to)
        {
            var data = new PointerEventData(null) { position = from };
            drag.OnBeginDrag(data);
            data.position = to;
            drag.OnDrag(data);
            drag.OnEndDrag(data);
            EngineLoop.RunFrames(10);
        }

        /// <summary>The jigsaw's art: the puzzle UI, the cutting masks, the tray's piece slot, the rotation handle.</summary>
        static void PuzzleArt()
        {
            Resources.RegisterPrefab("Tablet/puzzleuitablet", CutoutTests.PuzzleUI);
            Resources.RegisterPrefab("Phone/puzzleuiphone", CutoutTests.PuzzleUI);
            Resources.RegisterPrefab("JigsawCutMask", () => new GameObject("JigsawCutMask").AddComponent<JigsawCutMaskRenderer>().gameObject);
            Resources.RegisterPrefab("JigsawCurves", () => new GameObject("JigsawCurves").AddComponent<JigsawCutMaskRenderer>().gameObject);
            Resources.RegisterPrefab("LevelSelectButton", PaintByTests.LevelButton);
            Resources.RegisterPrefab("JigsawPiecePreview", PiecePreview);
            Resources.RegisterPrefab(RotationGizmo.PREFAB_NAME, () => new GameObject("RotationGizmo", typeof(RectTransform)).AddComponent<RotationGizmo>().gameObject);
        }

        [Fact]
        public void PiecesDroppedOnTheirPlacesCompleteThePuzzle()
        {
            ServerStandIn server = App.StartAsStudent();
            server.SetAnswer("api/user_start_activity", Start);
            ArtContent.ServeBundles(server, "jigsaw4321", new Dictionary<string, byte[]> { { "picture.png", ArtContent.Png(40, 40, Color.green) } });
            PuzzleArt();
            Transmitter.instance.Send(new NavigationEventRequestedSC("JigsawMain", new Dictionary<string, string> { { "cid", "4321" } }));
            App.Run(() => JigsawGameControl.instance != null && JigsawGameControl.instance.board != null && JigsawGameControl.instance.board.pieces.Count == 4, "the board's pieces");
            ArtContent.FrameTheScreen(ActivityCameraController.Find().getCamera);
            ArtContent.FrameTheScreen(Camera.main);
            EngineLoop.RunFrames(2);
            List<JigsawPiece> pieces = JigsawGameControl.instance.board.pieces;
            // Dropped away from its slot, a piece stays loose; on its slot it snaps in.
            Drop(pieces[0], pieces[0].worldPosition + new Vector2(300, 300));
            Assert.False(pieces[0].isPlaced);
            foreach (JigsawPiece piece in pieces.Skip(1))
                Drop(piece, piece.worldPosition);
            Assert.All(pieces.Skip(1), p => Assert.True(p.isPlaced));
            Assert.DoesNotContain(server.Requests, r => r.Path == "api/user_end_activity");

            // The loose piece dragged back onto the tray waits there again; from there onto its slot, it completes the board and the
            // activity's end goes to the server.
            Move(pieces[0].GetComponent<CYDAVIK.Puzzles.V1.DragItem>(), pieces[0].transform.position, new Vector2(450, 0));
            Assert.True(pieces[0].previewDragItem.gameObject.activeSelf);
            Drop(pieces[0], pieces[0].worldPosition);
            Assert.True(pieces[0].isPlaced);
            App.Run(() => server.Requests.Any(r => r.Path == "api/user_end_activity"), "the end of the activity");
            Assert.StartsWith("[\"99\"", server.Requests.First(r => r.Path == "api/user_end_activity").Form["arguments"]);
        }

        [Fact]
        public void ASavedPictureIsDownloadedFromTheUserArtRootAndCutIntoPieces()
        {
            ServerStandIn server = App.StartAsStudent();
            server.SetAnswer("api/user_start_user_art_activity", Start.Replace("picture.png", "/9.png"));
            server.SetAnswer("9.png", ArtContent.Png(40, 40, Color.green));
            PuzzleArt();
            // As the art end dialog's "make a puzzle" sends it.
            Transmitter.instance.Send(new NavigationEventRequestedSC("JigsawMain", new Dictionary<string, string> { { "imgurl", "/userart/9.png" } }));
            App.Run(() => JigsawGameControl.instance != null && JigsawGameControl.instance.board != null && JigsawGameControl.instance.board.pieces.Count == 4, "the board's pieces");

            Assert.Contains(server.Requests, r => r.Path == "9.png");
            Assert.DoesNotContain(server.Requests, r => r.Path == "api/unity_get_bundles" || r.Path == "api/user_start_activity");
            Assert.Equal(new Vector2(40, 40), new Vector2(JigsawGameControl.instance.board.boardTexture.width, JigsawGameControl.instance.board.boardTexture.height));
        }
    }
}
