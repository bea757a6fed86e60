// Stand-in for the Unity engine: plain 2D physics (colliders as axis-aligned shapes in world space; Raycast/OverlapPoint test them),
// the 3D Collider (values only), and a ParticleSystem that keeps its particles and settings.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{

    public partial class Collider2D : Behaviour
    {
        public bool isTrigger { get; set; }
        public Vector2 offset { get; set; }
        public bool usedByEffector { get; set; }
        /// <summary>
        /// Position and scale move the shape but rotation is never read, so a rotated box stays
        /// axis-aligned here. In Unity the collider turns with its transform.
        /// </summary>
        internal Vector2 WorldCenter { get { Vector3 p = transform.position, s = transform.lossyScale; return new Vector2(p.x + offset.x * s.x, p.y + offset.y * s.y); } }
        internal virtual Vector2 WorldHalfSize => Vector2.zero;
        public Bounds bounds => new Bounds(WorldCenter, (Vector3)(WorldHalfSize * 2f));
        public virtual bool OverlapPoint(Vector2 point) { Vector2 c = WorldCenter, h = WorldHalfSize; return Math.Abs(point.x - c.x) <= h.x && Math.Abs(point.y - c.y) <= h.y; }
        /// <summary>Distance along the ray to this shape (its bounding box), or -1.</summary>
        internal float Hit(Vector2 o, Vector2 d, float max)
        {
            Vector2 c = WorldCenter, h = WorldHalfSize;
            float tmin = 0f, tmax = max;
            for (int i = 0; i < 2; i++)
            {
                float oi = o[i], di = d[i], lo = c[i] - h[i], hi = c[i] + h[i];
                if (Math.Abs(di) < 1e-8f) { if (oi < lo || oi > hi) return -1f; continue; }
                float t1 = (lo - oi) / di, t2 = (hi - oi) / di;
                if (t1 > t2) { float t = t1; t1 = t2; t2 = t; }
                tmin = Math.Max(tmin, t1); tmax = Math.Min(tmax, t2);
                if (tmin > tmax) return -1f;
            }
            return tmin;
        }
        /// <summary>
        /// Overlap of the two bounding boxes at the moment of the call decides this. Unity answers
        /// from the contacts of the last physics step.
        /// </summary>
        public bool IsTouching(Collider2D other) => other && bounds.Intersects(other.bounds);
        public bool IsTouchingLayers(int layerMask = -1) => Physics2D.All().Any(c => c != this && (layerMask & (1 << c.gameObject.layer)) != 0 && IsTouching(c));
    }
    public partial class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;
        public float edgeRadius { get; set; }
        public bool autoTiling { get; set; }
        internal override Vector2 WorldHalfSize { get { Vector3 s = transform.lossyScale; return new Vector2(Math.Abs(size.x * s.x) / 2f + edgeRadius, Math.Abs(size.y * s.y) / 2f + edgeRadius); } }
    }
    public partial class CircleCollider2D : Collider2D
    {
        public float radius { get; set; } = 0.5f;
        float WorldRadius { get { Vector3 s = transform.lossyScale; return radius * Math.Max(Math.Abs(s.x), Math.Abs(s.y)); } }
        internal override Vector2 WorldHalfSize => new Vector2(WorldRadius, WorldRadius);
        public override bool OverlapPoint(Vector2 point) => (point - WorldCenter).sqrMagnitude <= WorldRadius * WorldRadius;
    }

    public partial struct RaycastHit2D
    {
        internal Collider2D m_Collider;
        public Vector2 point { get; set; }
        public Vector2 normal { get; set; }
        public float distance { get; set; }
        public float fraction { get; set; }
        public Vector2 centroid { get; set; }
        public Collider2D collider => m_Collider;
        public Transform transform => m_Collider ? m_Collider.transform : null;
        public static implicit operator bool(RaycastHit2D hit) => hit.m_Collider != null;
    }

    public static partial class Physics2D
    {
        public const int DefaultRaycastLayers = -5, AllLayers = -1, IgnoreRaycastLayer = 4;
        public static Vector2 gravity { get; set; } = new Vector2(0f, -9.81f);
        public static bool queriesHitTriggers { get; set; } = true;
        public static bool queriesStartInColliders { get; set; } = true;
        internal static IEnumerable<Collider2D> All() => Object.FindObjectsOfType<Collider2D>().Where(c => c.isActiveAndEnabled);
        static IEnumerable<Collider2D> Candidates(int layerMask) => All().Where(c => (layerMask & (1 << c.gameObject.layer)) != 0 && (queriesHitTriggers || !c.isTrigger));

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction) => Raycast(origin, direction, float.PositiveInfinity, DefaultRaycastLayers);
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance) => Raycast(origin, direction, distance, DefaultRaycastLayers);
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask) => RaycastAll(origin, direction, distance, layerMask).FirstOrDefault();
        /// <summary>
        /// minDepth and maxDepth are ignored, so colliders at any Z are hit. Unity keeps only those
        /// whose Z lies in that range.
        /// </summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask, float minDepth, float maxDepth) => Raycast(origin, direction, distance, layerMask);
        /// <summary>Hits along the ray in the XY plane (a ray straight down the Z axis hits what contains its origin), nearest first.</summary>
        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            Vector2 d = direction.normalized;
            var hits = new List<RaycastHit2D>();
            foreach (var c in Candidates(layerMask))
            {
                float t = d == Vector2.zero ? (c.OverlapPoint(origin) ? 0f : -1f) : c.Hit(origin, d, distance);
                if (t < 0f || (t == 0f && !queriesStartInColliders && d != Vector2.zero)) continue;
                // A circle is first hit as its bounding box, and the entry point must then lie on
                // or in the circle. The reported point and distance stay those of the box, unlike
                // Unity, which reports where the ray meets the circle.
                if (c is CircleCollider2D && d != Vector2.zero && !c.OverlapPoint(origin + d * t)) continue;
                // normal is always the reversed ray direction, unlike Unity, which gives the
                // shape's surface normal at the hit point.
                hits.Add(new RaycastHit2D { m_Collider = c, point = origin + d * t, distance = t, fraction = float.IsInfinity(distance) ? 0f : t / distance, normal = -d, centroid = origin + d * t });
            }
            return hits.OrderBy(h => h.distance).ToArray();
        }
        public static int RaycastNonAlloc(Vector2 origin, Vector2 direction, RaycastHit2D[] results, float distance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            var all = RaycastAll(origin, direction, distance, layerMask); int n = Math.Min(all.Length, results.Length); Array.Copy(all, results, n); return n;
        }
        public static RaycastHit2D Linecast(Vector2 start, Vector2 end, int layerMask = DefaultRaycastLayers) => Raycast(start, end - start, (end - start).magnitude, layerMask);
        public static Collider2D OverlapPoint(Vector2 point, int layerMask = DefaultRaycastLayers) => Candidates(layerMask).FirstOrDefault(c => c.OverlapPoint(point));
        public static Collider2D[] OverlapPointAll(Vector2 point, int layerMask = DefaultRaycastLayers) => Candidates(layerMask).Where(c => c.OverlapPoint(point)).ToArray();
        /// <summary>
        /// Boxes and circles alike are tested by their bounding boxes, unlike Unity, which tests
        /// the true shape.
        /// </summary>
        public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask = DefaultRaycastLayers)
            => Candidates(layerMask).FirstOrDefault(c => c.bounds.SqrDistance(point) <= radius * radius);
        public static Collider2D[] OverlapCircleAll(Vector2 point, float radius, int layerMask = DefaultRaycastLayers)
            => Candidates(layerMask).Where(c => c.bounds.SqrDistance(point) <= radius * radius).ToArray();
        public static Collider2D OverlapArea(Vector2 pointA, Vector2 pointB, int layerMask = DefaultRaycastLayers)
        {
            var b = new Bounds(); b.SetMinMax(Vector2.Min(pointA, pointB), Vector2.Max(pointA, pointB));
            return Candidates(layerMask).FirstOrDefault(c => { var cb = c.bounds; cb.center = new Vector3(cb.center.x, cb.center.y, 0); return cb.Intersects(b); });
        }
        public static void IgnoreCollision(Collider2D a, Collider2D b, bool ignore = true) { }
        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true) { }
    }

    public partial class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
        /// <summary>
        /// Always a zero-size box at the transform's position, unlike Unity, which gives the
        /// world-space box around the collider's shape.
        /// </summary>
        public Bounds bounds => new Bounds(transform.position, Vector3.zero);
    }

    // ---- particles ----
    public enum ParticleSystemStopBehavior { StopEmittingAndClear = 0, StopEmitting = 1 }
    public enum ParticleSystemSimulationSpace { Local = 0, World = 1, Custom = 2 }
    public enum ParticleSystemCurveMode { Constant = 0, Curve = 1, TwoCurves = 2, TwoConstants = 3 }
    public enum ParticleSystemGradientMode { Color = 0, Gradient = 1, TwoColors = 2, TwoGradients = 3, RandomColor = 4 }

    public partial struct ParticleSystemMinMaxCurve
    {
        public ParticleSystemMinMaxCurve(float constant) { mode = ParticleSystemCurveMode.Constant; constantMin = constantMax = constant; curveMultiplier = 1f; curve = curveMin = curveMax = null; }
        public ParticleSystemMinMaxCurve(float min, float max) { mode = ParticleSystemCurveMode.TwoConstants; constantMin = min; constantMax = max; curveMultiplier = 1f; curve = curveMin = curveMax = null; }
        public ParticleSystemMinMaxCurve(float multiplier, AnimationCurve curve) { mode = ParticleSystemCurveMode.Curve; constantMin = constantMax = 0f; curveMultiplier = multiplier; this.curve = curve; curveMin = curveMax = null; }
        public ParticleSystemCurveMode mode { get; set; }
        public float constant { get => constantMax; set { constantMin = constantMax = value; } }
        public float constantMin { get; set; }
        public float constantMax { get; set; }
        public float curveMultiplier { get; set; }
        public AnimationCurve curve { get; set; }
        public AnimationCurve curveMin { get; set; }
        public AnimationCurve curveMax { get; set; }
        public float Evaluate(float time) => mode == ParticleSystemCurveMode.Curve && curve != null ? curve.Evaluate(time) * curveMultiplier : constantMax;
        public float Evaluate(float time, float lerpFactor) => mode == ParticleSystemCurveMode.TwoConstants ? Mathf.Lerp(constantMin, constantMax, lerpFactor) : Evaluate(time);
        public static implicit operator ParticleSystemMinMaxCurve(float constant) => new ParticleSystemMinMaxCurve(constant);
    }
    public partial struct ParticleSystemMinMaxGradient
    {
        public ParticleSystemMinMaxGradient(Color color) { mode = ParticleSystemGradientMode.Color; colorMin = colorMax = color; }
        public ParticleSystemMinMaxGradient(Color min, Color max) { mode = ParticleSystemGradientMode.TwoColors; colorMin = min; colorMax = max; }
        public ParticleSystemGradientMode mode { get; set; }
        public Color color { get => colorMax; set { colorMin = colorMax = value; } }
        public Color colorMin { get; set; }
        public Color colorMax { get; set; }
        /// <summary>
        /// No gradient is kept and every mode returns colorMax, unlike Unity, which evaluates the
        /// gradients in the gradient modes.
        /// </summary>
        public Color Evaluate(float time) => colorMax;
        public static implicit operator ParticleSystemMinMaxGradient(Color color) => new ParticleSystemMinMaxGradient(color);
    }
    /// <summary>Keeps its settings and particles; plays for its duration on the player loop (or until stopped when looping). Nothing is simulated.</summary>
    public partial class ParticleSystem : Component
    {
        public partial struct Particle
        {
            public Vector3 position { get; set; }
            public Vector3 velocity { get; set; }
            public Vector3 animatedVelocity => Vector3.zero;
            public Vector3 totalVelocity => velocity;
            public float remainingLifetime { get; set; }
            public float lifetime { get => remainingLifetime; set => remainingLifetime = value; }
            public float startLifetime { get; set; }
            public Color32 startColor { get; set; }
            public Color32 color { get => startColor; set => startColor = value; }
            public float startSize { get; set; }
            public float size { get => startSize; set => startSize = value; }
            public Vector3 startSize3D { get => new Vector3(startSize, startSize, startSize); set => startSize = value.x; }
            public float rotation { get; set; }
            public Vector3 rotation3D { get; set; }
            public float angularVelocity { get; set; }
            public Vector3 axisOfRotation { get; set; }
            public uint randomSeed { get; set; }
            public float GetCurrentSize(ParticleSystem system) => startSize;
            public Color32 GetCurrentColor(ParticleSystem system) => startColor;
        }
        public partial struct EmitParams
        {
            public Vector3 position { get; set; }
            public Vector3 velocity { get; set; }
            public float startLifetime { get; set; }
            public float startSize { get; set; }
            public Color32 startColor { get; set; }
        }
        public partial struct MainModule
        {
            internal ParticleSystem s;
            public float duration { get => s.m_Duration; set => s.m_Duration = value; }
            public bool loop { get => s.m_Loop; set => s.m_Loop = value; }
            public bool playOnAwake { get => s.m_PlayOnAwake; set => s.m_PlayOnAwake = value; }
            /// <summary>
            /// prewarm and useUnscaledTime live in this struct, not in the system. A value set on a
            /// copy got from main is lost at the next read, whereas Unity keeps them.
            /// </summary>
            public bool prewarm { get; set; }
            public int maxParticles { get => s.m_MaxParticles; set => s.m_MaxParticles = value; }
            public ParticleSystemMinMaxCurve startDelay { get => s.m_StartDelay; set => s.m_StartDelay = value; }
            public ParticleSystemMinMaxCurve startLifetime { get => s.m_StartLifetime; set => s.m_StartLifetime = value; }
            public ParticleSystemMinMaxCurve startSpeed { get => s.m_StartSpeed; set => s.m_StartSpeed = value; }
            public ParticleSystemMinMaxCurve startSize { get => s.m_StartSize; set => s.m_StartSize = value; }
            public ParticleSystemMinMaxCurve startRotation { get => s.m_StartRotation; set => s.m_StartRotation = value; }
            public ParticleSystemMinMaxCurve gravityModifier { get => s.m_Gravity; set => s.m_Gravity = value; }
            public ParticleSystemMinMaxGradient startColor { get => s.m_StartColor; set => s.m_StartColor = value; }
            public float simulationSpeed { get => s.m_SimSpeed; set => s.m_SimSpeed = value; }
            public ParticleSystemSimulationSpace simulationSpace { get => s.m_Space; set => s.m_Space = value; }
            public bool useUnscaledTime { get; set; }
            public ParticleSystemStopAction stopAction { get => s.m_StopAction; set => s.m_StopAction = value; }
        }
        public partial struct EmissionModule
        {
            internal ParticleSystem s;
            public bool enabled { get => s.m_EmissionEnabled; set => s.m_EmissionEnabled = value; }
            public ParticleSystemMinMaxCurve rateOverTime { get => s.m_Rate; set => s.m_Rate = value; }
            /// <summary>
            /// Setting the multiplier replaces the whole rate with a constant, unlike Unity, which
            /// scales the rate curve and keeps its mode.
            /// </summary>
            public float rateOverTimeMultiplier { get => s.m_Rate.constantMax; set => s.m_Rate = value; }
            public ParticleSystemMinMaxCurve rateOverDistance { get; set; }
            public int burstCount => 0;
            public void SetBursts(Burst[] bursts) { }
        }
        public partial struct Burst { public Burst(float time, short count) { this.time = time; minCount = maxCount = count; } public float time { get; set; } public short minCount { get; set; } public short maxCount { get; set; } }
        public partial struct ShapeModule
        {
            internal ParticleSystem s;
            /// <summary>
            /// enabled, scale and position, like the trigger module's four overlap actions, live
            /// only in the struct and are lost with the copy, whereas Unity keeps them.
            /// </summary>
            public bool enabled { get; set; }
            public float radius { get => s.m_ShapeRadius; set => s.m_ShapeRadius = value; }
            public Vector3 scale { get; set; }
            public Vector3 position { get; set; }
        }

        public partial struct TriggerModule
        {
            internal ParticleSystem s;
            public bool enabled { get => s.m_TriggerEnabled; set => s.m_TriggerEnabled = value; }
            public int maxColliderCount => int.MaxValue;
            public Component GetCollider(int index) => index < s.m_TriggerColliders.Count ? s.m_TriggerColliders[index] : null;
            public void SetCollider(int index, Component collider) { while (s.m_TriggerColliders.Count <= index) s.m_TriggerColliders.Add(null); s.m_TriggerColliders[index] = collider; }
            public ParticleSystemOverlapAction inside { get; set; }
            public ParticleSystemOverlapAction outside { get; set; }
            public ParticleSystemOverlapAction enter { get; set; }
            public ParticleSystemOverlapAction exit { get; set; }
        }
        public partial struct LimitVelocityOverLifetimeModule
        {
            internal ParticleSystem s;
            public bool enabled { get => s.m_LimitEnabled; set => s.m_LimitEnabled = value; }
            public float dampen { get => s.m_Dampen; set => s.m_Dampen = value; }
            public ParticleSystemMinMaxCurve limit { get => s.m_Limit; set => s.m_Limit = value; }
        }
        bool m_TriggerEnabled, m_LimitEnabled; float m_Dampen; ParticleSystemMinMaxCurve m_Limit = 1f;
        // A list (not read-only), so an instance of a prefab holds its own colliders, as the art's trigger module does.
        List<Component> m_TriggerColliders = new List<Component>();
        public TriggerModule trigger => new TriggerModule { s = this };
        public LimitVelocityOverLifetimeModule limitVelocityOverLifetime => new LimitVelocityOverLifetimeModule { s = this };
        /// <summary>The older start colour property (the main module's start colour).</summary>
        public Color startColor { get => m_StartColor.color; set => m_StartColor = value; }
        // Get/SetTriggerParticles, emission over time and the trigger and collision messages: More/PetPark.cs.

        float m_Duration = 5f, m_SimSpeed = 1f, m_ShapeRadius = 1f; bool m_Loop = true, m_PlayOnAwake = true, m_EmissionEnabled = true; int m_MaxParticles = 1000;
        ParticleSystemMinMaxCurve m_StartDelay = 0f, m_StartLifetime = 5f, m_StartSpeed = 5f, m_StartSize = 1f, m_StartRotation = 0f, m_Gravity = 0f, m_Rate = 10f;
        ParticleSystemMinMaxGradient m_StartColor = Color.white; ParticleSystemSimulationSpace m_Space; ParticleSystemStopAction m_StopAction;
        Particle[] m_Particles = new Particle[0];
        bool m_Playing, m_Paused, m_Emitting; double m_Time;
        static readonly List<ParticleSystem> s_Playing = new List<ParticleSystem>();
        static bool s_Hooked;

        public MainModule main => new MainModule { s = this };
        public EmissionModule emission => new EmissionModule { s = this };
        public ShapeModule shape => new ShapeModule { s = this };
        public float time { get => (float)m_Time; set => m_Time = value; }
        public int particleCount => m_Particles.Length;
        public bool isPlaying => m_Playing && !m_Paused;
        public bool isPaused => m_Paused;
        public bool isStopped => !m_Playing && !m_Paused && m_Particles.Length == 0;
        public bool isEmitting => m_Emitting && isPlaying;
        public bool useAutoRandomSeed { get; set; } = true;
        public uint randomSeed { get; set; }

        IEnumerable<ParticleSystem> Tree(bool withChildren) => withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };
        public void Play() => Play(true);
        public void Play(bool withChildren)
        {
            foreach (var p in Tree(withChildren))
            {
                if (!p.m_Paused) p.m_Time = 0;
                p.m_Playing = true; p.m_Paused = false; p.m_Emitting = true;
                if (!s_Hooked) { s_Hooked = true; EngineLoop.Updated += Tick; EngineLoop.Resetting += () => s_Playing.Clear(); }
                if (!s_Playing.Contains(p)) s_Playing.Add(p);
            }
        }
        public void Stop() => Stop(true, ParticleSystemStopBehavior.StopEmitting);
        public void Stop(bool withChildren) => Stop(withChildren, ParticleSystemStopBehavior.StopEmitting);
        public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior)
        {
            foreach (var p in Tree(withChildren))
            {
                p.m_Playing = false; p.m_Paused = false; p.m_Emitting = false;
                if (stopBehavior == ParticleSystemStopBehavior.StopEmittingAndClear) p.m_Particles = new Particle[0];
            }
        }
        public void Pause() => Pause(true);
        public void Pause(bool withChildren) { foreach (var p in Tree(withChildren)) if (p.m_Playing) p.m_Paused = true; }
        public void Clear() => Clear(true);
        public void Clear(bool withChildren) { foreach (var p in Tree(withChildren)) p.m_Particles = new Particle[0]; }
        public bool IsAlive() => IsAlive(true);
        public bool IsAlive(bool withChildren) => Tree(withChildren).Any(p => p.m_Playing || p.m_Particles.Length > 0);
        /// <summary>
        /// Only the clock moves: particles are not advanced and the system is not paused. Unity
        /// fast-forwards the particles and then pauses.
        /// </summary>
        public void Simulate(float t, bool withChildren = true, bool restart = true, bool fixedTimeStep = true) { foreach (var p in Tree(withChildren)) p.m_Time = restart ? t : p.m_Time + t; }
        public void Emit(int count)
        {
            var list = m_Particles.ToList();
            // New particles sit at the transform's position with zero velocity and the upper
            // constants of lifetime and size. Unity shapes, speeds and randomizes them.
            for (int i = 0; i < count && list.Count < m_MaxParticles; i++)
                list.Add(new Particle { position = transform.position, startLifetime = m_StartLifetime.constantMax, remainingLifetime = m_StartLifetime.constantMax, startColor = m_StartColor.color, startSize = m_StartSize.constantMax });
            m_Particles = list.ToArray();
        }
        public void Emit(EmitParams emitParams, int count)
        {
            var list = m_Particles.ToList();
            // Every field comes from emitParams, so an unset one gives zero and a zero-lifetime
            // particle is dropped at the next tick. Unity uses the system's settings for unset
            // fields.
            for (int i = 0; i < count && list.Count < m_MaxParticles; i++)
                list.Add(new Particle { position = emitParams.position, velocity = emitParams.velocity, startLifetime = emitParams.startLifetime, remainingLifetime = emitParams.startLifetime, startColor = emitParams.startColor, startSize = emitParams.startSize });
            m_Particles = list.ToArray();
        }
        public int GetParticles(Particle[] particles) { int n = Math.Min(particles.Length, m_Particles.Length); Array.Copy(m_Particles, particles, n); return n; }
        public int GetParticles(Particle[] particles, int size) { int n = Math.Min(Math.Min(size, particles.Length), m_Particles.Length); Array.Copy(m_Particles, particles, n); return n; }
        public void SetParticles(Particle[] particles) => SetParticles(particles, particles.Length);
        public void SetParticles(Particle[] particles, int size)
        {
            m_Particles = particles.Take(Math.Min(size, m_MaxParticles)).Where(p => p.remainingLifetime > 0f).ToArray();
        }

        static void Tick()
        {
            s_Playing.RemoveAll(p => !p);
            foreach (var p in s_Playing.ToArray())
            {
                if (!p.gameObject.activeInHierarchy || p.m_Paused) continue;
                float dt = Time.deltaTime * p.m_SimSpeed;
                p.m_Time += dt;
                if (p.m_Particles.Length > 0)
                    p.m_Particles = p.m_Particles.Select(x => { x.position += x.velocity * dt; x.remainingLifetime -= dt; return x; }).Where(x => x.remainingLifetime > 0f).ToArray();
                // The stop action is never carried out, unlike Unity, which disables, destroys or
                // calls back when the system finishes.
                if (p.m_Playing && !p.m_Loop && p.m_Time >= p.m_Duration) { p.m_Playing = false; p.m_Emitting = false; }
                if (!p.m_Playing && p.m_Particles.Length == 0) s_Playing.Remove(p);
            }
        }
    }
    public enum ParticleSystemTriggerEventType { Inside = 0, Outside = 1, Enter = 2, Exit = 3 }
    public enum ParticleSystemOverlapAction { Ignore = 0, Kill = 1, Callback = 2 }
    public enum ParticleSystemStopAction { None = 0, Disable = 1, Destroy = 2, Callback = 3 }
}
