// Stand-in for the Unity engine: UnityEngine.Events (UnityAction, UnityEvent) whose listeners are really called, the persistent
// ones the editor sets (a target's method by name, with an optional constant argument) before the runtime ones.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);
    public delegate void UnityAction<T0, T1, T2>(T0 arg0, T1 arg1, T2 arg2);
    public delegate void UnityAction<T0, T1, T2, T3>(T0 arg0, T1 arg1, T2 arg2, T3 arg3);

    [Serializable]
    public abstract partial class UnityEventBase
    {
        private readonly List<Delegate> m_Calls = new List<Delegate>();
        /// <summary>The editor's listeners: a target object's method by name, with no argument or a constant one; Instantiate copies them.</summary>
        internal readonly List<(Object target, string method, object argument)> m_PersistentCalls = new List<(Object, string, object)>();

        /// <summary>What the editor's inspector does (UnityEventTools.AddPersistentListener and its argument's field): the art sets it.</summary>
        public void AddPersistentListener(Object target, string method, object argument = null) { m_PersistentCalls.Add((target, method, argument)); }

        /// <summary>
        /// The persistent calls, each on its target while that lives (a method of the argument's kind, else one with none; with no
        /// constant argument, a method taking the event's own argument gets it, as the inspector's dynamic listeners do).
        /// </summary>
        protected void InvokePersistent(object dynamicArgument = null)
        {
            foreach (var (target, method, argument) in m_PersistentCalls.ToArray())
            {
                if (target == null) continue;
                var methods = System.Linq.Enumerable.Where(target.GetType().GetMethods(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public), x => x.Name == method);
                var dynamic = argument == null && dynamicArgument != null ? System.Linq.Enumerable.FirstOrDefault(methods, x => x.GetParameters().Length == 1
                    && x.GetParameters()[0].ParameterType.IsInstanceOfType(dynamicArgument)) : null;
                if (dynamic != null) { dynamic.Invoke(target, new[] { dynamicArgument }); continue; }
                var m = System.Linq.Enumerable.First(methods, x => x.GetParameters().Length == (argument == null ? 0 : 1));
                // A constant written as text (a number, a flag) becomes the parameter's kind, as the inspector's argument field holds it.
                Type kind = argument == null ? null : m.GetParameters()[0].ParameterType;
                m.Invoke(target, argument == null ? new object[0] : new[] { kind.IsInstanceOfType(argument) ? argument
                    : kind.IsEnum ? Enum.Parse(kind, (string)argument) : Convert.ChangeType(argument, kind, System.Globalization.CultureInfo.InvariantCulture) });
            }
        }

        protected void AddCall(Delegate call) { if (call != null) m_Calls.Add(call); }
        protected void RemoveCall(Delegate call) { m_Calls.RemoveAll(c => c.Equals(call)); }
        protected Delegate[] Calls() { return m_Calls.ToArray(); }

        public void RemoveAllListeners() { m_Calls.Clear(); }
        /// <summary>The persistent ones, and the ones the code adds, which play that part where no prefab wires listeners.</summary>
        public int GetPersistentEventCount() { return m_PersistentCalls.Count + m_Calls.Count; }
    }

    [Serializable]
    public partial class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) { AddCall(call); }
        public void RemoveListener(UnityAction call) { RemoveCall(call); }
        public void Invoke() { InvokePersistent(); foreach (UnityAction c in Calls()) c(); }
    }

    [Serializable]
    public partial class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) { AddCall(call); }
        public void RemoveListener(UnityAction<T0> call) { RemoveCall(call); }
        public void Invoke(T0 arg0) { InvokePersistent(arg0); foreach (UnityAction<T0> c in Calls()) c(arg0); }
    }

    [Serializable]
    public partial class UnityEvent<T0, T1> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1> call) { AddCall(call); }
        public void RemoveListener(UnityAction<T0, T1> call) { RemoveCall(call); }
        public void Invoke(T0 arg0, T1 arg1) { InvokePersistent(); foreach (UnityAction<T0, T1> c in Calls()) c(arg0, arg1); }
    }

    [Serializable]
    public partial class UnityEvent<T0, T1, T2> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1, T2> call) { AddCall(call); }
        public void RemoveListener(UnityAction<T0, T1, T2> call) { RemoveCall(call); }
        public void Invoke(T0 arg0, T1 arg1, T2 arg2) { InvokePersistent(); foreach (UnityAction<T0, T1, T2> c in Calls()) c(arg0, arg1, arg2); }
    }

    [Serializable]
    public partial class UnityEvent<T0, T1, T2, T3> : UnityEventBase
    {
        public void AddListener(UnityAction<T0, T1, T2, T3> call) { AddCall(call); }
        public void RemoveListener(UnityAction<T0, T1, T2, T3> call) { RemoveCall(call); }
        public void Invoke(T0 arg0, T1 arg1, T2 arg2, T3 arg3) { InvokePersistent(); foreach (UnityAction<T0, T1, T2, T3> c in Calls()) c(arg0, arg1, arg2, arg3); }
    }
}
