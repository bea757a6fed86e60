/*
 * A drawing controller that fills regions on tap instead of drawing strokes. Pressing and dragging
 * do nothing. On release, unless blocked, it maps the tool hotspot into document coordinates and
 * finds the first layer, in list order, whose rect contains the point and whose pixel there has
 * alpha of at least 0.5. It then runs a PaintByEndDrawingIC with that layer's id. Choosing a color
 * only sets the primary color.
 */
using CYDAVIK.Core.V1.Doodle;
using UnityEngine.EventSystems;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using CYDAVIK.Core.V1.Audio;
using System.Collections.Generic;
using CYDAVIK.DalneTia.Activities.V1;
using UnityEngine;
using CYDAVIK.WebServices.V1;
using UnityEngine.UI;

namespace CYDAVIK.Art.V1.PaintByMVC
{
    public class PaintByDrawingController : DrawingController
    {
        /// <summary>
        /// Only the primary color changes; no further commands are produced.
        /// </summary>
        public override float HandleOC(SelectColorOC command)
        {
            primaryColor = command.newColor;
            return 0;
        }

        /// <summary>
        /// Empty override: pressing does nothing here, because all the work happens in EndDraw.
        /// </summary>
        protected override void StartDraw(PointerEventData data)
        {
        }

        /// <summary>
        /// Empty override, so dragging has no effect either.
        /// </summary>
        protected override void DrawWhenDrag(PointerEventData data)
        {
        }

        protected override void EndDraw(PointerEventData data)
        {
            // Do not do any drawing while blocked
            if (isBlocked)
            {
                return;
            }

            var activeLayer = LayerViewSet.instance.GetActiveLayerView();
            // The position comes from the tool's hotspot, not from the pointer event data.
            Vector2 pixelHotspotCoord = ConvertScreenToTextureCoord(ActiveToolView.instance.hotSpot.position);

            var croppedLayerWithNotTransparentPixelUnderPoint = GetCroppedLayerWithNotTransparentPixelUnderPoint(activeLayer, pixelHotspotCoord);

            if (croppedLayerWithNotTransparentPixelUnderPoint == null)
            {
                return;
            }

            int id = croppedLayerWithNotTransparentPixelUnderPoint.id;

            // Negative ids are ignored, so no command runs for them.
            if (id >= 0)
            {
                Facade.instance.Run(new PaintByEndDrawingIC(id));
            }
        }

        /// <summary>
        /// Scans from index 1 through Count-2 against full texture bounds. The scan stops entirely
        /// at the first layer the point falls outside and accepts alpha of 0.1 or more.
        /// </summary>
        public LayerView GetLayerWithNotTransparentPixelUnderPointWithoutFirstLayer(LayerView activeLayer, Vector2 clickedPoint)
        {
            LayerView layer = null;
            List<LayerView> allLayers = LayerViewSet.instance.GetAllLayers();
            LayerView currLayer = null;
            for (int i = 1; i < allLayers.Count - 1; i++)
            {
                currLayer = allLayers[i];
                if (clickedPoint.x < 0 || clickedPoint.x >= currLayer.texture.width || clickedPoint.y < 0 || clickedPoint.y >= currLayer.texture.height)
                {
                    break;
                }

                Color c = currLayer.texture.GetPixel((int)clickedPoint.x, (int)clickedPoint.y);
                float alpha = c.a;
                if (alpha >= 0.1f)
                {
                    layer = currLayer;
                    break;
                }
            }

            return layer;
        }

        /// <summary>
        /// Scans from index 0 through Count-2 and skips layers whose rect excludes the point. x
        /// must lie in [x, x+width) and y in [y, y+height]; the alpha threshold is 0.5.
        /// </summary>
        public LayerView GetCroppedLayerWithNotTransparentPixelUnderPoint(LayerView activeLayer, Vector2 clickedPoint)
        {
            LayerView layer = null;
            List<LayerView> allLayers = LayerViewSet.instance.GetAllLayers();
            LayerView currLayer = null;

            for (int i = 0; i < allLayers.Count - 1; i++)
            {
                currLayer = allLayers[i];
                var rect = currLayer.rect;
                if (clickedPoint.x < rect.x || clickedPoint.x >= rect.x + rect.width || clickedPoint.y < rect.y || clickedPoint.y > rect.y + rect.height)
                {
                    continue;
                }

                // For example, a rect at (100, 50) and a click at (120, 60) read texture pixel
                // (20, 10).
                Vector2 pos = DocumentToTexturePosition(rect, clickedPoint);

                Color c = currLayer.texture.GetPixel((int)pos.x, (int)pos.y);
                float alpha = c.a;
                if (alpha >= 0.5f)
                {
                    layer = currLayer;
                    break;
                }
            }

            return layer;
        }

        /// <summary>
        /// Removes the layer's origin offset so a document point indexes the cropped texture.
        /// </summary>
        Vector2 DocumentToTexturePosition(Rect textureRect, Vector2 clickedPoint)
        {
            var textureX = clickedPoint.x - textureRect.x;
            var textureY = clickedPoint.y - textureRect.y;
            return new Vector2(textureX, textureY);
        }
    }
}
