using Newtonsoft.Json;
using System.Collections.Generic;

namespace CYDAVIK.DalneTia.Activities.V1
{
    /// <summary>
    /// A generic json container for an enginepackage start payload content info specifically for creating cutouts
    /// </summary>
    /// <typeparam name="T"> A subclass of level expected to contain the level info</typeparam>
    public class CutoutContentInfo<T> : ContentInfo<T> where T : Level
    {
        /// <summary>
        /// The JSON key is cutout_pieces, unlike piece_info in CutoutInfo.
        /// </summary>
        [JsonProperty("cutout_pieces")]
        public List<PieceInfo> m_pieceInfo;
        [JsonProperty("generic_puzzle_info")]
        public GenericPuzzleInfo m_genericPuzzleInfo = null;
        [JsonProperty("number_of_levels")]
        public int m_numberOfLevels;
        /// <summary>
        /// Defaults to null, whereas the completion audio defaults to empty.
        /// </summary>
        [JsonProperty("activity_start_audio_path")]
        public string m_activityStartAudioPath = null;
        [JsonProperty("puzzle_completion_audio_path")]
        public string m_puzzleCompletionAudioPath = string.Empty;
    }
}
