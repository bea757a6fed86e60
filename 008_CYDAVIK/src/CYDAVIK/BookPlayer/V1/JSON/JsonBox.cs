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
                // Reads return the stored width, so every consumer sees the saved box width. A
                // value read and written back stays the same.
                return m_width;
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
