/*
 * JSON model of a puzzle's activity id and level count, plus its background image, completion
 * audio and background music paths, which default to empty strings.
 */
namespace CYDAVIK.DalneTia.Activities.V1
{
    using Newtonsoft.Json;

    public class PuzzleInfo
    {
        [JsonProperty("activity_id")] public int m_activityId;
        [JsonProperty("number_of_levels")] public int m_numberOfLevels;
        [JsonProperty("background_image_path")] public string m_backgroundImagePath = string.Empty;
        [JsonProperty("puzzle_completion_audio_path")] public string m_puzzleCompletionAudioPath = string.Empty;
        [JsonProperty("background_music_path")] public string m_backgroundMusicPath = string.Empty;
    }
}
