using System;
using System.Collections.Generic;
using UnityEngine;

namespace CYDAVIK.Core.Synapse.V1
{
    /// <summary>
    /// The app's message hub. Send hands a command to the listeners added for the command's exact
    /// runtime type (a LoadPageSC does not reach NavigationEventRequestedSC listeners), in the
    /// order they were added. Listeners added during a send wait for the next one; listeners
    /// removed during a send are not called any more. A command that can be reversed is then
    /// passed on to the action stack as a HandleReversableCommandSC.
    /// </summary>
    public class Transmitter : ITransmitter
    {
        private class Listener
        {
            public Delegate callback;
            public Action<SynapseCommand> invoke;
            public bool removed;
        }

        /// <summary>
        /// Exists from the start, before any Awake. A Transmitter built later (the singleton that
        /// CYDAVIKCoreContext binds as ITransmitter) takes this place and shares the listeners
        /// already added, so instance and the bound ITransmitter are the same object.
        /// </summary>
        public static Transmitter instance { get; private set; } = new Transmitter();

        private readonly Dictionary<Type, List<Listener>> m_listeners;

        public Transmitter()
        {
            m_listeners = instance != null ? instance.m_listeners : new Dictionary<Type, List<Listener>>();
            instance = this;
        }

        public void AddListener<T>(Action<T> callback) where T : SynapseCommand
        {
            if (callback == null)
            {
                return;
            }

            List<Listener> list;
            if (!m_listeners.TryGetValue(typeof(T), out list))
            {
                list = new List<Listener>();
                m_listeners.Add(typeof(T), list);
            }

            list.Add(new Listener { callback = callback, invoke = command => callback((T)command) });
        }

        /// <summary>
        /// Removes the latest added listener equal to callback (the same method on the same
        /// object); any other delegate leaves the listeners as they are.
        /// </summary>
        public void RemoveListener<T>(Action<T> callback) where T : SynapseCommand
        {
            List<Listener> list;
            if (callback == null || !m_listeners.TryGetValue(typeof(T), out list))
            {
                return;
            }

            for (int i = list.Count - 1; i >= 0; i--)
            {
                if (list[i].callback.Equals(callback))
                {
                    list[i].removed = true;
                    list.RemoveAt(i);
                    return;
                }
            }
        }

        /// <summary>
        /// A listener that throws is logged and the others still get the command.
        /// </summary>
        public void Send<T>(T command) where T : SynapseCommand
        {
            if (command == null)
            {
                Debug.LogError("Transmitter: cannot send a null command.");
                return;
            }

            List<Listener> list;
            if (m_listeners.TryGetValue(command.GetType(), out list) && list.Count > 0)
            {
                foreach (Listener listener in list.ToArray())
                {
                    if (listener.removed)
                    {
                        continue;
                    }

                    try
                    {
                        listener.invoke(command);
                    }
                    catch (Exception ex)
                    {
                        Debug.LogException(ex);
                    }
                }
            }

            // After the listeners, so the action stack sees what they filled in (for a navigation:
            // the last scene, the original name, m_doNotStack).
            ISynapseReversalCommand reversal = command as ISynapseReversalCommand;
            if (reversal != null)
            {
                Send(new HandleReversableCommandSC(reversal));
            }
        }
    }
}
