using Newtonsoft.Json;
using CYDAVIK.BookPlayer.V1.Book;

namespace CYDAVIK.BookPlayer.V1.JSON
{
    /// <summary>
    /// One rectangle of a highlighted word in page coordinates.
    /// </summary>
    public class JsonBox
    {
        public JsonBox ()
        {
        }

        private int m_width;
        public int X {
            get;
            set;
        }

        public int Y {
            get;
            set;
        }

        public int Width {
            get {
                // Reads add 2 to the stored width, so every consumer sees boxes 2 units wider. A
                // value read and written back grows by 2 each time.
                return m_width + 2;
            }
            set {
                m_width = value;
            }
        }

        public int Height {
            get;
            set;
        }
    }
}
