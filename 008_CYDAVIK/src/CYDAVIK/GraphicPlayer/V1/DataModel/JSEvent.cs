namespace CYDAVIK.GraphicPlayer.V1.DataModel
{
    public class JSEvent
    {
        public int frame;
        public string Event;

        /// <summary>
        /// Two JSEvents compare equal when their frame and event name match.
        /// </summary>
        public override bool Equals(object obj)
        {
            var other = obj as JSEvent;
            return other != null && frame == other.frame && Event == other.Event;
        }

        public override int GetHashCode()
        {
            return unchecked((frame * 397) ^ (Event != null ? Event.GetHashCode() : 0));
        }
    }
}
