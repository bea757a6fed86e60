// Stand-in for the Unity engine: UnityEngine.Object (names, instance ids, Instantiate, Destroy, Unity's null semantics, lookups).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    [Flags]
    public enum HideFlags { None = 0, HideInHierarchy = 1, HideInInspector = 2, DontSaveInEditor = 4, NotEditable = 8, DontSaveInBuild = 16, DontUnloadUnusedAsset = 32, DontSave = 52, HideAndDontSave = 61 }

    public partial class Object
    {
        static int s_NextId;
        int m_InstanceID = System.Threading.Interlocked.Increment(ref s_NextId);
        internal bool m_Destroyed;
        internal bool m_DestroyPending;
        string m_Name = "";

        public Object() { Registry.Add(this); }

        public string name
        {
            get => this is Component c && !ReferenceEquals(c.m_GameObject, null) ? c.m_GameObject.name : m_Name;
            set { if (this is Component c && !ReferenceEquals(c.m_GameObject, null)) c.m_GameObject.name = value; else m_Name = value ?? ""; }
        }
        public HideFlags hideFlags { get; set; }
        public int GetInstanceID() => m_InstanceID;
        public override int GetHashCode() => m_InstanceID;
        public override bool Equals(object other) => other is Object o ? this == o : (other == null && !IsAlive(this));
        public override string ToString() => IsAlive(this) ? name + " (" + GetType().FullName + ")" : "null";

        /// <summary>Not destroyed, and for a component, on a GameObject (one made with new, not AddComponent/Instantiate, is null in Unity).</summary>
        internal static bool IsAlive(Object o) => !ReferenceEquals(o, null) && !o.m_Destroyed && !(o is Component c && ReferenceEquals(c.m_GameObject, null));

        public static bool operator ==(Object x, Object y)
        {
            bool xNull = ReferenceEquals(x, null), yNull = ReferenceEquals(y, null);
            if (xNull && yNull) return true;
            if (yNull) return !IsAlive(x);
            if (xNull) return !IsAlive(y);
            return ReferenceEquals(x, y);
        }
        public static bool operator !=(Object x, Object y) => !(x == y);
        public static implicit operator bool(Object exists) => IsAlive(exists);

        // ---- Instantiate ----
        public static Object Instantiate(Object original) => Instantiate(original, null, false);
        public static Object Instantiate(Object original, Transform parent) => Instantiate(original, parent, false);
        public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace)
        {
            return ObjectCloner.Clone(original, parent, instantiateInWorldSpace, null, null);
        }
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => ObjectCloner.Clone(original, null, true, position, rotation);
        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) => ObjectCloner.Clone(original, parent, true, position, rotation);
        public static T Instantiate<T>(T original) where T : Object => (T)Instantiate((Object)original);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Instantiate((Object)original, parent, false);
        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object => (T)Instantiate((Object)original, parent, worldPositionStays);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Instantiate((Object)original, position, rotation);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object => (T)Instantiate((Object)original, position, rotation, parent);

        /// <summary>Instantiate of an object that is not a GameObject or Component: a field-by-field copy. Engine types holding buffers may override it.</summary>
        internal virtual Object InstantiateCopy() => (Object)MemberwiseClone();
        internal void NewIdentity() { m_InstanceID = System.Threading.Interlocked.Increment(ref s_NextId); m_Destroyed = false; m_DestroyPending = false; Registry.Add(this); }

        // ---- Destroy ----
        public static void Destroy(Object obj) => Destroy(obj, 0f);
        public static void Destroy(Object obj, float t)
        {
            if (!IsAlive(obj)) return;
            EngineLoop.ScheduleDestroy(obj, t);
        }
        public static void DestroyObject(Object obj) => Destroy(obj, 0f);
        public static void DestroyObject(Object obj, float t) => Destroy(obj, t);
        public static void DestroyImmediate(Object obj) => DestroyImmediate(obj, false);
        /// <summary>
        /// allowDestroyingAssets is ignored in this stub, so any live object, asset or not, is
        /// destroyed at once. Unity instead refuses to destroy an asset unless this flag is true,
        /// and logs an error.
        /// </summary>
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
        {
            if (!IsAlive(obj)) return;
            obj.DestroyNow();
        }

        /// <summary>Takes the object out of the world at once (components and children first).</summary>
        internal virtual void DestroyNow()
        {
            m_Destroyed = true;
            Registry.Remove(this);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (!IsAlive(go)) return;
            if (go.transform.parent != null) { Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects."); return; }
            go.MoveToScene(SceneManagement.SceneManager.DontDestroyScene);
        }

        // ---- Lookups ----
        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
        public static T FindObjectOfType<T>(bool includeInactive) where T : Object => (T)FindObjectOfType(typeof(T), includeInactive);
        public static T[] FindObjectsOfType<T>() where T : Object => FindObjectsOfType(typeof(T)).Cast<T>().ToArray();
        public static T[] FindObjectsOfType<T>(bool includeInactive) where T : Object => FindObjectsOfType(typeof(T), includeInactive).Cast<T>().ToArray();
        public static Object FindObjectOfType(Type type) => FindObjectOfType(type, false);
        public static Object FindObjectOfType(Type type, bool includeInactive) => Registry.Find(type, includeInactive, false).FirstOrDefault();
        public static Object[] FindObjectsOfType(Type type) => FindObjectsOfType(type, false);
        public static Object[] FindObjectsOfType(Type type, bool includeInactive) => Registry.Find(type, includeInactive, false).ToArray();
    }

    /// <summary>Stand-in bookkeeping: every live GameObject (in creation order) and every other live object (assets, ScriptableObjects).</summary>
    internal static class Registry
    {
        internal static readonly List<GameObject> GameObjects = new List<GameObject>();
        internal static readonly List<Object> Others = new List<Object>();

        internal static readonly object Lock = new object();

        internal static void Add(Object o)
        {
            lock (Lock)
            {
                if (o is GameObject go) GameObjects.Add(go);
                else if (o is ScriptableObject) Others.Add(o);
            }
        }
        internal static void Remove(Object o)
        {
            lock (Lock)
            {
                if (o is GameObject go) GameObjects.Remove(go);
                else if (o is ScriptableObject) Others.Remove(o);
            }
        }
        internal static GameObject[] AllGameObjects() { lock (Lock) return GameObjects.ToArray(); }

        /// <summary>Live objects of a type: components on GameObjects (active ones unless includeInactive), GameObjects, other objects.</summary>
        internal static IEnumerable<Object> Find(Type type, bool includeInactive, bool all)
        {
            if (type == typeof(GameObject) || type == typeof(Object))
                foreach (GameObject go in AllGameObjects())
                    if (Object.IsAlive(go) && (all || !go.m_IsAsset) && (includeInactive || go.activeInHierarchy)) yield return go;
            if (type != typeof(GameObject))
            {
                foreach (GameObject go in AllGameObjects())
                {
                    if (!Object.IsAlive(go) || (go.m_IsAsset && !all) || !(includeInactive || go.activeInHierarchy)) continue;
                    foreach (Component c in go.m_Components.ToArray())
                        if (Object.IsAlive(c) && type.IsInstanceOfType(c)) yield return c;
                }
                Object[] others; lock (Lock) others = Others.ToArray();
                foreach (Object o in others)
                    if (Object.IsAlive(o) && type.IsInstanceOfType(o)) yield return o;
            }
        }
    }
}
