/*
 * A width and height pair for one spk entry, equal only to another exact JSSpk with the same two
 * values. Its hash is width XOR height, so 4 by 6 and 6 by 4 hash alike.
 */
namespace CYDAVIK.GraphicPlayer.V1.DataModel
{
    public class JSSpk
    {
        public int width;
        public int height;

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

            if (obj.GetType() != typeof(JSSpk))
            {
                return false;
            }

            var jsSpk = (JSSpk)obj;

            return
                (width == jsSpk.width) &&
                (height == jsSpk.height);
        }

        public override int GetHashCode()
        {
            return 
                (width.GetHashCode()) ^
                (height.GetHashCode());
        }
    }
}
