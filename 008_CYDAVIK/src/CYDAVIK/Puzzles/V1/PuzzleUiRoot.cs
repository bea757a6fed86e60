using UnityEngine;

namespace CYDAVIK.Puzzles.V1
{
    /// <summary>
    /// Sits on the puzzle UI layer and names its parts: where the board goes and the listen
    /// (replay the instructions) button.
    /// </summary>
    public class PuzzleUiRoot : MonoBehaviour
    {
        public Transform puzzleArea;
        public Transform listenButton;
    }
}
