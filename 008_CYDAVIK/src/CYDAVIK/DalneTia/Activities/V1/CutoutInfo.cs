/*
 * This is a Json container for cutout puzzle settings: activity id, level count, piece list, image
 * path and audio paths.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace CYDAVIK.DalneTia.Activities.V1
{
    public class CutoutInfo
    {
        [JsonProperty("activity_id")]
        public int m_activityId = 0;
        /// <summary>
        /// There is no initializer, so this is 0 when the json omits it.
        /// </summary>
        [JsonProperty("number_of_levels")]
        public int m_numberOfLevels;
        /// <summary>
        /// This is left null when the json has no piece_info.
        /// </summary>
        [JsonProperty("piece_info")]
        public List<PieceInfo> m_pieceInfo;
        [JsonProperty("image_url")]
        public string m_imagePath = string.Empty;
        [JsonProperty("puzzle_completion_audio_path")]
        public string m_puzzleCompletionAudioPath = string.Empty;
        [JsonProperty("background_music_path")]
        public string m_backgroundMusicPath = string.Empty;
    }
}
