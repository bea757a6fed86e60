// Stand-in for SRDebugger and SRF: the debug panel service (its visibility kept, and the options the open panel offers), the
// init prefab's component (it opens the panel on a shake of the device), the service locator, and the SRF helper extensions the project calls.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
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

        /// <summary>
        /// The open panel's options (stand-in: a plain list): SROptions.Current's public properties (a field to read and type in) and
        /// its public methods without parameters (a button), by category and sort order, each under its display name; none while closed.
        /// </summary>
        public List<MemberInfo> Options
        {
            get
            {
                if (!IsDebugPanelVisible) return new List<MemberInfo>();
                const BindingFlags shown = BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly;
                return typeof(SROptions).GetProperties(shown).Where(p => p.CanRead).Cast<MemberInfo>()
                    .Concat(typeof(SROptions).GetMethods(shown).Where(m => !m.IsSpecialName && m.ReturnType == typeof(void) && m.GetParameters().Length == 0))
                    .OrderBy(m => m.GetCustomAttribute<CategoryAttribute>()?.Category ?? "Default", StringComparer.Ordinal)
                    .ThenBy(m => m.GetCustomAttribute<SROptions.SortAttribute>()?.SortPriority ?? 0).ToList();
            }
        }

        /// <summary>An option's label: its display name, else its member name.</summary>
        public static string Label(MemberInfo option) => option.GetCustomAttribute<SROptions.DisplayNameAttribute>()?.Name ?? option.Name;

        /// <summary>The user picks the option of that label on the open panel: a method runs; a property takes the typed value.</summary>
        public void Choose(string label, string typed = null)
        {
            MemberInfo option = Options.FirstOrDefault(o => Label(o) == label);
            if (option == null) throw new InvalidOperationException("The open debug panel offers no option \"" + label + "\"");
            if (option is MethodInfo method) method.Invoke(SROptions.Current, null);
            else
            {
                var property = (PropertyInfo)option;
                property.SetValue(SROptions.Current, Convert.ChangeType(typed, property.PropertyType, CultureInfo.InvariantCulture));
            }
        }
    }
}

namespace SRDebugger
{
    /// <summary>The component of the SRDebugger.Init prefab: keeps its object across scenes and opens the panel on a shake (about 2 g).</summary>
    public class SRDebuggerInit : MonoBehaviour
    {
        void Awake() { DontDestroyOnLoad(gameObject); }

        void Update()
        {
            if (Input.acceleration.sqrMagnitude >= 3.6f && !SRDebug.Instance.IsDebugPanelVisible)
                SRDebug.Instance.ShowDebugPanel();
        }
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
