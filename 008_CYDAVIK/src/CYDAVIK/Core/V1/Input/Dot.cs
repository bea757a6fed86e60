/*
 * Runs a connect-the-dots drag puzzle: each dot is a draggable UI element kept in one static
 * ordered list, and the player must drag from the current dot to the next one. Create instantiates
 * the dot prefab from Resources, and Initialize appends the dot to the shared list, numbers its
 * label and places the label. The expected order is ClearPoints, then Create and Initialize for
 * each dot in path order. During a drag, OnBeginDrag starts PathGesture on the current segment and
 * OnDrag feeds it world positions. Each reached dot advances currentIndex and starts the next
 * segment in the same drag. OnEndDrag makes one last check.
 */
using System;
using System.Collections.Generic; 
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace CYDAVIK.Core.V1.Input
{
    public class Dot : MonoBehaviour, IDragHandler, IBeginDragHandler, IEndDragHandler
    { 
        public static readonly string CONTAINER_NAME = "Dot";
        public static readonly string PREFAB_NAME = "Dot";
        private static readonly float TEXT_DISTANCE_FROM_DOT = 20f;
        /// <summary>
        /// Fractional tolerance passed to PathGesture; 0.1 allows 10% of slack on distance and path
        /// length.
        /// </summary>
        private static float accuracy = 0.1f;
        private static float scaleMultiplier = 1;

        /// <summary>
        /// Every initialized dot in Initialize order, shared by all dots; a dot's position here is
        /// its m_index.
        /// </summary>
        public static List<Dot> dots = new List<Dot>();
        /// <summary>
        /// Index of the dot the next segment starts from; it only grows until ClearPoints resets
        /// it.
        /// </summary>
        public static int currentIndex = 0; 
 
        [SerializeField] Text m_text;

        private int m_index; 
        /// <summary>
        /// True from an accepted drag start until the last dot is reached or the gesture fails;
        /// OnDrag and OnEndDrag ignore input while it is false.
        /// </summary>
        private bool m_validDrag;

        public delegate void DragDelegate(Dot point);
        public delegate void DraggingDelegate(Vector2 position);
        public delegate void DragFailDelegate();

        public event DragDelegate DragStart;
        public event DraggingDelegate Drag;
        public event DragDelegate DragSuccess;
        public event DragFailDelegate  DragFail;

        public int index { get { return m_index; } }

        /// <summary>
        /// Empties only the bookkeeping; the dot GameObjects stay in the scene.
        /// </summary>
        public static void ClearPoints()
        {
            dots.Clear();
            currentIndex = 0;
        }

        public static void SetAccuracy(float acc) { accuracy = acc; }
        public static void SetScale(float scale) { scaleMultiplier = scale; }
         
        public static Dot Create(Vector3 pos, Transform parent = null)
        {
            // The prefab must carry a Dot component, or the GetComponent call below returns null.
            var go = Instantiate(Resources.Load(PREFAB_NAME)) as GameObject;
            go.name = CONTAINER_NAME;
            // With worldPositionStays false the prefab keeps its local layout, and the world
            // position is then set explicitly.
            go.transform.SetParent(parent, false);
            go.transform.position = pos;
            go.transform.localScale = Vector3.one;
            return go.GetComponent<Dot>();
        }
        
        public void OnBeginDrag(PointerEventData pointerEvent)
        {
            // A drag starts only on the dot at currentIndex that has a next dot; with 3 dots and
            // currentIndex 2, the test 2 < 2 fails and nothing happens.
            if (currentIndex == m_index && m_index < dots.Count - 1)
            {
                PathGesture.StartTrackingGesture(dots[currentIndex], dots[currentIndex + 1], accuracy, scaleMultiplier); 
                m_validDrag = true;

                if (DragStart != null)
                    DragStart(this);
            }
        }

        public void OnDrag(PointerEventData pointerEvent)
        {
            if (m_validDrag)
            {
                var cam = Camera.main;
                var pos = (Vector3)pointerEvent.position;
                if (cam!= null)
                    pos = cam.ScreenToWorldPoint(new Vector3(pos.x, pos.y, transform.position.z));

                // result[0] means still on track, and result[1] means the end dot was reached.
                var result = PathGesture.GestureAccuracy(pos);

                if (result[0])
                {
                    if (result[1])
                    {
                        if (DragSuccess != null)
                        {
                            // Listeners receive the reached dot before currentIndex moves on to
                            // it.
                            DragSuccess(dots[currentIndex + 1]);
                        }
                        currentIndex++;
                        // After the last dot the drag stops counting; otherwise tracking continues
                        // on the next segment in the same drag, so one drag can pass several dots.
                        if (currentIndex == dots.Count - 1)
                        {
                            m_validDrag = false;
                        }
                        else
                        { 
                            PathGesture.StartTrackingGesture(dots[currentIndex], dots[currentIndex + 1], accuracy, scaleMultiplier);
                        }
                    }
                    else if (Drag != null)
                        Drag(pointerEvent.position);
                }
                else
                {
                    // A failure ends the drag without moving currentIndex, so the player has to
                    // start again from the same dot.
                    m_validDrag = false;
                    if (DragFail != null)
                        DragFail();
                }
            }
        }

        public void OnEndDrag(PointerEventData pointerEvent)
        {
            if (m_validDrag)
            {
                var cam = Camera.main;
                var pos = (Vector3)pointerEvent.position;
                if (cam != null)
                    pos = cam.ScreenToWorldPoint(new Vector3(pos.x, pos.y, transform.position.z));

                // The release point gets one more check; reaching the end here advances once and
                // never starts the next segment.
                var result = PathGesture.GestureAccuracy(pos);

                if (result[0] && result[1])
                {
                    if (DragSuccess != null)
                    {
                        DragSuccess(dots[currentIndex + 1]);
                    }
                    currentIndex++;
                    m_validDrag = false;
                }
                else
                {
                    m_validDrag = false;
                    if (DragFail != null)
                        DragFail();
                }
            }
        }

        public void Initialize()
        {
            dots.Add(this);
            // The label is 1-based, so the first dot shows 1.
            m_index = dots.IndexOf(this);
            m_text.text = (m_index + 1).ToString();

            // Once the second dot exists, the first dot's label moves to the side facing away from
            // it.
            if (m_index == 1)
            {
                var textPos = (dots[m_index - 1].transform.position - dots[m_index].transform.position).normalized;
                textPos *= TEXT_DISTANCE_FROM_DOT;
                textPos.z = transform.position.z;
                dots[0].SetTextPosition(textPos);
            }

            if (m_index >= 1)
            {
                // The label sits 20 units beyond the dot along the direction from the previous
                // dot: previous at (0,0), this at (100,0) gives (20,0) with this dot's z.
                var textPos = (dots[m_index].transform.position - dots[m_index-1].transform.position).normalized;
                textPos *= TEXT_DISTANCE_FROM_DOT;
                textPos.z = transform.position.z;
                SetTextPosition(textPos);
            } 
        }

        public void SetTextPosition(Vector3 pos)
        {
            // Local to the dot, so the offset moves with it.
            m_text.transform.localPosition = pos;
        }
         
    }
}
