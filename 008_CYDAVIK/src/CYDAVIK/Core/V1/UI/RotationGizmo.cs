/*
 * Turns an on-screen gizmo into a two-mode touch handle. A drag that starts near its centre is
 * reported as movement through BeginMove, Move and EndMove. A drag that starts farther out rotates
 * the gizmo about its forward axis. A press released without any drag counts as a Click when it
 * lands outside the inner circle. Awake wires pointer down, pointer up, select and deselect
 * through an EventTrigger, while drag begin and drag arrive through the Unity drag interfaces.
 * OnPress stores the screen centre that OnBeginDrag uses to pick the mode, and pointer up ends
 * whichever mode is active and returns it to None.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;

namespace CYDAVIK.Core.V1.UI
{
    public class RotationGizmo : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public static readonly string PREFAB_NAME = "RotationGizmo";

        /// <summary>
        /// Snapshot taken when a rotation drag begins. Every later drag frame measures its angle
        /// against this snapshot rather than against the previous frame, so small per-frame errors
        /// do not pile up.
        /// </summary>
        private struct RotationContext
        {
            public Vector2 initialTouchVector;
            public Quaternion initialGizmoRotation;
        }

        public delegate void DragDelegate(RotationGizmo sender, BaseEventData pointerEvent);
        public delegate void GizmoDeselectedDelegate(RotationGizmo sender);
        public delegate void MovementDelegate(RotationGizmo sender, PointerEventData pointerData);
        public delegate void RotationDelegate(RotationGizmo sender, Transform gizmoTransform);
        public delegate void SoundEventDelegate(RotationGizmo sender);

        /// <summary>
        /// Radius in screen pixels around the stored centre; a drag that begins inside it is
        /// movement instead of rotation. OnBeginDrag compares it in squared form.
        /// </summary>
        private float m_openRadius = 8f;

        RotationContext m_rotationContext;

        [SerializeField] private Graphic m_gizmoGraphic;
        [SerializeField] private Image m_thumbImage;

        [SerializeField] private float m_rotationSensitivity;

        private enum RotationModeType
        {
            SNAP,
            FREE
        }


        /// <summary>
        /// HandleEndDrag compares its radius with the world-space distance of a plain tap from the
        /// gizmo; a tap closer than this raises no Click.
        /// </summary>
        [SerializeField] private CircleCollider2D m_innerCircle;

        private enum GizmoHandlingModeEnum
        {
            None,
            Movement,
            Rotation,
        }

        public event DragDelegate Drag;
        public event DragDelegate Click;

        public event RotationDelegate RotationStart;
        public event RotationDelegate Rotate;
        public event RotationDelegate RotationEnd;
        public event RotationDelegate RotationFail;

        public event GizmoDeselectedDelegate Deselected;

        public event SoundEventDelegate ConfirmSound;
        public event SoundEventDelegate SelectSound;
        public event SoundEventDelegate DeselectSound;

        public event MovementDelegate BeginMove;
        public event MovementDelegate Move;
        public event MovementDelegate EndMove;

        /// <summary>
        /// Each RaiseEvent_ helper invokes its event only when it has subscribers, so the gizmo
        /// runs with none attached.
        /// </summary>
        void RaiseEvent_Drag(BaseEventData pointerEvent)
        {
            if (Drag != null)
            {
                Drag(this, pointerEvent);
            }
        }

        void RaiseEvent_Click(BaseEventData pointerEvent)
        {
            if (Click != null)
            {
                Click(this, pointerEvent);
            }
        }

        void RaiseEvent_RotationStart()
        {
            if (RotationStart != null)
            {
                RotationStart(this, transform);
            }
        }

        void RaiseEvent_Rotate()
        {
            if (Rotate != null)
            {
                Rotate(this, transform);
            }
        }

        void RaiseEvent_RotationEnd()
        {
            if (RotationEnd != null)
            {
                RotationEnd(this, transform);
            }
        }

        void RaiseEvent_RotationFail()
        {
            if (RotationFail != null)
            {
                RotationFail(this, transform);
            }
        }

        void RaiseEvent_Deselected()
        {
            if (Deselected != null)
            {
                Deselected(this);
            }
        }

        void RaiseEvent_ConfirmSound()
        {
            if (ConfirmSound != null)
            {
                ConfirmSound(this);
            }
        }

        void RaiseEvent_SelectSound()
        {
            if (SelectSound != null)
            {
                SelectSound(this);
            }
        }

        void RaiseEvent_DeselectSound()
        {
            if (DeselectSound != null)
            {
                DeselectSound(this);
            }
        }

        void RaiseEvent_BeginMove(PointerEventData pointerData)
        {
            if (BeginMove != null)
            {
                BeginMove(this, pointerData);
            }
        }

        void RaiseEvent_Move(PointerEventData pointerData)
        {
            if (Move != null)
            {
                Move(this, pointerData);
            }
        }

        void RaiseEvent_EndMove(PointerEventData pointerData)
        {
            if (EndMove != null)
            {
                EndMove(this, pointerData);
            }
        }

        /// <summary>
        /// Set at drag begin, read by every drag and release, and put back to None on each release.
        /// A release that arrives while the mode is still None means no drag happened.
        /// </summary>
        private GizmoHandlingModeEnum m_currentHandlingMode = GizmoHandlingModeEnum.None;
        /// <summary>
        /// Object the gizmo follows. ResetPieceDragging reads its position, so Initialize, Set or
        /// SetToChunk must have given it a value before a movement drag ends.
        /// </summary>
        private RectTransform m_gizmoTarget;
        private DragItem m_parentDragItem;

        protected Component m_chunkComponent;

        private IBeginDragHandler m_parentBeginDragHandler;
        protected IDragHandler m_parentDragHandler;
        protected IEndDragHandler m_parentEndDragHandler;

        void Awake()
        {
            InitEventsSystem();
        }

        /// <summary>
        /// Input.multiTouchEnabled is a global setting, so this turns multitouch off for the whole
        /// app, not only for the gizmo.
        /// </summary>
        void Start()
        {
            //don't want multitouch
            UnityEngine.Input.multiTouchEnabled = false;
        }

        /// <summary>
        /// A null target keeps whatever target was set before; the gizmo is activated either way.
        /// </summary>
        public void Initialize(GameObject target)
        {
            if (target != null)
            {
                m_gizmoTarget = target.GetComponent<RectTransform>();
            }

            gameObject.SetActive(true);
        }

        /// <summary>
        /// Loads the prefab named by PREFAB_NAME from a Resources folder, instantiates it and
        /// returns its RotationGizmo component. The instance is left unparented and unpositioned.
        /// </summary>
        public static RotationGizmo Create()
        {
            GameObject gizmoPrefab = Instantiate(Resources.Load(PREFAB_NAME)) as GameObject;
            RotationGizmo gizmo = gizmoPrefab.GetComponent<RotationGizmo>();

            return gizmo;
        }

        /// <summary>
        /// Composes the angle onto the current rotation. SetRotation instead replaces the rotation
        /// outright with a single turn about the forward axis.
        /// </summary>
        public void AddRotation(float angle)
        {
            transform.rotation *= Quaternion.AngleAxis(angle, transform.forward);
        }

        public void SetRotation(float angle)
        {
            gameObject.transform.rotation = Quaternion.AngleAxis(angle, transform.forward);
        }

        /// <summary>
        /// Reuses an EventTrigger already on the object and appends entries to its list. Existing
        /// entries stay, and each call adds another set.
        /// </summary>
        void InitEventsSystem()
        {
            EventTrigger et = gameObject.GetComponent<EventTrigger>();
            if (et == null)
            {
                et = gameObject.AddComponent<EventTrigger>();
            }

            if (et.triggers == null)
            {
                et.triggers = new List<EventTrigger.Entry>();
            }

            AddEventTrigger(et, OnPress, EventTriggerType.PointerDown);
            AddEventTrigger(et, OnRelease, EventTriggerType.PointerUp);
            AddEventTrigger(et, OnSelect, EventTriggerType.Select);
            AddEventTrigger(et, OnDeselect, EventTriggerType.Deselect);

            if (Drag != null)
                AddEventTrigger(et, RaiseEvent_Drag, EventTriggerType.Drag);
        }

        /// <summary>
        /// Wraps the action in a fresh TriggerEvent, so each entry owns its own callback list.
        /// </summary>
        public void AddEventTrigger(EventTrigger eventTrigger, UnityAction<BaseEventData> action, EventTriggerType triggerType)
        {
            EventTrigger.TriggerEvent trigger = new EventTrigger.TriggerEvent();
            trigger.AddListener(action);

            EventTrigger.Entry entry = new EventTrigger.Entry { callback = trigger, eventID = triggerType };

            eventTrigger.triggers.Add(entry);
        }

        /// <summary>
        /// Select events arrive here from the EventSystem, including the ones caused by Set and
        /// SetToChunk selecting this object.
        /// </summary>
        void OnSelect(BaseEventData eventData)
        {
            RaiseEvent_SelectSound();
            Select();
        }

        /// <summary>
        /// Selecting any other object deselects this one, which hides the gizmo and raises
        /// Deselected.
        /// </summary>
        void OnDeselect(BaseEventData eventData)
        {
            RaiseEvent_DeselectSound();
            Deselect();
        }

        private Vector2 m_center;
        /// <summary>
        /// Runs on pointer down, before any drag begins, so m_center is ready for OnBeginDrag. It
        /// takes the centre of the graphic's rect, moves it to world space, then to screen pixels
        /// through the main camera.
        /// </summary>
        void OnPress(BaseEventData eventData)
        {
            m_center = Camera.main.WorldToScreenPoint(transform.TransformPoint(m_gizmoGraphic.rectTransform.rect.center));
        }

        public void OnBeginDrag(PointerEventData ped)
        {
            // Squared distance, compared against the squared radius; with radius 8 a
            // press up to 8 pixels from the centre selects movement.
            float dragStartDistance = Mathf.Pow(ped.pressPosition.x - m_center.x, 2f) + Mathf.Pow(ped.pressPosition.y - m_center.y, 2f);
            var sqrRadium = Mathf.Pow(m_openRadius, 2);
            // Example: with the centre at (100,100), a press at (105,100) gives 25, within 64, so
            // the mode is Movement. A press at (110,100) gives 100, so the mode is Rotation.
            m_currentHandlingMode = dragStartDistance <= sqrRadium
                ? GizmoHandlingModeEnum.Movement
                : GizmoHandlingModeEnum.Rotation;
            HandleBeginDrag(ped);
        }

        public void OnDrag(PointerEventData ped)
        {
            HandleDrag(ped);
        }

        /// <summary>
        /// Drag end is handled on pointer up rather than in OnEndDrag, so a press with no drag also
        /// reaches HandleEndDrag and can count as a click. The cast requires the pointer-up data to
        /// be a PointerEventData.
        /// </summary>
        void OnRelease(BaseEventData eventData)
        {
            PointerEventData ped = (PointerEventData)eventData;
            HandleEndDrag(ped);
        }

        void HandleBeginDrag(PointerEventData ped)
        {
            switch (m_currentHandlingMode)
            {
                case GizmoHandlingModeEnum.Movement:
                    // Movement hides the gizmo while subscribers handle the move;
                    // ResetPieceDragging shows it again when the drag ends.
                    m_gizmoGraphic.enabled = false;
                    m_thumbImage.enabled = false;
                    RaiseEvent_BeginMove(ped);
                    break;
                case GizmoHandlingModeEnum.Rotation:
                    // Records the touch direction from the gizmo's screen position, plus the
                    // starting rotation, for HandleDrag to measure against.
                    m_rotationContext.initialTouchVector = ped.position - (Vector2)Camera.main.WorldToScreenPoint(transform.position);
                    m_rotationContext.initialGizmoRotation = transform.rotation;
                    RaiseEvent_RotationStart();
                    break;
            }
        }

        void HandleDrag(PointerEventData ped)
        {
            switch (m_currentHandlingMode)
            {
                case GizmoHandlingModeEnum.Movement:
                    RaiseEvent_Move(ped);
                    break;
                case GizmoHandlingModeEnum.Rotation:
                    Vector2 rotationTouchVector = ped.position - (Vector2)Camera.main.WorldToScreenPoint(transform.position);
                    // Vector2.Angle is unsigned (0 to 180), so the z of the cross product supplies
                    // the direction. From (100,0) to (0,100) the cross z is 10000, giving +90; to
                    // (0,-100) it is -10000, giving -90.
                    float deltaAngle = Vector2.Angle(m_rotationContext.initialTouchVector, rotationTouchVector) * Mathf.Sign(Vector3.Cross(m_rotationContext.initialTouchVector, rotationTouchVector).z);
                    // Applied to the rotation at drag start, not to the current one, so the result
                    // depends only on where the finger is now.
                    transform.rotation = m_rotationContext.initialGizmoRotation * Quaternion.AngleAxis(deltaAngle, transform.forward);
                    RaiseEvent_Rotate();
                    break;
            }
        }

        void HandleEndDrag(PointerEventData ped)
        {
            switch (m_currentHandlingMode)
            {
                case GizmoHandlingModeEnum.Movement:
                    // Ends the movement, then snaps the gizmo back onto the target's position.
                    RaiseEvent_EndMove(ped);
                    ResetPieceDragging();
                    break;
                case GizmoHandlingModeEnum.Rotation:
                    RaiseEvent_RotationEnd();
                    break;
                case GizmoHandlingModeEnum.None:

                    // With no press camera, the screen x and y are used directly as world
                    // coordinates at the gizmo's z. Otherwise the tap is projected into world
                    // space at the gizmo's depth from that camera.
                    Camera pressCamera = ped.pressEventCamera;
                    Vector3 vec = pressCamera != null
                        ? pressCamera.ScreenToWorldPoint(new Vector3(ped.position.x, ped.position.y, pressCamera.WorldToScreenPoint(transform.position).z))
                        : new Vector3(ped.position.x, ped.position.y, transform.position.z);
                    float distance = (vec - transform.position).magnitude;

                    if (distance >= m_innerCircle.radius)
                    {
                        RaiseEvent_Click(ped);
                    }
                    break;
            }
            // Every release ends in None and plays the confirm sound, whatever the mode was.
            m_currentHandlingMode = GizmoHandlingModeEnum.None;

            RaiseEvent_ConfirmSound();
        }

        /// <summary>
        /// Left empty because pointer up already ends the drag through OnRelease.
        /// </summary>
        public void OnEndDrag(PointerEventData ped)
        {
        }

        /// <summary>
        /// Undoes the hiding done by HandleBeginDrag and clears the parent handler references.
        /// </summary>
        void ResetPieceDragging()
        {
            gameObject.transform.position = m_gizmoTarget.gameObject.transform.position;
            m_chunkComponent = null;

            m_parentBeginDragHandler = null;
            m_parentDragHandler = null;
            m_parentEndDragHandler = null;
            m_thumbImage.enabled = true;
            m_gizmoGraphic.enabled = true;
        }

        /// <summary>
        /// Copies the target's world position and rotation, then reparents while keeping the world
        /// pose, so the gizmo stays over the target. Selecting it in the EventSystem sends Deselect
        /// to the previously selected object.
        /// </summary>
        public void Set(RectTransform target, Transform parent, Quaternion rotation = default(Quaternion))
        {
            m_gizmoTarget = target;

            gameObject.transform.position = target.transform.position;
            gameObject.transform.rotation = target.transform.rotation;

            gameObject.SetActive(true);
            gameObject.transform.SetParent(parent);

            EventSystem.current.SetSelectedGameObject(gameObject);
        }

        public void Select()
        {
            gameObject.SetActive(true);
        }

        /// <summary>
        /// Parenting to the target without keeping world position turns deltaBetweenChunkPieces
        /// into an offset in the target's local space. The second SetParent keeps that world
        /// position under parent. Example: an offset of (50,0,0) on a target turned 90 degrees
        /// about z lands along the target's local x, which points along world y.
        /// </summary>
        public void SetToChunk(RectTransform target, Transform parent, Vector3 deltaBetweenChunkPieces)
        {
            m_gizmoTarget = target;

            gameObject.transform.SetParent(target.transform, false);
            gameObject.transform.localPosition = deltaBetweenChunkPieces;
            gameObject.transform.rotation = target.rotation;

            gameObject.SetActive(true);
            gameObject.transform.SetParent(parent);

            EventSystem.current.SetSelectedGameObject(gameObject);
        }

        /// <summary>
        /// Raises Deselected before deactivating, so subscribers still see the gizmo active.
        /// </summary>
        public void Deselect()
        {
            RaiseEvent_Deselected();

            gameObject.SetActive(false);

            m_parentBeginDragHandler = (m_parentBeginDragHandler != null) ? null : m_parentBeginDragHandler;
            m_parentDragItem = (m_parentDragItem != null) ? null : m_parentDragItem;
        }
    }
}
