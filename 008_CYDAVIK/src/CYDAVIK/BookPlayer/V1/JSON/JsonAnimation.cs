/*
 * Fields for one animation: id, asset path, position and size, play position and duration, and
 * hover or click triggers.
 */
namespace CYDAVIK.BookPlayer.V1.JSON
{
    public class JsonAnimation
    {
        public string id;
        public string animation_path;

        public float x;
        public float y;

        public float height;
        public float width;

        public float playpos;
        public float duration;
        public bool playOnHover;
        public bool playOnClick;
    }
}
