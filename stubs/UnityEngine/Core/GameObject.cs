// Stand-in for the Unity engine: GameObject (components, activation, tags, lookups, messages).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

    public sealed partial class GameObject : Object
    {
        internal readonly List<Component> m_Components = new List<Component>();
        internal Transform m_Transform;
        internal bool m_ActiveSelf = true;
        /// <summary>Part of a prefab asset (built for Resources): in no scene, never active in the hierarchy.</summary>
        internal bool m_IsAsset;
        internal Scene m_Scene;
        string m_Tag = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, new Type[0]) { }
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            m_Scene = SceneManager.SceneForNewObjects;
            m_IsAsset = Resources.s_BuildingPrefab > 0;
            bool rect = components != null && components.Contains(typeof(RectTransform));
            AttachTransform(rect ? new RectTransform() : new Transform());
            if (components != null)
                foreach (Type t in components)
                    if (t != typeof(Transform) && t != typeof(RectTransform)) AddComponent(t);
        }

        /// <summary>Stand-in: a GameObject with no Transform yet (Instantiate fills it).</summary>
        internal GameObject(bool bare) { m_Scene = SceneManager.SceneForNewObjects; m_IsAsset = Resources.s_BuildingPrefab > 0; }

        internal void AttachTransform(Transform t)
        {
            t.m_GameObject = this;
            if (m_Transform != null)
            {
                int i = m_Components.IndexOf(m_Transform);
                t.CopyHierarchyFrom(m_Transform);
                m_Transform.m_Destroyed = true;
                m_Components[i] = t;
            }
            else m_Components.Insert(0, t);
            m_Transform = t;
        }

        public Transform transform => m_Transform;
        public GameObject gameObject => this;
        public Scene scene => m_IsAsset ? default : transform.parent != null ? transform.root.gameObject.m_Scene : m_Scene;
        /// <summary>
        /// Any int is kept in this stub, unlike Unity, which keeps layers in the range 0 to 31 and
        /// logs an error for a value outside it.
        /// </summary>
        public int layer { get; set; }
        /// <summary>
        /// Any string is accepted as a tag in this stub, and null or empty becomes "Untagged";
        /// Unity reports an error for a tag not defined in the project's tag list.
        /// </summary>
        public string tag { get => m_Tag; set => m_Tag = string.IsNullOrEmpty(value) ? "Untagged" : value; }
        /// <summary>
        /// A tag that is not defined only gives false in this stub, unlike Unity, which also logs
        /// an error for it.
        /// </summary>
        public bool CompareTag(string tag) => m_Tag == tag;
        public bool isStatic { get; set; }

        public bool activeSelf => m_ActiveSelf;
        public bool activeInHierarchy => m_ActiveSelf && !m_Destroyed && !m_IsAsset && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        [Obsolete] public bool active { get => activeInHierarchy; set => SetActive(value); }

        public void SetActive(bool value)
        {
            if (m_ActiveSelf == value || m_Destroyed) return;
            ChangeActivation(() => m_ActiveSelf = value);
        }

        /// <summary>Makes a change (activation, re-parenting) and sends Awake/OnEnable/OnDisable where a GameObject's activeInHierarchy changed.</summary>
        internal void ChangeActivation(Action change)
        {
            List<GameObject> tree = new List<GameObject>();
            CollectTree(tree);
            bool[] before = tree.Select(g => g.activeInHierarchy).ToArray();
            change();
            for (int i = 0; i < tree.Count; i++)
            {
                bool now = tree[i].activeInHierarchy;
                if (now == before[i] || !IsAlive(tree[i])) continue;
                foreach (Component c in tree[i].m_Components.ToArray())
                {
                    if (!(c is Behaviour b) || !IsAlive(c) || tree[i].activeInHierarchy != now) continue;
                    if (now) b.OnBecameActive();
                    else b.OnBecameInactive();
                }
            }
        }

        /// <summary>Sends an engine notice (OnTransformParentChanged…) to the awake scripts of this GameObject, and of its children when asked.</summary>
        internal void Notify(string message, bool children)
        {
            if (!activeInHierarchy) return;
            foreach (Component c in m_Components.ToArray())
                if (c is Behaviour b && b.m_Awoken && IsAlive(b)) Messages.Call(b, message);
            if (children) foreach (Transform child in transform.m_Children.ToArray()) child.gameObject.Notify(message, true);
        }

        internal void CollectTree(List<GameObject> list)
        {
            list.Add(this);
            foreach (Transform child in transform.m_Children.ToArray()) child.gameObject.CollectTree(list);
        }

        internal void MoveToScene(Scene s) { m_Scene = s; }

        // ---- Components ----
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type componentType)
        {
            if (m_Destroyed) return null;
            if (componentType == typeof(Transform)) return null;
            if (componentType == typeof(RectTransform))
            {
                if (m_Transform is RectTransform rt) return rt;
                RectTransform r = new RectTransform();
                AttachTransform(r);
                return r;
            }
            if (componentType.IsAbstract || componentType.IsInterface)
            {
                Debug.LogError("Cannot add component of abstract type " + componentType.Name);
                return null;
            }
            foreach (RequireComponent rc in componentType.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (Type req in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
                    if (req != null && GetComponent(req) == null && !req.IsAbstract) AddComponent(req);
            Component c = Component.Create(componentType);
            c.m_GameObject = this;
            m_Components.Add(c);
            SerializedPlaceholders.Fill(c);
            if (c is Behaviour b && activeInHierarchy) b.OnBecameActive();
            return c;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type type)
        {
            foreach (Component c in m_Components)
                if (IsAlive(c) && type.IsInstanceOfType(c)) return c;
            return null;
        }
        public Component GetComponent(string type)
        {
            foreach (Component c in m_Components)
                if (IsAlive(c) && (c.GetType().Name == type || c.GetType().FullName == type)) return c;
            return null;
        }
        public bool TryGetComponent<T>(out T component) { component = GetComponent<T>(); return component != null && !(component is Object o && !o); }
        public T[] GetComponents<T>() => GetComponents(typeof(T)).Cast<T>().ToArray();
        public void GetComponents<T>(List<T> results) { results.Clear(); results.AddRange(GetComponents<T>()); }
        public Component[] GetComponents(Type type) => m_Components.Where(c => IsAlive(c) && type.IsInstanceOfType(c)).ToArray();

        public T GetComponentInChildren<T>() => (T)(object)GetComponentInChildren(typeof(T), false);
        public T GetComponentInChildren<T>(bool includeInactive) => (T)(object)GetComponentInChildren(typeof(T), includeInactive);
        public Component GetComponentInChildren(Type type) => GetComponentInChildren(type, false);
        public Component GetComponentInChildren(Type type, bool includeInactive) => ComponentsInChildren(type, includeInactive).FirstOrDefault();
        public T[] GetComponentsInChildren<T>() => ComponentsInChildren(typeof(T), false).Cast<T>().ToArray();
        public T[] GetComponentsInChildren<T>(bool includeInactive) => ComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray();
        public void GetComponentsInChildren<T>(List<T> results) { results.Clear(); results.AddRange(GetComponentsInChildren<T>()); }
        public void GetComponentsInChildren<T>(bool includeInactive, List<T> results) { results.Clear(); results.AddRange(GetComponentsInChildren<T>(includeInactive)); }
        public Component[] GetComponentsInChildren(Type type) => ComponentsInChildren(type, false).ToArray();
        public Component[] GetComponentsInChildren(Type type, bool includeInactive) => ComponentsInChildren(type, includeInactive).ToArray();

        public T GetComponentInParent<T>() => (T)(object)GetComponentInParent(typeof(T));
        public T GetComponentInParent<T>(bool includeInactive) => (T)(object)ComponentsInParent(typeof(T), includeInactive).FirstOrDefault();
        public Component GetComponentInParent(Type type) => ComponentsInParent(type, false).FirstOrDefault();
        public T[] GetComponentsInParent<T>() => ComponentsInParent(typeof(T), false).Cast<T>().ToArray();
        public T[] GetComponentsInParent<T>(bool includeInactive) => ComponentsInParent(typeof(T), includeInactive).Cast<T>().ToArray();
        public void GetComponentsInParent<T>(bool includeInactive, List<T> results) { results.Clear(); results.AddRange(GetComponentsInParent<T>(includeInactive)); }
        public Component[] GetComponentsInParent(Type type) => ComponentsInParent(type, false).ToArray();
        public Component[] GetComponentsInParent(Type type, bool includeInactive) => ComponentsInParent(type, includeInactive).ToArray();

        internal IEnumerable<Component> ComponentsInChildren(Type type, bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) yield break;
            foreach (Component c in GetComponents(type)) yield return c;
            foreach (Transform child in transform.m_Children.ToArray())
                foreach (Component c in child.gameObject.ComponentsInChildren(type, includeInactive)) yield return c;
        }
        internal IEnumerable<Component> ComponentsInParent(Type type, bool includeInactive)
        {
            for (Transform t = transform; t != null; t = t.parent)
                if (includeInactive || t.gameObject.activeInHierarchy)
                    foreach (Component c in t.gameObject.GetComponents(type)) yield return c;
        }

        // ---- Static lookups ----
        public static GameObject Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            if (name.Contains("/"))
            {
                bool rooted = name.StartsWith("/");
                string path = name.TrimStart('/');
                string first = path.Split('/')[0], rest = path.Substring(first.Length).TrimStart('/');
                foreach (GameObject go in Registry.AllGameObjects())
                {
                    if (go.name != first || !go.activeInHierarchy || (rooted && go.transform.parent != null)) continue;
                    Transform t = rest.Length == 0 ? go.transform : go.transform.Find(rest);
                    if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                }
                return null;
            }
            foreach (GameObject go in Registry.AllGameObjects())
                if (IsAlive(go) && go.name == name && go.activeInHierarchy) return go;
            return null;
        }
        public static GameObject FindWithTag(string tag) => FindGameObjectWithTag(tag);
        public static GameObject FindGameObjectWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();
        public static GameObject[] FindGameObjectsWithTag(string tag) => Registry.AllGameObjects().Where(g => IsAlive(g) && g.activeInHierarchy && g.m_Tag == tag).ToArray();

        /// <summary>
        /// The object gets only its Transform and the primitive's name in this stub, unlike Unity,
        /// which also adds a mesh filter, a renderer and a collider.
        /// </summary>
        public static GameObject CreatePrimitive(PrimitiveType type) => new GameObject(type.ToString());

        // ---- Messages ----
        public void SendMessage(string methodName) => SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, object value) => SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = false;
            foreach (Component c in m_Components.ToArray())
                if (c is MonoBehaviour mb && IsAlive(mb)) received |= Messages.Send(mb, methodName, value);
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }
        public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            // The options argument is ignored in this stub, so no error is logged even under
            // RequireReceiver, unlike Unity, which logs one when no script up the chain has the
            // method.
            for (Transform t = transform; t != null; t = t.parent) t.gameObject.SendMessage(methodName, value, SendMessageOptions.DontRequireReceiver);
        }
        public void BroadcastMessage(string methodName) => BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver);
        public void BroadcastMessage(string methodName, object parameter) => BroadcastMessage(methodName, parameter, SendMessageOptions.RequireReceiver);
        public void BroadcastMessage(string methodName, SendMessageOptions options) => BroadcastMessage(methodName, null, options);
        public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
        {
            // The options argument is ignored in this stub, so no error is logged even under
            // RequireReceiver, unlike Unity, which logs one when no script in the hierarchy has
            // the method.
            if (!activeInHierarchy) return;
            SendMessage(methodName, parameter, SendMessageOptions.DontRequireReceiver);
            foreach (Transform child in transform.m_Children.ToArray()) child.gameObject.BroadcastMessage(methodName, parameter, SendMessageOptions.DontRequireReceiver);
        }

        internal override void DestroyNow()
        {
            if (m_Destroyed) return;
            // As in Unity, an object's own components get OnDestroy before its children's (their children are still there).
            bool wasActive = activeInHierarchy;
            foreach (Component c in m_Components.ToArray().Reverse())
                if (!(c is Transform) && IsAlive(c)) c.DestroyComponent(wasActive);
            foreach (Transform child in transform.m_Children.ToArray()) child.gameObject.DestroyNow();
            if (IsAlive(transform)) transform.DestroyComponent(wasActive);
            if (transform.parent != null) transform.parent.m_Children.Remove(transform);
            base.DestroyNow();
        }
    }

    public enum PrimitiveType { Sphere, Capsule, Cylinder, Cube, Plane, Quad }
}
