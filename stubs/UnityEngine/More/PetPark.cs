// Stand-in for the Unity engine: what the pet park's actions rest on. A particle system plays on awake when its object becomes
// active, emits its rate over time while emitting, and reports particles against colliders: the trigger module's colliders
// (Collider2D) give the Enter/Exit/Inside/Outside lists and OnParticleTrigger on the system's object while any particle is
// entering, inside or leaving one; the collision module sends OnParticleCollision to the object hit (with the system's object)
// and to the system's object (with the one hit), once a frame for each non-trigger Collider2D a particle is in.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public partial class ParticleSystem
    {
        public partial struct CollisionModule
        {
            internal ParticleSystem s;
            public bool enabled { get => s.m_CollisionEnabled; set => s.m_CollisionEnabled = value; }
            public bool sendCollisionMessages { get => s.m_SendCollisionMessages; set => s.m_SendCollisionMessages = value; }
        }
        public CollisionModule collision => new CollisionModule { s = this };

        static readonly List<ParticleSystem> s_All = new List<ParticleSystem>();
        static bool s_Stepping;
        static uint s_NextId;
        bool m_CollisionEnabled, m_SendCollisionMessages, m_WasActive;
        float m_EmitDue;
        HashSet<uint> m_Inside = new HashSet<uint>();
        readonly Dictionary<ParticleSystemTriggerEventType, List<Particle>> m_TriggerLists = new Dictionary<ParticleSystemTriggerEventType, List<Particle>>();

        public ParticleSystem()
        {
            s_All.Add(this);
            if (s_Stepping) return;
            s_Stepping = true;
            // After the scripts' Update, as Unity simulates particles.
            EngineLoop.LateUpdated += Step;
            EngineLoop.Resetting += () => s_All.Clear();
        }

        public int GetTriggerParticles(ParticleSystemTriggerEventType type, List<Particle> particles)
        {
            particles.Clear();
            if (m_TriggerLists.TryGetValue(type, out var list)) particles.AddRange(list);
            return particles.Count;
        }

        /// <summary>Writes the changed particles back (matched by their seed); one whose lifetime is over is gone.</summary>
        public void SetTriggerParticles(ParticleSystemTriggerEventType type, List<Particle> particles)
        {
            var changed = particles.GroupBy(p => p.randomSeed).ToDictionary(g => g.Key, g => g.Last());
            m_Particles = m_Particles.Select(p => changed.TryGetValue(p.randomSeed, out var c) ? c : p).Where(p => p.remainingLifetime > 0f).ToArray();
        }

        static void Step()
        {
            s_All.RemoveAll(p => !p);
            foreach (ParticleSystem p in s_All.ToArray())
            {
                bool active = p.gameObject.activeInHierarchy;
                if (active && !p.m_WasActive && p.m_PlayOnAwake && !p.m_Playing) p.Play(false);
                p.m_WasActive = active;
                if (!active || p.m_Paused) continue;
                if (p.m_Playing && p.m_Emitting && p.m_EmissionEnabled)
                {
                    p.m_EmitDue += p.m_Rate.constantMax * Time.deltaTime * p.m_SimSpeed;
                    int n = (int)p.m_EmitDue;
                    p.m_EmitDue -= n;
                    if (n > 0) p.Emit(n);
                }
                for (int i = 0; i < p.m_Particles.Length; i++)
                    if (p.m_Particles[i].randomSeed == 0) p.m_Particles[i].randomSeed = ++s_NextId;
                if (p.m_TriggerEnabled) p.Triggers();
                if (p.m_CollisionEnabled && p.m_SendCollisionMessages && p.m_Particles.Length > 0) p.Collisions();
            }
        }

        void Triggers()
        {
            var colliders = m_TriggerColliders.OfType<Collider2D>().Where(c => c && c.isActiveAndEnabled).ToArray();
            var inside = new HashSet<uint>();
            foreach (ParticleSystemTriggerEventType t in new[] { ParticleSystemTriggerEventType.Inside, ParticleSystemTriggerEventType.Outside,
                ParticleSystemTriggerEventType.Enter, ParticleSystemTriggerEventType.Exit })
                m_TriggerLists[t] = new List<Particle>();
            foreach (Particle p in m_Particles)
            {
                bool now = colliders.Any(c => c.OverlapPoint(p.position)), before = m_Inside.Contains(p.randomSeed);
                if (now) inside.Add(p.randomSeed);
                m_TriggerLists[now ? ParticleSystemTriggerEventType.Inside : ParticleSystemTriggerEventType.Outside].Add(p);
                if (now != before) m_TriggerLists[now ? ParticleSystemTriggerEventType.Enter : ParticleSystemTriggerEventType.Exit].Add(p);
            }
            m_Inside = inside;
            if (m_TriggerLists[ParticleSystemTriggerEventType.Inside].Count + m_TriggerLists[ParticleSystemTriggerEventType.Exit].Count > 0)
                Send(gameObject, "OnParticleTrigger", null);
        }

        void Collisions()
        {
            foreach (Collider2D c in Physics2D.All().Where(c => !c.isTrigger && c.gameObject != gameObject).ToArray())
            {
                if (!m_Particles.Any(p => c.OverlapPoint(p.position))) continue;
                Send(c.gameObject, "OnParticleCollision", gameObject);
                Send(gameObject, "OnParticleCollision", c.gameObject);
            }
        }

        static void Send(GameObject target, string message, GameObject other)
        {
            foreach (MonoBehaviour b in target.GetComponents<MonoBehaviour>())
            {
                if (!b || !b.isActiveAndEnabled) continue;
                if (other == null) Messages.Call(b, message);
                else Messages.Call(b, message, other);
            }
        }
    }
}
