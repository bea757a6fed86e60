/*
 * A draggable UI element that implements Unity's begin-drag, drag, end-drag and click handlers.
 * OnBeginDrag shows the drag icon, if there is one, at the item's place under dragItemParent and
 * records the grab offset. OnDrag moves the icon, or the item itself when there is no icon, to the
 * pointer's world position plus that offset. OnEndDrag raises DropSuccess or DropFail depending on
 * whether the pointer is inside the drop target's rectangle, then hides the icon and returns it
 * under the item. Initialize sets the drop target, and a disabled component ignores all input.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace CYDAVIK.Puzzles.V1
{
    /// <summary>
    /// Something the child drags: a tray preview (dragging moves a drag icon, the item stays) or a
    /// piece on the board (dragging moves the item itself). Letting go over the drop target
    /// raises DropSuccess, anywhere else DropFail; a tap raises Click.
    /// </summary>
    public class DragItem : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler, IPointerClickHandler
    {
        public enum ItemType
        {
            /// <summary>The dragged image is centred under the finger.</summary>
            Center,
            /// <summary>The dragged image keeps its offset from where the finger took it.</summary>
            Offset
        }

        /// <summary>
        /// When set, dragging moves this icon and the item stays where it is; when null, the item
        /// itself moves.
        /// </summary>
        public GameObject m_dragIcon;
        public ItemType m_itemType = ItemType.Center;

        private GameObject m_dropTarget;
        private Image m_image;
        private Vector3 m_grabOffset;
        /// <summary>
        /// Extra rotation around Z, applied to the icon on top of the item's rotation.
        /// </summary>
        private float m_angle;
        private bool m_dragging;

        public event Action<PointerEventData> DropSuccess;
        public event Action<PointerEventData> DropFail;
        public event Action<PointerEventData> Click;
        public event Action<PointerEventData> StartDrag;

        /// <summary>
        /// Where the drag icon lives while dragging; the item's parent when not set.
        /// </summary>
        public Transform dragItemParent { get; set; }

        public Image image
        {
            get
            {
                if (m_image == null)
                {
                    // Created on demand so the setters work on a bare object.
                    m_image = GetComponent<Image>() ?? gameObject.AddComponent<Image>();
                }
                return m_image;
            }
        }

        public void Initialize(GameObject dropTarget)
        {
            m_dropTarget = dropTarget;
        }

        public void SetNormalImage(Sprite sprite, Material material)
        {
            image.sprite = sprite;
            image.material = material;
        }

        public void SetDragImage(Sprite sprite, Material material)
        {
            if (m_dragIcon == null)
            {
                // The icon starts inactive as a child of the item and is shown only while
                // dragging.
                m_dragIcon = new GameObject("DragIcon", typeof(RectTransform));
                m_dragIcon.transform.SetParent(transform, false);
                m_dragIcon.SetActive(false);
            }
            var iconImage = m_dragIcon.GetComponent<Image>() ?? m_dragIcon.AddComponent<Image>();
            iconImage.sprite = sprite;
            iconImage.material = material;
        }

        public void ScaleDragImage(Vector2 size)
        {
            if (m_dragIcon != null)
            {
                m_dragIcon.GetComponent<RectTransform>().sizeDelta = size;
            }
        }

        public void SetAngle(float angle)
        {
            m_angle = angle;
            if (m_dragIcon != null)
            {
                m_dragIcon.transform.localRotation = Quaternion.Euler(0f, 0f, angle);
            }
        }

        public void OnBeginDrag(PointerEventData data)
        {
            if (!enabled)
            {
                return;
            }
            m_dragging = true;
            if (StartDrag != null)
            {
                StartDrag(data);
            }
            var moving = MovingTransform();
            if (m_dragIcon != null)
            {
                m_dragIcon.SetActive(true);
                // Reparenting keeps the world position, so the icon moves over the drag parent
                // instead of inside the item.
                m_dragIcon.transform.SetParent(dragItemParent != null ? dragItemParent : transform.parent, true);
                // The icon takes the item's rotation plus the extra angle.
                m_dragIcon.transform.rotation = transform.rotation * Quaternion.Euler(0f, 0f, m_angle);
                m_dragIcon.transform.position = transform.position;
            }
            var pointer = PointerToWorld(data);
            // The icon has just been placed at the item's position, so both cases start from the
            // item. With Offset, grabbing 20 units right of centre keeps the centre 20 units left
            // of the finger; Center uses zero, so the centre jumps under the finger.
            m_grabOffset = m_itemType == ItemType.Offset ? moving.position - pointer : Vector3.zero;
            // z is cleared so that OnDrag never changes depth.
            m_grabOffset.z = 0f;
        }

        public void OnDrag(PointerEventData data)
        {
            if (!enabled || !m_dragging)
            {
                return;
            }
            var moving = MovingTransform();
            var position = PointerToWorld(data) + m_grabOffset;
            // Only x and y follow the pointer; z stays the same.
            moving.position = new Vector3(position.x, position.y, moving.position.z);
        }

        public void OnEndDrag(PointerEventData data)
        {
            if (!enabled || !m_dragging)
            {
                return;
            }
            m_dragging = false;
            // Decided from the pointer's release point, not from where the icon ended up.
            bool overTarget = IsOverDropTarget(data);
            // Handlers run before the icon is reset, so they can still read where it was released.
            var handler = overTarget ? DropSuccess : DropFail;
            if (handler != null)
            {
                handler(data);
            }
            if (m_dragIcon != null)
            {
                m_dragIcon.SetActive(false);
                m_dragIcon.transform.SetParent(transform, false);
                m_dragIcon.transform.localPosition = Vector3.zero;
            }
        }

        public void OnPointerClick(PointerEventData data)
        {
            // data.dragging is set after a drag, so letting go of a drag does not also count as a
            // tap.
            if (!enabled || data.dragging)
            {
                return;
            }
            if (Click != null)
            {
                Click(data);
            }
        }

        private Transform MovingTransform()
        {
            return m_dragIcon != null ? m_dragIcon.transform : transform;
        }

        private bool IsOverDropTarget(PointerEventData data)
        {
            // With no drop target, every release is a DropFail.
            if (m_dropTarget == null)
            {
                return false;
            }
            var rect = m_dropTarget.GetComponent<RectTransform>();
            return rect != null && RectTransformUtility.RectangleContainsScreenPoint(rect, data.position, data.pressEventCamera);
        }

        private static Vector3 PointerToWorld(PointerEventData data)
        {
            // Uses the camera that took the press, otherwise the main camera. With neither, screen
            // pixels are used as world coordinates.
            var camera = data.pressEventCamera != null ? data.pressEventCamera : Camera.main;
            if (camera == null)
            {
                return new Vector3(data.position.x, data.position.y, 0f);
            }
            // Depth 1 puts the point one unit in front of the camera; for an orthographic camera,
            // x and y do not depend on it.
            return camera.ScreenToWorldPoint(new Vector3(data.position.x, data.position.y, 1f));
        }
    }
}
