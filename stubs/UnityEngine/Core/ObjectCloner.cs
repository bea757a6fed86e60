// Stand-in for the Unity engine: what Object.Instantiate does (clones a GameObject with children and components, remapping references into the clone, persistent listeners' targets too).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class ObjectCloner
    {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static Object Clone(Object original, Transform parent, bool worldSpace, Vector3? position, Quaternion? rotation)
        {
            if (ReferenceEquals(original, null) || original.m_Destroyed) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original as GameObject ?? (original as Component)?.gameObject;
            if (src == null)
            {
                Object copy;
                if (original is ScriptableObject)
                {
                    copy = (Object)Activator.CreateInstance(original.GetType(), true);
                    CopyFields(original, copy, new Dictionary<Object, Object>(), typeof(ScriptableObject));
                }
                else { copy = original.InstantiateCopy(); copy.NewIdentity(); }
                copy.name = original.name + "(Clone)";
                return copy;
            }
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            GameObject clone = CloneTree(src, map);
            clone.name = src.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in map)
                if (pair.Key is Component c && !(c is Transform)) CopyFields(c, pair.Value, map, typeof(MonoBehaviour));
            Transform t = clone.transform;
            if (parent != null)
            {
                t.m_Parent = parent;
                parent.m_Children.Add(t);
                if (worldSpace && position == null) { t.position = src.transform.position; t.rotation = src.transform.rotation; }
            }
            else if (position == null && src.transform.m_Parent != null) { t.position = src.transform.position; t.rotation = src.transform.rotation; }
            if (position != null) { t.position = position.Value; t.rotation = rotation.Value; }
            List<GameObject> tree = new List<GameObject>();
            clone.CollectTree(tree);
            foreach (GameObject go in tree)
            {
                if (!go.activeInHierarchy) continue;
                foreach (Component c in go.m_Components.ToArray())
                    if (c is Behaviour b && Object.IsAlive(b) && go.activeInHierarchy) b.OnBecameActive();
            }
            return map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
        {
            GameObject go = new GameObject(true) { name = src.name, layer = src.layer, tag = src.tag };
            go.m_ActiveSelf = src.m_ActiveSelf;
            map[src] = go;
            foreach (Component c in src.m_Components)
            {
                if (!Object.IsAlive(c)) continue;
                Component n;
                if (c is Transform st)
                {
                    Transform nt = st is RectTransform ? new RectTransform() : new Transform();
                    nt.CopyValuesFrom(st);
                    if (st is RectTransform sr) ((RectTransform)nt).CopyRectFrom(sr);
                    go.m_Transform = nt;
                    n = nt;
                }
                else
                {
                    n = Component.Create(c.GetType());
                    if (c is Behaviour b) ((Behaviour)n).m_Enabled = b.m_Enabled;
                }
                n.m_GameObject = go;
                go.m_Components.Add(n);
                map[c] = n;
            }
            foreach (Transform child in src.transform.m_Children)
            {
                if (!Object.IsAlive(child)) continue;
                GameObject cg = CloneTree(child.gameObject, map);
                cg.transform.m_Parent = go.transform;
                go.transform.m_Children.Add(cg.transform);
            }
            return go;
        }

        internal static bool IsEngineType(Type t) => t.Namespace != null && (t.Namespace.StartsWith("UnityEngine") || t.Namespace.StartsWith("TMPro"));

        /// <summary>Fields Unity would serialize: public or [SerializeField], not static, readonly, const or [NonSerialized].</summary>
        internal static bool IsSerialized(FieldInfo f) =>
            !f.IsStatic && !f.IsInitOnly && !f.IsLiteral && !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField), true));

        static void CopyFields(Object src, Object dst, Dictionary<Object, Object> map, Type stopAt)
        {
            for (Type t = src.GetType(); t != null && t != stopAt && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object); t = t.BaseType)
            {
                bool engine = IsEngineType(t);
                foreach (FieldInfo f in t.GetFields(Fields))
                {
                    if (f.IsStatic || f.IsInitOnly || f.IsLiteral || !(engine || IsSerialized(f))) continue;
                    f.SetValue(dst, Remap(f.GetValue(src), map));
                }
            }
        }

        /// <summary>
        /// Objects inside the cloned tree become their clones; arrays and lists are copied; events keep only their persistent calls;
        /// a serializable plain class (an event trigger's entry) is copied, as Unity serializes it by value (to its depth limit of 10).
        /// </summary>
        static object Remap(object value, Dictionary<Object, Object> map, int depth = 0)
        {
            switch (value)
            {
                // A null field stays null in the clone. Unity's serializer instead gives a null
                // field of a plain serializable class a new default instance.
                case null: return null;
                case Object o: return map.TryGetValue(o, out Object m) ? m : o;
                case Array a:
                    Array na = (Array)a.Clone();
                    if (!a.GetType().GetElementType().IsValueType)
                        for (int i = 0; i < na.Length; i++) na.SetValue(Remap(na.GetValue(i), map, depth), i);
                    return na;
            }
            Type type = value.GetType();
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList nl = (IList)Activator.CreateInstance(type);
                foreach (object item in (IList)value) nl.Add(Remap(item, map, depth));
                return nl;
            }
            if (value is Events.UnityEventBase e)
            {
                // The runtime listeners stay behind; the persistent ones come along, their targets inside the tree remapped.
                var copy = (Events.UnityEventBase)Activator.CreateInstance(type, true);
                foreach (var (target, method, argument) in e.m_PersistentCalls)
                    copy.m_PersistentCalls.Add(((Object)Remap(target, map), method, Remap(argument, map)));
                return copy;
            }
            if (type.IsClass && type.IsSerializable && !(value is Delegate) && depth < 10 && !(type.Namespace ?? "").StartsWith("System")
                && type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
            {
                object copy = Activator.CreateInstance(type, true);
                for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                    foreach (FieldInfo f in t.GetFields(Fields))
                        if (IsSerialized(f)) f.SetValue(copy, Remap(f.GetValue(value), map, depth + 1));
                (copy as ISerializationCallbackReceiver)?.OnAfterDeserialize();
                return copy;
            }
            // Any other value is shared by reference between original and clone, so a public
            // Dictionary or a field of a non-serializable class is the same instance in both.
            // Unity does not serialize such fields and leaves whatever the clone's own constructor
            // set.
            return value;
        }
    }
}
