using System;
using System.Collections.Generic;
using CYDAVIK.KrakenIoc.Core.V1.Interfaces;

namespace CYDAVIK.KrakenIoc.Core.V1
{
    /// <summary>
    /// Delivers a command to the listeners of every type the command is (its class, base classes
    /// and interfaces), those of one type in the order they were added. Listeners added or removed while a command
    /// is delivered take effect from the next dispatch.
    /// </summary>
    public class CommandDispatcher : ICommandDispatcher
    {
        private readonly Dictionary<Type, List<KeyValuePair<Delegate, Action<object>>>> _listeners =
            new Dictionary<Type, List<KeyValuePair<Delegate, Action<object>>>>();

        public void Dispatch<T>(T command) where T : ICommand
        {
            if (command == null)
            {
                return;
            }

            List<KeyValuePair<Delegate, Action<object>>> receivers = new List<KeyValuePair<Delegate, Action<object>>>();
            foreach (KeyValuePair<Type, List<KeyValuePair<Delegate, Action<object>>>> entry in _listeners)
            {
                if (entry.Key.IsInstanceOfType(command))
                {
                    receivers.AddRange(entry.Value);
                }
            }

            foreach (KeyValuePair<Delegate, Action<object>> receiver in receivers)
            {
                receiver.Value(command);
            }
        }

        public void AddListener<T>(Action<T> listener) where T : ICommand
        {
            if (listener == null)
            {
                return;
            }
            if (!_listeners.ContainsKey(typeof(T)))
            {
                _listeners.Add(typeof(T), new List<KeyValuePair<Delegate, Action<object>>>());
            }
            _listeners[typeof(T)].Add(new KeyValuePair<Delegate, Action<object>>(listener, command => listener((T) command)));
        }

        public void RemoveListener<T>(Action<T> listener) where T : ICommand
        {
            List<KeyValuePair<Delegate, Action<object>>> listeners;
            if (listener == null || !_listeners.TryGetValue(typeof(T), out listeners))
            {
                return;
            }
            int index = listeners.FindIndex(l => l.Key.Equals(listener));
            if (index >= 0)
            {
                listeners.RemoveAt(index);
            }
        }
    }
}
