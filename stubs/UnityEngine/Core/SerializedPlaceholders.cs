// Stand-in for the Unity engine: the references a scene or prefab would have filled in. When a component is added, each null
// serialized field of an engine object type gets a blank placeholder (one place for the whole stand-in).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static partial class SerializedPlaceholders
    {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        const int MaxDepth = 3;
        static readonly List<Type> s_Chain = new List<Type>();

        /// <summary>Optional: another stand-in file may narrow which fields get placeholders, or finish a placeholder.</summary>
        static partial void Skip(Component c, ref Func<FieldInfo, bool> skip);
        static partial void Made(Component c);

        internal static void Fill(Component c)
        {
            Type ct = c.GetType();
            if (ObjectCloner.IsEngineType(ct) || s_Chain.Contains(ct) || s_Chain.Count >= MaxDepth) return;
            Func<FieldInfo, bool> skip = null;
            Skip(c, ref skip);
            s_Chain.Add(ct);
            try
            {
                for (Type t = ct; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
                {
                    if (ObjectCloner.IsEngineType(t)) break;
                    foreach (FieldInfo f in t.GetFields(Fields))
                    {
                        if (!ObjectCloner.IsSerialized(f) || f.GetValue(c) != null || skip != null && skip(f)) continue;
                        object v = Make(f.FieldType, f.Name, c);
                        if (v != null) f.SetValue(c, v);
                    }
                }
            }
            finally { s_Chain.Remove(ct); }
        }

        static bool IsObjectType(Type t) => typeof(Object).IsAssignableFrom(t);

        static object Make(Type ft, string fieldName, Component owner)
        {
            if (ft.IsArray) return Array.CreateInstance(ft.GetElementType(), 0);
            if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(ft);
            // A serializable class that takes serialization callbacks: Unity deserializes one and calls its OnAfterDeserialize.
            if (typeof(ISerializationCallbackReceiver).IsAssignableFrom(ft) && !IsObjectType(ft) && !ft.IsAbstract && ft.IsSerializable)
            {
                var r = (ISerializationCallbackReceiver)Activator.CreateInstance(ft, true);
                r.OnAfterDeserialize();
                return r;
            }
            // A serialized event: Unity deserializes one (without listeners where the art sets none).
            if (typeof(Events.UnityEventBase).IsAssignableFrom(ft) && !ft.IsAbstract) return Activator.CreateInstance(ft, true);
            if (!IsObjectType(ft) || ft.IsAbstract || ft.IsInterface || ft.ContainsGenericParameters) return null;
            if (ft == typeof(Object) || ft == typeof(Component) || ft == typeof(Behaviour) || ft == typeof(MonoBehaviour) || ft == typeof(ScriptableObject)) return null;
            if (ft == typeof(GameObject) || typeof(Component).IsAssignableFrom(ft))
            {
                bool rect = ft == typeof(RectTransform) || owner.transform is RectTransform;
                // A child of that name the object already holds (its art) is the reference, else a blank one.
                GameObject child = owner.transform.Find(fieldName)?.gameObject ?? (rect ? new GameObject(fieldName, typeof(RectTransform)) : new GameObject(fieldName));
                child.transform.SetParent(owner.transform, false);
                if (ft == typeof(GameObject)) return child;
                if (typeof(Transform).IsAssignableFrom(ft)) return child.transform;
                Component made = child.GetComponent(ft) ?? child.AddComponent(ft);
                Made(made);
                return made;
            }
            if (ft == typeof(TextAsset)) return null;
            return PlaceholderFactory.Create(ft);
        }
    }

    /// <summary>Blank engine objects (art, ScriptableObjects) for missing resources and serialized fields.</summary>
    internal static partial class PlaceholderFactory
    {
        /// <summary>Optional: another stand-in file may implement this to build a blank of its own art types.</summary>
        static partial void CreateArt(Type type, ref Object result);

        internal static Object Create(Type type)
        {
            Object r = null;
            CreateArt(type, ref r);
            if (r != null) return r;
            if (typeof(ScriptableObject).IsAssignableFrom(type)) return ScriptableObject.CreateInstance(type);
            try { r = (Object)Activator.CreateInstance(type, true); }
            catch (MissingMethodException)
            {
                r = (Object)RuntimeHelpers.GetUninitializedObject(type);
                r.NewIdentity();
            }
            r.name = "";
            return r;
        }
    }
}
