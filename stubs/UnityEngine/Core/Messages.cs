// Stand-in for the Unity engine: finds and calls Unity message methods (Awake, Start, Update, OnDestroy, SendMessage targets…) by reflection.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Reflection;

namespace UnityEngine
{
    internal static class Messages
    {
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly ConcurrentDictionary<(Type, string), MethodInfo> s_NoArg = new ConcurrentDictionary<(Type, string), MethodInfo>();

        /// <summary>The most derived instance method of that name taking no arguments, private ones included, as Unity finds them.</summary>
        internal static MethodInfo Find(Type type, string name)
        {
            return s_NoArg.GetOrAdd((type, name), key =>
            {
                for (Type t = key.Item1; t != null && t != typeof(Object); t = t.BaseType)
                {
                    MethodInfo m = t.GetMethod(key.Item2, Flags, null, Type.EmptyTypes, null);
                    if (m != null && !m.IsGenericMethodDefinition) return m;
                }
                return null;
            });
        }

        internal static bool Has(Object target, string name) => Find(target.GetType(), name) != null;

        /// <summary>Calls a message with no arguments; an exception is logged as Unity does and the loop goes on.</summary>
        internal static void Call(Object target, string name)
        {
            MethodInfo m = Find(target.GetType(), name);
            if (m != null) Invoke(target, m, null);
        }

        internal static object Invoke(Object target, MethodInfo m, object[] args)
        {
            try
            {
                object r = m.Invoke(target, args);
                if (r is IEnumerator routine && target is MonoBehaviour mb && m.ReturnType == typeof(IEnumerator)) mb.StartCoroutine(routine);
                return r;
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e, target); }
            catch (Exception e) when (!(e is OutOfMemoryException)) { Debug.LogException(e, target); }
            return null;
        }

        /// <summary>SendMessage: a method of that name taking no argument or one that fits the value. True when one was found.</summary>
        internal static bool Send(MonoBehaviour target, string name, object value)
        {
            for (Type t = target.GetType(); t != null && t != typeof(Object); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(Flags))
                {
                    if (m.Name != name || m.IsGenericMethodDefinition) continue;
                    ParameterInfo[] ps = m.GetParameters();
                    if (ps.Length == 0) { Invoke(target, m, null); return true; }
                    if (ps.Length == 1 && (value == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(value)))
                    { Invoke(target, m, new[] { value }); return true; }
                }
            }
            return false;
        }

        /// <summary>Calls a one-argument message such as OnApplicationPause(bool).</summary>
        internal static void Call(Object target, string name, object arg)
        {
            for (Type t = target.GetType(); t != null && t != typeof(Object); t = t.BaseType)
            {
                MethodInfo m = t.GetMethod(name, Flags, null, new[] { arg.GetType() }, null);
                if (m != null) { Invoke(target, m, new[] { arg }); return; }
            }
        }
    }
}
