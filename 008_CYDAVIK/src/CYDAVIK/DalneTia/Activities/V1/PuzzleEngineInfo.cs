/*
 * Engine-side puzzle settings read from JSON. The embedded PuzzleContentInfo is created up front,
 * so it stays non-null when content_info is absent.
 */
namespace CYDAVIK.DalneTia.Activities.V1
{
    using Newtonsoft.Json;

    public class PuzzleEngineInfo<T> : EngineInfo where T : Level
    {
        [JsonProperty("generic_puzzle_info")] public GenericPuzzleInfo m_genericPuzzleInfo;
        [JsonProperty("number_of_levels")] public int m_numberOfLevels;
        [JsonProperty("content_info")] public PuzzleContentInfo<T> m_contentInfo = new PuzzleContentInfo<T>();
        [JsonProperty("puzzle_completion_audio_path")] public string m_puzzleCompletionAudioPath = string.Empty;
    }
}
