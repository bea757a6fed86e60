/*
 * Plain data for music lists and for timed notes.
 */
namespace CYDAVIK.SubjectPagesKeyboard.V1.JSON
{
    public class JsonMusic
    {
        public JsonMusicEntry[] Musics;
    }

    public class JsonMusicEntry
    {
        public string Name { get; set; }
        public string NotesPath { get; set; }
        public string MusicPath { get; set; }
    }

    /// <summary>
    /// Begin and End are compared with the audio position in seconds by HighlightPlayer, and Id
    /// names a key.
    /// </summary>
    public class JsonNote
    {
        public string Id { get; set; }
        public float Begin { get; set; }
        public float End { get; set; }
    }

    public class JsonSongInfo
    {
        public string name;
        public string musicPath;
        public JsonNote[] notes;
    }

    public class JsonTuneNotes
    {
        public JsonNote[] Notes { get; set; }
    }
}
