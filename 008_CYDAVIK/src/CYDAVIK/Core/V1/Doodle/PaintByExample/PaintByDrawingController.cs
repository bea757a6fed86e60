/*
 * Drawing controller for numbered painting. Picking a colour sets the primary colour. Finishing a
 * stroke passes the tool's resulting layer texture to PaintByEndDrawingIC, which decides whether
 * the stroke is kept.
 */
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using UnityEngine;
using UnityEngine.EventSystems;

namespace CYDAVIK.Core.V1.Doodle.PaintByExample
{
    public class PaintByDrawingController : DrawingController
    {
        [SerializeField] private GameObject m_numbersContainer;

        public override float HandleOC(SelectColorOC command)
        {
            primaryColor = command.newColor;
            return 0f;
        }

        protected override void EndDraw(PointerEventData data)
        {
            // Returns early when no press is active, so a second end event for the same stroke
            // does nothing; the flag is cleared before the tool is asked for its result.
            if (!m_pointerDown)
                return;
            m_pointerDown = false;

            var newLayerTextureWithPaintedElement =
                activeTool.OnDrawingEnd(ConvertScreenToTextureCoord(data.position));
            // A null texture from the tool means there is nothing to submit; otherwise one rect
            // covering the whole texture is passed as both rect and textureRect.
            if (newLayerTextureWithPaintedElement != null)
            {
                var rect = new Rect(0, 0, newLayerTextureWithPaintedElement.width, newLayerTextureWithPaintedElement.height);
                Facade.instance.Run(new PaintByEndDrawingIC(newLayerTextureWithPaintedElement, activeTool.origLayerId,
                    rect, rect));
            }
        }
    }
}
