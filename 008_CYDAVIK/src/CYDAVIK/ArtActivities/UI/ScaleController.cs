/*
 * Resizes a square shape frame from pointer drags on a scale handle, raising OnScale after each
 * step and OnEndScale when the drag ends. Start picks the enabled DrawingController, which
 * OnBeginDrag and OnDrag use to turn the pointer into texture coordinates. OnBeginDrag records the
 * pointer and the frame's current size. OnDrag then adds the pointer's movement along the frame's
 * own axes to that size, so OnDrag depends on OnBeginDrag having run first.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using CYDAVIK.Core.V1.Doodle;

namespace CYDAVIK.ArtActivities.UI
{
    public class ScaleController : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        [SerializeField]
        private RectTransform m_frame;

        /// <summary>
        /// Lower bound, per axis, for the frame's sizeDelta.
        /// </summary>
        [SerializeField]
        private Vector2 m_minSizeFrame;

        public delegate void ActionDelegate();
        public event ActionDelegate OnScale;
        public event ActionDelegate OnEndScale;

        private DrawingController m_drawingController;

        private Vector3 m_prevMousePosition = Vector3.zero;
        private Vector3 m_currMousePosition = Vector3.zero;

        /// <summary>
        /// Running unclamped size, reset from the frame at the start of each drag.
        /// </summary>
        private Vector2 m_scaledSize = Vector2.zero;

        public Vector2 minSizeFrame
        {
            get
            {
                return m_minSizeFrame;
            }
        }

        #region Interface Implementation

        public void OnBeginDrag(PointerEventData eventData)
        {
            Vector2 localPt = m_drawingController.ConvertScreenToTextureCoord(Input.mousePosition);
            // Both positions still zero means no drag has run yet, so only the current point is
            // set.
            if(m_prevMousePosition == Vector3.zero && m_currMousePosition == Vector3.zero)
            {
                m_currMousePosition = new Vector3(localPt.x, localPt.y, 0);
            }
            else
            {
                m_prevMousePosition = m_currMousePosition;
                m_currMousePosition = new Vector3(localPt.x, localPt.y, 0);
            }

            m_scaledSize = m_frame.sizeDelta;
        }

        public void OnDrag(PointerEventData eventData)
        {
            Vector2 localPt = m_drawingController.ConvertScreenToTextureCoord(Input.mousePosition);
            m_prevMousePosition = m_currMousePosition;
            m_currMousePosition = new Vector3(localPt.x, localPt.y, 0);

            Vector3 delta = m_currMousePosition - m_prevMousePosition;

            Vector3 dirX = m_frame.transform.right;
            Vector3 dirY = -m_frame.transform.up;

            // Splits the movement into parts along the frame's right and downward axes, which turn
            // with the frame.
            Vector3 deltaX = Vector3.Project(delta, dirX);
            Vector3 deltaY = Vector3.Project(delta, dirY);

            // Signed length: positive when moving along the axis, negative when moving against it.
            float signX = (Vector3.Dot(deltaX, dirX) > 0 ? deltaX.magnitude : -deltaX.magnitude);
            float signY = (Vector3.Dot(deltaY, dirY) > 0 ? deltaY.magnitude : -deltaY.magnitude);

            m_scaledSize.x += signX;
            m_scaledSize.y += signY;

            // Averaging keeps the frame square. A scaled size of (110,104) gives 107 on both axes.
            float finalSize = (m_scaledSize.x + m_scaledSize.y) / 2;

            // Only a lower bound is applied, and m_scaledSize itself is never clamped.
            m_frame.sizeDelta = new Vector2(Mathf.Clamp(finalSize, m_minSizeFrame.x, float.MaxValue), Mathf.Clamp(finalSize, m_minSizeFrame.y, float.MaxValue));

            if (OnScale != null)
            {
                OnScale();
            }
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            if (OnEndScale != null)
            {
                OnEndScale();
            }
        }

        #endregion

        private void Start()
        {
            DrawingController[] drawingController = FindObjectsOfType<DrawingController>();
            if (drawingController == null)
            {
                Debug.LogError("DrawingController is not founf in ScaleController");
            }
            else
            {
                // Keeps the last enabled controller found and destroys each disabled one.
                foreach (DrawingController controller in drawingController)
                {
                    if (controller.enabled)
                    {
                        m_drawingController = controller;
                    }
                    else
                    {
                        Destroy(controller);
                    }
                }
            }

            
        }
    }
}
