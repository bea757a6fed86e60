/*
 * One animation sound cue: frame, length, type, loop flag, volume, file and name.
 */
namespace CYDAVIK.GraphicPlayer.V1.DataModel
{
    public class JSAudio
    {
        public int frame;
        public int audioLength;
        public string type;
        public bool loop;
        public float volume;
        public string file;
        public string name;
    }
}
