using System.Collections.Generic;
using CYDAVIK.Core.V1.Doodle;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using UnityEngine;

namespace CYDAVIK.Art.V1.PaintingPages
{
    /// <summary>
    /// Commits a stroke drawn inside a mask layer's region to the drawing layer (undoable), then
    /// reports the end of the stroke.
    /// </summary>
    public class PaintingPagesEndDrawingIC : UpdateLayerTextureIC
    {
        public PaintingPagesEndDrawingIC(Texture2D newLayerTexture, int origLayerId, int maskLayerId, Rect rect, Rect textureRect)
            : base(newLayerTexture, origLayerId, rect, textureRect)
        {
            this.maskLayerId = maskLayerId;
        }

        public int maskLayerId { get; set; }

        protected override List<OutputCommand> Execute(Model model)
        {
            var result = base.Execute(model);
            result.Add(new PaintingPagesEndDrawingOC());
            return result;
        }
    }
}
