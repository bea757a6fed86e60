/*
 * Extends ContentInfo for levels of type T with shared puzzle info, a level count and a completion
 * audio path, all read from JSON.
 */
namespace CYDAVIK.DalneTia.Activities.V1
{
    using Newtonsoft.Json;

    public class PuzzleContentInfo<T> : ContentInfo<T> where T : Level
    {
        [JsonProperty("generic_puzzle_info")] public GenericPuzzleInfo m_genericPuzzleInfo;
        [JsonProperty("number_of_levels")] public int m_numberOfLevels;
        [JsonProperty("puzzle_completion_audio_path")] public string m_puzzleCompletionAudioPath = string.Empty;
    }
}
