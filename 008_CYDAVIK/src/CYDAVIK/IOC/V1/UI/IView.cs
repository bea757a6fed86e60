/*
 * Obsolete view contract exposing its GameObject and Transform, an Init call and a Destroyed event
 * for listeners.
 */
using System;
using UnityEngine;

namespace CYDAVIK.IOC.V1.UI
{
    [Obsolete("Relocated to CYDAVIK.UIServices.V1.Interfaces. When transitioning, update all usages within a context.")]
    public interface IView
    {
        event Action Destroyed;

        /// <summary>
        /// The lower-case gameObject and transform match MonoBehaviour's own members, so a Unity
        /// component can implement them without extra code.
        /// </summary>
        GameObject gameObject { get; }
        Transform transform { get; }

        void Init();
    }
}
