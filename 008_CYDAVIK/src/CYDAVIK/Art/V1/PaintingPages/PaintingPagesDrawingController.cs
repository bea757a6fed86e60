using CYDAVIK.Core.V1.Doodle;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using UnityEngine;
using UnityEngine.EventSystems;

namespace CYDAVIK.Art.V1.PaintingPages
{
    /// <summary>
    /// Drawing surface of the colouring pages: strokes are drawn at the on-screen tool's hot spot
    /// and committed with PaintingPagesEndDrawingIC. While the text tool is open the surface covers
    /// the text box and strokes go to the rasterized text layer.
    /// </summary>
    public class PaintingPagesDrawingController : DrawingController
    {
        [SerializeField] private GameObject m_backgroundImageOutline;

        public static new PaintingPagesDrawingController instance
        {
            get { return DrawingController.instance as PaintingPagesDrawingController; }
        }

        /// <summary>
        /// In text mode the surface takes the text box's place and size and the rasterized text
        /// layer is selected; otherwise it covers the page again on the default drawing layer.
        /// </summary>
        public void ResizeDrawingSurface(RectTransform textHolder, bool isTextMode, int rasterizedLayerId, int defaultLayerId)
        {
            var surface = GetComponent<RectTransform>();
            int layerId = isTextMode ? rasterizedLayerId : defaultLayerId;
            var model = Facade.instance.currentModel as DrawingModel;
            var doc = model != null ? model.GetDrawingDocument() : null;
            var layer = doc != null ? doc.layers.GetById(layerId) : null;
            if (isTextMode && textHolder != null)
            {
                surface.sizeDelta = textHolder.rect.size;
                surface.position = textHolder.position;
            }
            else if (doc != null)
            {
                surface.sizeDelta = new Vector2(doc.width, doc.height);
                surface.localPosition = Vector3.zero;
            }
            if (layer != null && layer.texture != null)
            {
                m_drawingTexture = Layer.CreateMonoColorTexture(layer.texture.width, layer.texture.height, new Color(0f, 0f, 0f, 0f));
                m_drawingImage.sprite = Sprite.Create(m_drawingTexture, new Rect(0, 0, m_drawingTexture.width, m_drawingTexture.height), new Vector2(0.5f, 0.5f));
                Facade.instance.Run(new SelectLayerIC(layerId));
            }
        }

        /// <summary>
        /// Puts the page outline under the layer views so it moves and scales with them.
        /// </summary>
        public void SetCanvasOutlineAsLast()
        {
            var layerViewSet = FindObjectOfType<LayerViewSet>();
            if (m_backgroundImageOutline != null && layerViewSet != null)
            {
                m_backgroundImageOutline.transform.SetParent(layerViewSet.transform);
                m_backgroundImageOutline.transform.SetAsLastSibling();
            }
        }

        public void OnArtToolboxCreated()
        {
            var views = View.instance.GetComponentsInChildren<ActiveToolView>();
            if (views.Length > 0)
            {
                m_activeToolView = views[0];
                m_activeToolView.SetActiveHideWhenFingerUp(true);
                m_activeToolView.isTapCenter = false;
            }
        }

        public void OnStartDraw(PointerEventData data)
        {
            OnPointerDown(data);
        }

        public void OnDraw(PointerEventData data)
        {
            OnDrag(data);
        }

        public void OnEndDrawing(PointerEventData data)
        {
            OnPointerUp(data);
        }

        protected override void StartDraw(PointerEventData data)
        {
            if (ActiveToolView.instance != null)
            {
                data.position = ActiveToolView.instance.hotSpot.position;
            }
            base.StartDraw(data);
        }

        protected override void DrawWhenDrag(PointerEventData data)
        {
            if (ActiveToolView.instance != null)
            {
                data.position = ActiveToolView.instance.hotSpot.position;
            }
            base.DrawWhenDrag(data);
        }

        protected override void EndDraw(PointerEventData data)
        {
            if (!m_pointerDown || activeTool == null)
            {
                return;
            }
            if (ActiveToolView.instance != null)
            {
                data.position = ActiveToolView.instance.hotSpot.position;
            }
            m_pointerDown = false;
            var layerInput = activeTool.OnDrawingEnd(ConvertScreenToTextureCoord(data.position));
            int maskLayerId = currentMaskLayer == null ? -1 : currentMaskLayer.id;
            if (layerInput != null)
            {
                var rect = new Rect(0, 0, layerInput.width, layerInput.height);
                Facade.instance.Run(new PaintingPagesEndDrawingIC(layerInput, activeTool.origLayerId, maskLayerId, rect, rect));
            }
            ClearDrawingSurface();
        }
    }
}
