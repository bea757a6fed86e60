/*
 * Moves and scales a target object in response to EasyTouch swipe and pinch gestures, and uses its
 * own GameObject when no target is set. Initialize subscribes three handlers to EasyTouch's static
 * events and OnDestroy removes them; the handlers ignore which object a gesture touched. Each
 * swipe nudges the target's world position by sensitivity times frame time, only along axes the
 * scroll type allows, and optionally clamps it to the min/max limits. Pinches shrink or grow the
 * local scale, clamped per component between the min and max zoom scales.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace CYDAVIK.Core.V1.UI
{
    public class ScrollableItem : MonoBehaviour
    {
        public enum ScrollType
        {
            None,
            Horizontal,
            Vertical,
            Both
        }

        /// <summary>
        /// When null, every handler acts on this component's own GameObject.
        /// </summary>
        [SerializeField] private GameObject m_targetObject = null;
        /// <summary>
        /// None disables all swipe movement. Both is the only setting that also accepts the four
        /// diagonal swipes.
        /// </summary>
        [SerializeField] ScrollType m_scrollType = ScrollType.None;

        [SerializeField] float m_zoomSensitivity = 1f;
        [SerializeField] private bool m_zoomable = true;

        /// <summary>
        /// World units per second of swipe; each swipe event moves by this value times
        /// Time.deltaTime.
        /// </summary>
        [SerializeField] float m_swipeSensitivity = 2f;

        /// <summary>
        /// When true, swipes clamp the position to the two scroll limit arrays. Pinch zoom is
        /// clamped by the zoom scales whether or not this is set.
        /// </summary>
        [SerializeField] private bool m_isDragLimited = true;
        [SerializeField] private Vector3 m_minZoomScale = new Vector3(0.1f, 0.1f, 0.1f);
        [SerializeField] private Vector3 m_maxZoomScale = new Vector3(2f, 2f, 2f);


        /// <summary>
        /// Index 0 is the minimum and index 1 the maximum, as the Min/Max limit properties show, so
        /// each array needs two entries.
        /// </summary>
        [SerializeField] private float[] m_horizontalScrollPosLimit = new float[2] { -5f, 5f };
        [SerializeField] private float[] m_verticalScrollPosLimit = new float[2] { -5f, 5f };

        public GameObject TargetObject
        {
            get
            {
                return m_targetObject;
            }
            set
            {
                m_targetObject = value;
            }
        }

        public bool Zoomable
        {
            get
            {
                return m_zoomable;
            }
            set
            {
                m_zoomable = value;
            }
        }

        public bool IsDragLimited
        {
            get
            {
                return m_isDragLimited;
            }
            set
            {
                m_isDragLimited = value;
            }
        }

        public ScrollType ItemScrollType
        {
            get
            {
                return m_scrollType;
            }
            set
            {
                m_scrollType = value;
            }
        }

        public float ZoomSensitivity
        {
            get
            {
                return m_zoomSensitivity;
            }
            set
            {
                m_zoomSensitivity = value;
            }
        }

        public float SwipeSensitivity
        {
            get
            {
                return m_swipeSensitivity;
            }
            set
            {
                m_swipeSensitivity = value;
            }
        }

        public float MaxHorizontalScrollLimit
        {
            get
            {
                return m_horizontalScrollPosLimit[1];
            }
            set
            {
                m_horizontalScrollPosLimit[1] = value;
            }
        }

        public float MinHorizontalScrollLimit
        {
            get
            {
                return m_horizontalScrollPosLimit[0];
            }
            set
            {
                m_horizontalScrollPosLimit[0] = value;
            }
        }

        public float MaxVerticalScrollLimit
        {
            get
            {
                return m_verticalScrollPosLimit[1];
            }
            set
            {
                m_verticalScrollPosLimit[1] = value;
            }
        }

        public float MinVerticalScrollLimit
        {
            get
            {
                return m_verticalScrollPosLimit[0];
            }
            set
            {
                m_verticalScrollPosLimit[0] = value;
            }
        }

        public Vector3 MinZoomScale
        {
            get
            {
                return m_minZoomScale;
            }
            set
            {
                m_minZoomScale = value;
            }
        }

        public Vector3 MaxZoomScale
        {
            get
            {
                return m_maxZoomScale;
            }
            set
            {
                m_maxZoomScale = value;
            }
        }



        /// <summary>
        /// Calls Initialize with no target, so an m_targetObject assigned in the inspector stays in
        /// use.
        /// </summary>
        public void Start()
        {
            Initialize();
        }

        /// <summary>
        /// Handlers are removed and added again on every call, so calling it after Start keeps a
        /// single subscription.
        /// </summary>
        public void Initialize(GameObject defaultTarget = null)
        {
            // A null argument leaves m_targetObject unchanged rather than clearing it.
            if (defaultTarget != null)
            {
                m_targetObject = defaultTarget;
            }
            else
            {
                defaultTarget = this.gameObject;
            }

            EasyTouch.On_PinchIn -= OnPinchIn;
            EasyTouch.On_PinchOut -= OnPinchOut;
            EasyTouch.On_Swipe -= OnSwipe;
            EasyTouch.On_PinchIn += OnPinchIn;
            EasyTouch.On_PinchOut += OnPinchOut;
            EasyTouch.On_Swipe += OnSwipe;
        }

        /// <summary>
        /// Each branch reads the current position and writes back a new one, so repeated swipe
        /// events keep adding steps. Example: sensitivity 2 and deltaTime 0.02 give a step of 0.04;
        /// at x 4.98 a Right swipe gives 5.02, which the limit cuts to 5.
        /// </summary>
        private void OnSwipe(Gesture gesture)
        {
            Vector2 movementVal = new Vector2();
            GameObject targetObj = this.gameObject;

            if (m_targetObject != null)
            {
                targetObj = m_targetObject;
            }

            // Diagonal swipes move both axes by the same step, each clamped against its own side
            // of the limits. UpLeft, for instance, checks x against the minimum and y against the
            // maximum.
            if (m_scrollType == ScrollType.Both || m_scrollType == ScrollType.Both)
            {
                if (gesture.swipe == EasyTouch.SwipeDirection.UpLeft)
                {
                    movementVal.Set(targetObj.transform.position.x - (m_swipeSensitivity * Time.deltaTime), targetObj.transform.position.y + (m_swipeSensitivity * Time.deltaTime));
                    targetObj.transform.position = new Vector3(m_isDragLimited ? Mathf.Max(movementVal.x, m_horizontalScrollPosLimit[0]) : movementVal.x, m_isDragLimited ? Mathf.Min(movementVal.y, m_verticalScrollPosLimit[1]) : movementVal.y, targetObj.transform.position.z);
                }

                if (gesture.swipe == EasyTouch.SwipeDirection.DownRight)
                {
                    movementVal.Set(targetObj.transform.position.x + (m_swipeSensitivity * Time.deltaTime), targetObj.transform.position.y - (m_swipeSensitivity * Time.deltaTime));
                    targetObj.transform.position = new Vector3(m_isDragLimited ? Mathf.Min(movementVal.x, m_horizontalScrollPosLimit[1]) : movementVal.x, m_isDragLimited ? Mathf.Max(movementVal.y, m_verticalScrollPosLimit[0]) : movementVal.y, targetObj.transform.position.z);
                }

                if (gesture.swipe == EasyTouch.SwipeDirection.UpRight)
                {
                    movementVal.Set(targetObj.transform.position.x + (m_swipeSensitivity * Time.deltaTime), targetObj.transform.position.y + (m_swipeSensitivity * Time.deltaTime));
                    targetObj.transform.position = new Vector3(m_isDragLimited ? Mathf.Min(movementVal.x, m_horizontalScrollPosLimit[1]) : movementVal.x, m_isDragLimited ? Mathf.Min(movementVal.y, m_verticalScrollPosLimit[1]) : movementVal.y, targetObj.transform.position.z);
                }

                if (gesture.swipe == EasyTouch.SwipeDirection.DownLeft)
                {
                    movementVal.Set(targetObj.transform.position.x - (m_swipeSensitivity * Time.deltaTime), targetObj.transform.position.y - (m_swipeSensitivity * Time.deltaTime));
                    targetObj.transform.position = new Vector3(m_isDragLimited ? Mathf.Max(movementVal.x, m_horizontalScrollPosLimit[0]) : movementVal.x, m_isDragLimited ? Mathf.Max(movementVal.y, m_verticalScrollPosLimit[0]) : movementVal.y, targetObj.transform.position.z);
                }
            }

            // Horizontal swipes change only x and keep y and z as they are.
            if (m_scrollType == ScrollType.Horizontal || m_scrollType == ScrollType.Both)
            {
                if (gesture.swipe == EasyTouch.SwipeDirection.Left)
                {
                    movementVal.Set(targetObj.transform.position.x - (m_swipeSensitivity * Time.deltaTime), 0f);
                    targetObj.transform.position = new Vector3(m_isDragLimited ? Mathf.Max(movementVal.x, m_horizontalScrollPosLimit[0]) : movementVal.x, targetObj.transform.position.y, targetObj.transform.position.z);
                }

                if (gesture.swipe == EasyTouch.SwipeDirection.Right)
                {
                    movementVal.Set(targetObj.transform.position.x + (m_swipeSensitivity * Time.deltaTime), 0f);
                    targetObj.transform.position = new Vector3(m_isDragLimited ? Mathf.Min(movementVal.x, m_horizontalScrollPosLimit[1]) : movementVal.x, targetObj.transform.position.y, targetObj.transform.position.z);
                }
            }

            // Vertical swipes change only y and keep x and z as they are.
            if (m_scrollType == ScrollType.Vertical || m_scrollType == ScrollType.Both)
            {
                if (gesture.swipe == EasyTouch.SwipeDirection.Up)
                {
                    movementVal.Set(0f, targetObj.transform.position.y + (m_swipeSensitivity * Time.deltaTime));
                    targetObj.transform.position = new Vector3(targetObj.transform.position.x, m_isDragLimited ? Mathf.Min(movementVal.y, m_verticalScrollPosLimit[1]) : movementVal.y, targetObj.transform.position.z);
                }

                if (gesture.swipe == EasyTouch.SwipeDirection.Down)
                {
                    movementVal.Set(0f, targetObj.transform.position.y - (m_swipeSensitivity * Time.deltaTime));
                    targetObj.transform.position = new Vector3(targetObj.transform.position.x, m_isDragLimited ? Mathf.Max(movementVal.y, m_verticalScrollPosLimit[0]) : movementVal.y, targetObj.transform.position.z);
                }
            }
        }

        /// <summary>
        /// Pinch in shrinks by a factor of 1 minus sensitivity times deltaTime, then Vector3.Max
        /// raises each component back to at least the minimum. Example: scale 1, sensitivity 1 and
        /// deltaTime 0.02 give 0.98; at 0.1, a further pinch would give 0.098, which is held at
        /// 0.1.
        /// </summary>
        private void OnPinchIn(Gesture gesture)
        {
            var obj = gameObject;
            if (m_targetObject != null)
            {
                obj = m_targetObject;
            }

            // m_zoomable gates only pinching; swipes ignore it.
            if (m_zoomable)
                obj.transform.localScale = Vector3.Max(obj.transform.localScale * (1 - m_zoomSensitivity * Time.deltaTime), m_minZoomScale);
        }

        /// <summary>
        /// Mirrors pinch in, with a growth factor and Vector3.Min against the maximum. From 1.99
        /// with the same numbers it gives 2.0298, which is held at 2.
        /// </summary>
        private void OnPinchOut(Gesture gesture)
        {
            var obj = gameObject;
            if (m_targetObject != null)
            {
                obj = m_targetObject;
            }

            if (m_zoomable)
                obj.transform.localScale = Vector3.Min(obj.transform.localScale * (1 + m_zoomSensitivity * Time.deltaTime), m_maxZoomScale);
        }

        /// <summary>
        /// The EasyTouch events are static, so without this removal they would keep a reference to
        /// this destroyed component and go on calling it.
        /// </summary>
        private void OnDestroy()
        {
            // Unsubscribe from EasyTouch events
            EasyTouch.On_PinchIn -= OnPinchIn;
            EasyTouch.On_PinchOut -= OnPinchOut;
            EasyTouch.On_Swipe -= OnSwipe;
        }
    }
}
