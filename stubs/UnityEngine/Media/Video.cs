// Stand-in for the Unity engine: UnityEngine.Video (the namespace the program imports; no member of it is called).
namespace UnityEngine.Video
{
    public sealed partial class VideoClip : Object
    {
        public double length => 0;
    }
}
