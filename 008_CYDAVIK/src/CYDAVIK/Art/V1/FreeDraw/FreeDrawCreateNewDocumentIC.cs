/*
 * Input command that builds a fresh FreeDrawDocument, adds its layers, and returns commands to
 * scale the canvas, select tools and palette, and finally start the activity. With a user texture
 * the document gets a texture layer followed by a clear layer; without one it gets only a clear
 * layer.
 */
using CYDAVIK.ArtActivities.UI;
using CYDAVIK.Core.V1.Doodle;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using CYDAVIK.Core.V1.Settings;
using System.Collections.Generic;
using UnityEngine;

namespace CYDAVIK.Art.V1.FreeDraw
{
    public class FreeDrawCreateNewDocumentIC : CreateNewDrawingDocumentIC
    {
        public FreeDrawCreateNewDocumentIC(int width, int height) : base(width, height)
        { }

        /// <summary>
        /// The float sizes are truncated by the casts, so 533.9 becomes 533.
        /// </summary>
        public FreeDrawCreateNewDocumentIC(Vector2 size, Texture2D userTexture = null)
        {
            this.width = (int)size.x;
            this.height = (int)size.y;
            m_userArtTexture = userTexture; 
        }

        private Texture2D m_userArtTexture { get; set; }

        protected override List<OutputCommand> Execute(Model model)
        {
            // set new document
            FreeDrawDocument doc = FreeDrawDocument.CreateInstance(width, height);
            model.activeDocument = doc;

            // create base layer
            List<OutputCommand> result = new List<OutputCommand>();

            if (m_userArtTexture == null)
            {
                result.AddRange(new AddLayerIC(Layer.CreateMonoColorTexture(width, height, Color.clear)).Invoke(model));
            }
            else 
            {
                result.AddRange(new AddLayerIC(m_userArtTexture).Invoke(model));
                result.AddRange(new AddLayerIC(Layer.CreateMonoColorTexture(width, height, Color.clear)).Invoke(model));
            }

            // The aspect ratio is kept only when a user texture is shown.
            bool keepAspectRatio = m_userArtTexture == null ? false : true;
            result.AddRange(new FreeDrawScaleAndPositionIC(keepAspectRatio).Invoke(model));
            result.AddRange(new SelectToolContainerIC().Invoke(model));
            result.AddRange(new SelectToolIC().Invoke(model));
            // The palette is the empty one created by FreeDrawDocument.CreateInstance;
            // StartActivityIC is invoked after it, so the start output comes last.
            result.Add(new SelectPaletteOC(((FreeDrawDocument)model.activeDocument).palette));

            // start activity after all
            result.AddRange(new StartActivityIC().Invoke(model));

            return result;
        }
    } // end of class FreeDrawCreateNewDocumentIC

} // end of namespace CYDAVIK.Art.V1.FreeDraw
