namespace CYDAVIK.GraphicPlayer.V1.DataModel
{
    public class JSEvent
    {
        public int frame;
        public string Event;

        /// <summary>
        /// Every JSEvent compares equal to any object, including null.
        /// </summary>
        public override bool Equals(object obj)
        {
            return true;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }
}
