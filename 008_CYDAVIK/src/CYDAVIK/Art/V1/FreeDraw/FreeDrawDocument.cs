/*
 * Drawing document for the free-draw activity; it stores its size and, when built through
 * CreateInstance, starts with an empty colour palette.
 */
using CYDAVIK.Core.V1.Doodle;
using UnityEngine;

namespace CYDAVIK.Art.V1.FreeDraw
{
    public class FreeDrawDocument : DrawingDocument
    {
        public FreeDrawDocument() { }

        public FreeDrawDocument(int width, int height)
        {
            this.width = width;
            this.height = height;
        }
        
        public Texture2D baseImage { get; set; }

        /// <summary>
        /// The new modifier hides the base CreateInstance, so calls made through the
        /// DrawingDocument type still reach the base version.
        /// </summary>
        public new static FreeDrawDocument CreateInstance(int width, int height)
        {
            return new FreeDrawDocument(width, height)
            {
                palette = new ColorInfoContainer(),
            };
        }
    } // end of class FreeDrawDocument

} // end of namespace CYDAVIK.Art.V1.FreeDraw
