// Stand-in for the Unity engine (assessments and parent dashboard): what a component the app adds gets, and a placeholder button's image.
using System;
using System.Diagnostics;
using System.Reflection;
using UnityEngine.UI;

namespace UnityEngine
{
    internal static partial class SerializedPlaceholders
    {
        /// <summary>
        /// A component the app's own code (or another stand-in) adds at run time stands for one its prefab held only in the fields
        /// the code marks [SerializeField]; its public fields stay as the code leaves them (runtime state, such as a container it makes).
        /// Its references to engine objects stay empty, as in Unity (no prefab filled them in).
        /// </summary>
        static partial void Skip(Component c, ref Func<FieldInfo, bool> skip)
        {
            foreach (StackFrame frame in new StackTrace(false).GetFrames())
            {
                Type t = frame.GetMethod()?.DeclaringType;
                if (t == null || t.Namespace != null && (t.Namespace.StartsWith("UnityEngine") || t.Namespace == "TMPro")) continue;
                if (t.Assembly == typeof(GameObject).Assembly) skip = f => !f.IsDefined(typeof(SerializeField), false) || typeof(Object).IsAssignableFrom(f.FieldType);
                return;
            }
        }

        /// <summary>A button made for an empty field shows an image, as one made in the editor does (its target graphic).</summary>
        static partial void Made(Component c)
        {
            if (c is Button b && b.targetGraphic == null) b.targetGraphic = c.GetComponent<Image>() ?? c.gameObject.AddComponent<Image>();
        }
    }
}
