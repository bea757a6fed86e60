/*
 * Simulates a hanging rope between two transforms with Verlet integration and draws it through the
 * required LineRenderer. Initialization spreads the points evenly along the straight line between
 * the ends, pins the first and last, and takes the current end-to-end distance as the rope length.
 * A MovementEffects coroutine then loops: it integrates free points under damping and gravity,
 * snaps the pinned ends to the transforms, pulls stretched segments back, and copies positions
 * into the line renderer. Destroying the component stops the coroutine and blanks the renderer.
 */
using UnityEngine;
using MovementEffects;
using System.Collections.Generic;

namespace CYDAVIK.PetPark.V1
{
    [RequireComponent(typeof(LineRenderer))]
    public class VerletRope : MonoBehaviour
    {
        public Transform StartPoint;

        public Transform EndPoint;


        /// <summary>
        /// Needs at least 2, since point placement and the segment rest length both divide by
        /// NumPoints - 1.
        /// </summary>
        public int NumPoints = 20;

        /// <summary>
        /// Overwritten on every initialization with the distance between the ends at that moment.
        /// </summary>
        public float RopeLength;

        [SerializeField]
        private float _ropeThickness = 18f;
        public float RopeThickness
        {
            get { return _ropeThickness; }
            // Before initialization, only the field changes. Afterwards, the width is also pushed
            // to the line renderer.
            set { _ropeThickness = value; if (_lineRenderer != null) { _lineRenderer.startWidth = value; _lineRenderer.endWidth = value; } }
        }

        [Range(0, 1)]
        public float Dampen = .98f;

        public float Gravity = 10f;

        /// <summary>
        /// A fixed step, not frame time. With Mass 1 and Gravity 10, each tick adds 10 * 0.05 *
        /// 0.05 = 0.025 units of downward displacement.
        /// </summary>
        public float TimeStep = .05f;

        private Vector3 DOWN = new Vector3(0, -1, 0);

        private CoroutineHandle _tickHandle;

        public RopePoint[] Points;

        private LineRenderer _lineRenderer;

        // Use this for initialization
        void Awake()
        {
            // Initializes on its own only when both ends were assigned beforehand; otherwise
            // Initialize must be called.
            if (StartPoint != null && EndPoint != null)
            {
                InitializeRope();
            }
        }

        // Destroy me
        private void OnDestroy()
        {
            Timing.KillCoroutines(_tickHandle);
            if (_lineRenderer != null)
            {
                _lineRenderer.positionCount = 0;
                _lineRenderer.enabled = false;
            }
        }

        // Tick
        private IEnumerator<float> Tick()
        {
            while (true)
            {
                StepIntegration();
                SolveSegmentConstraints();

                RenderRope();

                // The step uses TimeStep rather than elapsed time, so every resume advances the
                // simulation by the same amount.
                yield return 0f;
            }
        }

        // Public initialize
        public void Initialize(Transform startPoint, Transform endPoint, int numPoints = 2)
        {
            // The default of 2 gives a straight segment whose two points are both pinned.
            StartPoint = startPoint;
            EndPoint = endPoint;
            NumPoints = numPoints;
            InitializeRope();
        }

        // Initialize Stuff
        private void InitializeRope()
        {
            Points = new RopePoint[NumPoints];

            _lineRenderer = GetComponent<LineRenderer>();

            _lineRenderer.positionCount = NumPoints;
            _lineRenderer.startWidth = RopeThickness;
            _lineRenderer.endWidth = RopeThickness;
            _lineRenderer.enabled = true;

            Vector3 start = StartPoint.position;
            Vector3 distance = EndPoint.position - start;
            RopeLength = distance.magnitude;

            for (int i = 0; i < NumPoints; i++)
            {
                // With 20 points, index 0 sits at the start and index 19 at start + distance,
                // which is the end point.
                Vector3 initialPosition = start + (distance * i / (NumPoints - 1));
                RopePoint point = new RopePoint(initialPosition, true, 1f);
                Points[i] = point;
            }

            // Pinned ends skip integration and are snapped to the transforms each tick instead.
            Points[0].IsFree = false;
            Points[NumPoints - 1].IsFree = false;

            // Calling this again stops the previous coroutine before starting a new one.
            Timing.KillCoroutines(_tickHandle);
            _tickHandle = Timing.RunCoroutine(Tick());
        }

        /// <summary>
        /// Sets masses over the inclusive index range. With taper, the value blends from mass
        /// toward each point's current mass by i / endIndex; for example, endIndex 4, mass 3 and a
        /// current mass of 1 give point 2 a mass of Lerp(3, 1, 0.5) = 2.
        /// </summary>
        public void SetPointsMass(int startIndex, int endIndex, float mass, bool taper = false)
        {
            for (int i = startIndex; i <= endIndex; i++)
            {
                if (endIndex == 0) { endIndex = 1; }
                float xPercent = (float)i / endIndex;
                float newMass = taper ? Mathf.Lerp(mass, Points[i].Mass, xPercent) : mass;
                Points[i].Mass = newMass;
            }
        }

        // Step
        private void StepIntegration()
        {
            for (int i = 0; i < NumPoints; i++)
            {
                RopePoint point = Points[i];

                if (point.IsFree)
                {
                    var pos = point.Position;
                    // Verlet step: the implied velocity (pos - OldPosition) is damped, and gravity
                    // scaled by Mass is added. A heavier point therefore falls faster.
                    point.Position = pos + (pos - point.OldPosition) * Dampen + point.Mass * Gravity * DOWN * TimeStep * TimeStep;
                    point.OldPosition = pos;
                }

                // RopePoint is a struct, so the modified copy must be written back to the array.
                Points[i] = point;
            }
        }

        // Solving
        private void SolveSegmentConstraints()
        {
            // Snapping the ends every tick lets the rope follow moving end transforms.
            Points[0].Position = StartPoint.position;
            Points[NumPoints - 1].Position = EndPoint.position;

            float segmentRestDistance = RopeLength / (NumPoints - 1);

            for (int i = 0; i < NumPoints - 1; i++)
            {
                RopePoint pointA = Points[i];
                RopePoint pointB = Points[i + 1];

                Vector3 diff = pointB.Position - pointA.Position;

                float distance = diff.magnitude;

                // Only stretched segments are corrected; a segment shorter than its rest length is
                // left alone, which lets the rope sag and bunch.
                if (distance < segmentRestDistance)
                {
                    continue;
                }

                // Example: rest length 1 and distance 1.5 give 1/3. When both points are free,
                // each moves diff/6 toward the other, closing 0.5 and restoring a length of 1.
                float percentToMove = (distance - segmentRestDistance) / distance;

                if (pointA.IsFree && pointB.IsFree)
                {
                    pointA.Position += diff * 0.5f * percentToMove;
                    pointB.Position -= diff * 0.5f * percentToMove;
                }
                else if (pointA.IsFree)
                {
                    // When the neighbour is pinned, the free point takes the whole correction.
                    pointA.Position += diff * percentToMove;
                }
                else if (pointB.IsFree)
                {
                    pointB.Position -= diff * percentToMove;
                }

                // Both copies are written back; a pair with both points pinned is stored
                // unchanged.
                Points[i] = pointA;
                Points[i + 1] = pointB;
            }
        }


        // Update Positions
        private void RenderRope()
        {
            for (int i = 0; i < NumPoints; i++)
            {
                _lineRenderer.SetPosition(i, Points[i].Position);
            }
        }
    }


    [System.Serializable]
    public struct RopePoint
    {
        public Vector3 Position;
        public Vector3 OldPosition;
        public bool IsFree;
        public float Mass;

        public RopePoint(Vector3 position, bool isFree, float mass)
        {
            // OldPosition starts equal to Position, so a new point has no initial velocity.
            this.Position = position;
            this.OldPosition = position;
            this.IsFree = isFree;
            this.Mass = mass;
        }
    }
}
