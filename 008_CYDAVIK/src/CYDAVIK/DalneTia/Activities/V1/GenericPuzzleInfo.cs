/*
 * JSON model holding a puzzle's shared background music paths.
 */
namespace CYDAVIK.DalneTia.Activities.V1
{
    using Newtonsoft.Json;

    public class GenericPuzzleInfo
    {
        [JsonProperty("background_music_paths")] public string[] m_backgroundMusicPaths;
    }
}
