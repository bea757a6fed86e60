/*
 * Turns pointer drags on a rotate handle into rotation of a shape frame about its z axis and
 * reports the result through events. Each OnDrag measures, in screen space, the signed angle
 * between the frame-to-handle vector and the frame-to-pointer vector, then adds it to the frame's
 * current angle. OnEndDrag raises OnEndRotate.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace CYDAVIK.ArtActivities.UI
{
    public class RotationController : MonoBehaviour, IDragHandler, IEndDragHandler
    {
        [SerializeField]
        private Transform m_buttonRotate;

        [SerializeField]
        private Transform m_frame;

        private Vector3 referenceForward;
        private Vector3 newDirection;

        public delegate void ActionRotateDelegate(float angle);
        public event ActionRotateDelegate OnRotate;

        public delegate void ActionEndRotateDelegate();
        public event ActionEndRotateDelegate OnEndRotate;

        #region Interface Implementation

        public void OnDrag(PointerEventData eventData)
        {
            Camera cam = Camera.main;
            Vector3 framePos = cam.WorldToScreenPoint(m_frame.position);
            framePos.z = 0;

            Vector3 buttonPos = cam.WorldToScreenPoint(m_buttonRotate.position);
            buttonPos.z = 0;

            referenceForward = buttonPos - framePos;

            Vector2 mousePos = Input.mousePosition;
            Vector3 newMousePos = new Vector3(mousePos.x, mousePos.y, 0);
            newDirection = newMousePos - framePos;

            // The z of the cross product gives the turn direction, because Vector3.Angle returns
            // only 0 to 180 degrees. A z of zero counts as positive.
            float sign = Mathf.Sign(Vector3.Cross(referenceForward, newDirection).z);
            float angle = Vector3.Angle(newDirection, referenceForward);
            angle = sign * angle;


            RotateShapeFrame(m_frame.transform.eulerAngles.z + angle);
        }

        public void RotateShapeFrame(float eulerAngleZ = 0)
        {
            m_frame.transform.eulerAngles = new Vector3(0, 0, eulerAngleZ);

            if (OnRotate != null)
            {
                // The angle is read back from the transform, so Unity has normalised it to 0–360
                // degrees. For example, -30 reads as 330 and is reported as about -5.76 radians.
                float angle = m_frame.transform.eulerAngles.z * Mathf.PI / 180;
                OnRotate(-angle);
            }
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            if (OnEndRotate != null)
            {
                OnEndRotate();
            }
        }

        #endregion
    }
}
