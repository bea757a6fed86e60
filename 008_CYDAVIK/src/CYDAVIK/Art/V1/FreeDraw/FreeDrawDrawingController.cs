/*
 * Drawing controller for free draw. On activity start it sizes the outline and white background to
 * the document. It moves every stroke point to the active tool view's hot spot instead of the raw
 * pointer position. When a stroke ends it runs FreeDrawEndDrawingIC with the tool's result
 * texture, and it follows layer texture updates so its cached texture matches the model.
 */
using UnityEngine;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using UnityEngine.EventSystems;
using CYDAVIK.Core.V1.Doodle;

namespace CYDAVIK.Art.V1.FreeDraw
{
    public class FreeDrawDrawingController : DrawingController
    {
        /// <summary>
        /// Added to the outline only, so a 533 by 457 document gets a 543 by 467 outline around a
        /// white background of the same size as the document.
        /// </summary>
        private const int BORDER_OFFSET = 10;
        [SerializeField]
        private GameObject m_backgroundImageOutline;

        [SerializeField]
        private GameObject m_whiteBackground;

        /// <summary>
        /// Stores the texture of the layer that we are drawing on.
        /// </summary>
        private Texture2D layerTexture;

        public override float HandleOC(StartActivityOC command)
        {
            base.HandleOC(command);

            // The cast yields null for other document types, so the active document must be a
            // DrawingDocument.
            var doc = command.document as DrawingDocument;

            layerTexture = doc.GetActiveLayer().texture;

            //set outline size
            RectTransform rectTransformOutline = m_backgroundImageOutline.GetComponent<RectTransform>();

            //set white background size
            RectTransform rectTransformWhiteBackground = m_whiteBackground.GetComponent<RectTransform>();

            int outlineBackgroundWidth = doc.width;
            int outlineBackgroundHeigth = doc.height;

            int borderBackgroundWidth = outlineBackgroundWidth + BORDER_OFFSET;
            int borderBackgroundHeigth = outlineBackgroundHeigth + BORDER_OFFSET;

            rectTransformOutline.sizeDelta = new Vector2(borderBackgroundWidth, borderBackgroundHeigth);
            rectTransformWhiteBackground.sizeDelta = new Vector2(outlineBackgroundWidth, outlineBackgroundHeigth);

            LayerViewSet lvSet = UnityEngine.Object.FindObjectOfType<LayerViewSet>();
            // A LayerViewSet must exist in the scene, or lvSet is null; the outline is moved under
            // it.
            m_backgroundImageOutline.transform.SetParent(lvSet.transform);

            return 0;
        }

        protected override void StartDraw(PointerEventData data)
        {
            // Strokes follow the tool's hot spot, not the finger, so the position is overwritten
            // before the base class handles it.
            data.position = ActiveToolView.instance.hotSpot.position;
            base.StartDraw(data);
        }


        protected override void DrawWhenDrag(PointerEventData data)
        {
            data.position = ActiveToolView.instance.hotSpot.position;
            base.DrawWhenDrag(data);
        }

        protected override void EndDraw(PointerEventData data)
        {
            // Ignores an end with no matching start, and clearing the flag means a repeated end is
            // ignored too.
            if (m_pointerDown == false) { return; }

            m_pointerDown = false;
            //set the texture as the current layers texture
            layerTexture = activeTool.OnDrawingEnd(ConvertScreenToTextureCoord(ActiveToolView.instance.hotSpot.position));

            if (layerTexture != null)
            {
                Rect rect = new Rect(0, 0, layerTexture.width, layerTexture.height);
                // The full texture serves as both rects, e.g. a 533 by 457 texture gives (0, 0,
                // 533, 457) for each.
                Facade.instance.Run(new FreeDrawEndDrawingIC(layerTexture, activeTool.origLayerId, rect, rect));
            }
        }

        /// <summary>
        /// Keeps layerTexture in step with the texture the model just assigned to a layer.
        /// </summary>
        public override float HandleOC(UpdateLayerTextureOC command)
        {
            layerTexture = command.texture;

            return base.HandleOC(command);
        }

        private void OnDestroy()
        {
            Destroy(layerTexture);
            Destroy(m_drawingTexture);
            Destroy(m_clonedActiveLayerTexture);
        }
    } // end of class FreeDrawDrawingController

} // end of namespace CYDAVIK.Art.V1.FreeDraw
