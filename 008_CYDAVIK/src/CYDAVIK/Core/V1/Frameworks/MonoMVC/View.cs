using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine;

namespace CYDAVIK.Core.V1.Frameworks.MonoMVC
{
    /// <summary>
    /// Plays the output commands of the facade in order, over frames: a command waits its tick
    /// frames, then runs on the view and on every IMonoListener of its type in the scene, and the
    /// next one starts once the longest duration they returned has passed.
    /// </summary>
    public class View : MonoBehaviour
    {
        private static View m_instance;

        private readonly Queue<OutputCommand> m_commandQueue = new Queue<OutputCommand>();
        private float m_lastCommandEndTime;
        private int m_waitedTicks;

        /// <summary>
        /// The last view to wake; null once it is destroyed.
        /// </summary>
        public static View instance
        {
            get { return m_instance; }
        }

        private void Awake()
        {
            m_instance = this;
        }

        private void OnDestroy()
        {
            if (m_instance == this)
            {
                m_instance = null;
            }
        }

        public void AddCommands(List<OutputCommand> commands)
        {
            foreach (var command in commands)
            {
                if (command != null)
                {
                    m_commandQueue.Enqueue(command);
                }
            }
        }

        /// <summary>
        /// Drops the commands not played yet.
        /// </summary>
        public void ClearCommandQueue()
        {
            m_commandQueue.Clear();
            m_waitedTicks = 0;
        }

        public bool IsCommandQueueEmptyAndLastCommandFinishPlay()
        {
            return m_commandQueue.Count == 0 && Time.time >= m_lastCommandEndTime;
        }

        private void Update()
        {
            while (m_commandQueue.Count > 0 && Time.time >= m_lastCommandEndTime)
            {
                if (m_waitedTicks < m_commandQueue.Peek().tick)
                {
                    m_waitedTicks++;
                    return;
                }
                m_waitedTicks = 0;
                var duration = Play(m_commandQueue.Dequeue());
                if (duration > 0f)
                {
                    m_lastCommandEndTime = Time.time + duration;
                }
            }
        }

        /// <summary>
        /// Runs the command on this view and on its listeners; returns the longest duration.
        /// </summary>
        private float Play(OutputCommand command)
        {
            var duration = command.ExecuteOnView(this);
            var listenerType = typeof(IMonoListener<>).MakeGenericType(command.GetType());
            var handler = listenerType.GetMethod("HandleOC");
            foreach (var behaviour in FindObjectsOfType<MonoBehaviour>())
            {
                if (behaviour != null && listenerType.IsInstanceOfType(behaviour))
                {
                    try
                    {
                        duration = Math.Max(duration, (float)handler.Invoke(behaviour, new object[] { command }));
                    }
                    catch (TargetInvocationException e)
                    {
                        // As the engine does with a message, a listener that fails is logged and the others still get the command.
                        Debug.LogException(e.InnerException);
                    }
                }
            }
            return duration;
        }
    }
}
