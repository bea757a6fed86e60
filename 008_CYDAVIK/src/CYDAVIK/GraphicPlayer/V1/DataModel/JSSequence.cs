/*
 * A start and end pair, equal only to another exact JSSequence with both values matching. The hash
 * is start XOR end, so any sequence whose start equals its end hashes to 0.
 */
namespace CYDAVIK.GraphicPlayer.V1.DataModel
{
    public class JSSequence
    {
        public int start;
        public int end;

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            if (obj.GetType() != typeof(JSSequence))
            {
                return false;
            }

            var jsAudio = (JSSequence)obj;

            return
                (start == jsAudio.start) &&
                (end == jsAudio.end);
        }

        public override int GetHashCode()
        {
            return 
                (start.GetHashCode()) ^
                (end.GetHashCode());
        }
    }
}
