/*
 * Drawing controller for the painting stage of the dot-to-dot activity. Color selection and
 * layer-texture updates reach the base controller only while painting mode is switched on. Stroke
 * positions are taken from the active tool view's hot spot rather than the raw pointer position.
 * Drawing can be driven from outside through OnStartDraw, OnDraw and OnEndDrawing, and a finished
 * stroke is sent as a PaintingPagesEndDrawingIC.
 */
using CYDAVIK.DalneTia.Activities.V1;
using CYDAVIK.Art.V1.PaintingPages;
using CYDAVIK.Core.V1.Doodle;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace CYDAVIK.Art.V1.Dots
{
    public class DotToPaintingDrawingController : DrawingController
    {
        #region Fields
        /// <summary>
        /// Switched by SetPaintingModeActive; while false, color and layer-texture output is
        /// ignored.
        /// </summary>
        private bool m_isPaintingPagesModeActive = false;
        #endregion

        #region Public

        public DotToPaintingDrawingController()
        {

        }

        /// <summary>
        /// Finds the tool view only if none is set yet, gives it the activity camera and does not
        /// call the base handler.
        /// </summary>
        public override float HandleOC(StartActivityOC command)
        {
            if (m_activeToolView == null)
            {
                m_activeToolView = View.instance.GetComponentInChildren<ActiveToolView>();
                m_activeToolView.SetCamera(ActivityCameraController.Find().getCamera);
            }
            return 0;
        }

        /// <summary>
        /// Returns 0 without handling the command while painting mode is off.
        /// </summary>
        public override float HandleOC(SelectColorOC command)
        {
            if (m_isPaintingPagesModeActive)
            {
                base.HandleOC(command);
            }
            return 0;
        }

        public override float HandleOC(UpdateLayerTextureOC command)
        {
            if (m_isPaintingPagesModeActive)
            {
                base.HandleOC(command);
            }
            return 0;
        }



        public void SetPaintingModeActive(bool state)
        {
            m_isPaintingPagesModeActive = state;
        }
        #endregion

        #region Protected
        protected override void StartDraw(PointerEventData data)
        {
            // The hot spot replaces the pointer position, so strokes start where the tool view
            // points.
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
            // Ignores a pointer-up with no matching start; the flag is cleared before the tool
            // finishes the stroke.
            if (!m_pointerDown)
                return;

            data.position = ActiveToolView.instance.hotSpot.position;
            m_pointerDown = false;
            Texture2D layerInput = activeTool.OnDrawingEnd(ConvertScreenToTextureCoord(data.position));
            // Uses -1 as the mask id when no mask layer is set.
            int maskLayerId = currentMaskLayer == null? -1 : currentMaskLayer.id;
            if (layerInput != null)
            {
                // The rect covers the whole returned texture from the origin and serves as both
                // rects of the end-drawing command.
                Rect rw = new Rect(0, 0, layerInput.width, layerInput.height);
                Facade.instance.Run(new PaintingPagesEndDrawingIC(layerInput, activeTool.origLayerId,
                    maskLayerId, rw, rw));
            }

            // The drawing surface is cleared even when the tool returned no texture.
            ClearDrawingSurface();
        }

        public void OnArtToolboxCreated()
        {
            // Takes the first ActiveToolView found, hides it when the finger lifts and turns off
            // tap-centering.
            ActiveToolView[] views = View.instance.GetComponentsInChildren<ActiveToolView>();
            m_activeToolView = views[0];
            m_activeToolView.SetActiveHideWhenFingerUp(true);
            m_activeToolView.isTapCenter = false;
            m_activeToolView.SetCamera(ActivityCameraController.Find().getCamera);
            
            MoveDrawingSurfaceInHierarchy();
        }

        public void MoveDrawingSurfaceInHierarchy()
        {
            // Example: with 10 children under the grandparent, the parent moves to index 6,
            // leaving three siblings after it.
            int maxIndex = gameObject.transform.parent.parent.childCount - 4;
            gameObject.transform.parent.SetSiblingIndex(maxIndex);
        }

        public void InitializeDrawingTexture(DrawingDocument doc)
        {
            IniDrawingTexture(doc);
        }

        public void OnStartDraw(PointerEventData data)
        {
            // The flag is set before OnPointerDown so that the guard in EndDraw lets the later
            // pointer-up through.
            m_pointerDown = true;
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
    }
    #endregion
}
