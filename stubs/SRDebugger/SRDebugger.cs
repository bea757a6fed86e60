// Stand-in for SRDebugger and SRF: the debug panel service (its visibility kept), the service locator, and the SRF helper extensions the project calls.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SRDebugger.Services
{
    public interface IDebugService
    {
        bool IsDebugPanelVisible { get; }
        void ShowDebugPanel();
        void HideDebugPanel();
        void DestroyDebugPanel();
    }

    /// <summary>The debug panel: shown, hidden or destroyed (a destroyed panel is built again on the next show).</summary>
    public class DebugService : IDebugService
    {
        public bool IsDebugPanelVisible { get; private set; }
        public bool IsDebugPanelCreated { get; private set; }
        public void ShowDebugPanel() { IsDebugPanelCreated = true; IsDebugPanelVisible = true; }
        public void HideDebugPanel() { IsDebugPanelVisible = false; }
        public void DestroyDebugPanel() { IsDebugPanelVisible = false; IsDebugPanelCreated = false; }
    }
}

namespace SRDebugger
{
    public static class SRDebug
    {
        public static Services.IDebugService Instance { get { return SRF.Service.SRServiceManager.GetService<Services.IDebugService>(); } }
    }
}

namespace SRF.Service
{
    /// <summary>Holds one instance per service type; the debug service is made on first request.</summary>
    public static class SRServiceManager
    {
        static readonly Dictionary<Type, object> s_Services = new Dictionary<Type, object>();

        static SRServiceManager() { EngineLoop.Resetting += () => s_Services.Clear(); }

        public static T GetService<T>() where T : class
        {
            object service;
            if (!s_Services.TryGetValue(typeof(T), out service) && typeof(T) == typeof(SRDebugger.Services.IDebugService))
                s_Services[typeof(T)] = service = new SRDebugger.Services.DebugService();
            return service as T;
        }
    }
}

namespace SRF
{
    public static class SRFTransformExtensions
    {
        /// <summary>Destroys every child of the transform.</summary>
        public static void DestroyChildren(this Transform t)
        {
            for (int i = t.childCount - 1; i >= 0; i--)
                UnityEngine.Object.Destroy(t.GetChild(i).gameObject);
        }
    }
}
