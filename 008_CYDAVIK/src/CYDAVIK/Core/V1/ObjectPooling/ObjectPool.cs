/*
 * Keeps two lists per prefab, keyed by the prefab component: inactive instances ready for reuse,
 * and instances handed out. Spawn pops from the first list and records in the second, and
 * RecycleAll moves everything back. GetList creates a list on first use and drops entries whose
 * objects the engine has destroyed, since those compare equal to null.
 */
using System.Collections.Generic;
using UnityEngine;

namespace CYDAVIK.Core.V1.ObjectPooling
{
    /// <summary>
    /// Pools instances of a prefab component: Spawn reuses a recycled (inactive) instance or makes a
    /// new one, RecycleAll deactivates every spawned instance for reuse. Destroyed instances (e.g.
    /// after a scene change) are dropped from the pool.
    /// </summary>
    public static class ObjectPool
    {
        /// <summary>
        /// Both dictionaries are static, so pools outlive scenes. Dead entries leave only through
        /// the null pruning in GetList and GetSpawned.
        /// </summary>
        private static readonly Dictionary<Component, List<Component>> s_pooled = new Dictionary<Component, List<Component>>();
        private static readonly Dictionary<Component, List<Component>> s_spawned = new Dictionary<Component, List<Component>>();

        public static void CreatePool<T>(this T prefab, int initialPoolSize) where T : Component
        {
            List<Component> pooled = GetList(s_pooled, prefab);
            GetList(s_spawned, prefab);
            // Tops the pool up to initialPoolSize. Calling again with a smaller size creates
            // nothing and removes nothing.
            while (pooled.Count < initialPoolSize)
            {
                T obj = Object.Instantiate(prefab);
                obj.gameObject.SetActive(false);
                pooled.Add(obj);
            }
        }

        public static T Spawn<T>(this T prefab) where T : Component
        {
            List<Component> pooled = GetList(s_pooled, prefab);
            T obj = null;
            // Pops from the end. An entry that is not a T gives null from the cast, so it is
            // thrown away and the next one is tried.
            while (obj == null && pooled.Count > 0)
            {
                obj = pooled[pooled.Count - 1] as T;
                pooled.RemoveAt(pooled.Count - 1);
            }
            if (obj == null)
            {
                // The pool is empty, so a new instance is made; Spawn therefore always returns an
                // object.
                obj = Object.Instantiate(prefab);
            }
            obj.gameObject.SetActive(true);
            GetList(s_spawned, prefab).Add(obj);
            return obj;
        }

        public static List<T> GetSpawned<T>(this T prefab) where T : Component
        {
            List<Component> spawned = GetList(s_spawned, prefab);
            // Prunes destroyed instances before casting each to T.
            spawned.RemoveAll(c => c == null);
            return spawned.ConvertAll(c => (T)c);
        }

        public static void RecycleAll<T>(this T prefab) where T : Component
        {
            List<Component> pooled = GetList(s_pooled, prefab);
            // GetSpawned returns a new list, so clearing s_spawned afterwards does not disturb
            // this loop.
            foreach (T obj in GetSpawned(prefab))
            {
                obj.gameObject.SetActive(false);
                pooled.Add(obj);
            }
            // Every spawned instance is now inactive in the pool, so the spawned list is emptied;
            // a second RecycleAll finds nothing to move.
            s_spawned[prefab].Clear();
        }

        private static List<Component> GetList(Dictionary<Component, List<Component>> lists, Component prefab)
        {
            List<Component> list;
            if (!lists.TryGetValue(prefab, out list))
            {
                list = new List<Component>();
                lists[prefab] = list;
            }
            list.RemoveAll(c => c == null);
            return list;
        }
    }
}
