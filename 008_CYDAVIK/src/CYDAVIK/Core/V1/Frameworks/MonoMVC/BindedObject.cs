using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace CYDAVIK.Core.V1.Frameworks.MonoMVC
{
    /// <summary>
    /// A view component bound to a model object and to the buttons below it. A button calls the
    /// handler marked [BindedHandlerForButton(name)] with its object name, or the method named
    /// __binded_handler_button_ plus its object name.
    /// </summary>
    public class BindedObject : MonoBehaviour
    {
        private const string HANDLER_PREFIX = "__binded_handler_button_";
        private const BindingFlags MEMBER_FLAGS = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;

        public int id { get; set; }

        public SerializableObject modelObject { get; private set; }

        /// <summary>
        /// Binds the view to the object: takes its id, and copies each public value whose name and
        /// type match a public member of this view.
        /// </summary>
        public void InitViewByModelObject(SerializableObject obj)
        {
            modelObject = obj;
            id = obj.id;
            var viewType = GetType();
            foreach (var source in obj.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                var target = viewType.GetProperty(source.Name, BindingFlags.Public | BindingFlags.Instance);
                if (target != null && target.DeclaringType.IsSubclassOf(typeof(BindedObject)) && target.CanWrite
                    && source.CanRead && source.GetIndexParameters().Length == 0 && target.PropertyType.IsAssignableFrom(source.PropertyType))
                {
                    target.SetValue(this, source.GetValue(obj, null), null);
                }
            }
        }

        /// <summary>
        /// Fills each empty public component member of this view with that component of the child
        /// object of the same name (case ignored), searched through the whole hierarchy below.
        /// </summary>
        public void InitPropertyBySelfChildObject()
        {
            foreach (var property in GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                if (typeof(Component).IsAssignableFrom(property.PropertyType) && property.CanWrite
                    && property.DeclaringType.IsSubclassOf(typeof(BindedObject)) && (Component)property.GetValue(this, null) == null)
                {
                    var child = FindChild(transform, property.Name);
                    if (child != null)
                    {
                        property.SetValue(this, child.GetComponent(property.PropertyType), null);
                    }
                }
            }
        }

        /// <summary>
        /// Connects the buttons below root (this object when null) to the handlers of handlerOwner
        /// (this view when null). A pressed button becomes the selected object before its handler
        /// runs, as a pointer press selects it.
        /// </summary>
        public void SubcribeButons(Transform root = null, object handlerOwner = null)
        {
            root = root != null ? root : transform;
            var owner = handlerOwner ?? this;
            var handlers = new Dictionary<string, Action>();
            foreach (var method in owner.GetType().GetMethods(MEMBER_FLAGS))
            {
                var names = new List<string>();
                foreach (BindedHandlerForButton attribute in method.GetCustomAttributes(typeof(BindedHandlerForButton), true))
                {
                    names.Add(attribute.buttonName);
                }
                if (method.Name.StartsWith(HANDLER_PREFIX, StringComparison.Ordinal))
                {
                    names.Add(method.Name.Substring(HANDLER_PREFIX.Length));
                }
                if (names.Count > 0 && method.GetParameters().Length == 0 && method.ReturnType == typeof(void))
                {
                    var action = (Action)Delegate.CreateDelegate(typeof(Action), owner, method);
                    foreach (var name in names)
                    {
                        handlers[name] = action;
                    }
                }
            }
            foreach (var button in root.GetComponentsInChildren<Button>(true))
            {
                Action handler;
                if (handlers.TryGetValue(BaseName(button.gameObject.name), out handler))
                {
                    var pressed = button.gameObject;
                    button.onClick.AddListener(() =>
                    {
                        if (EventSystem.current != null)
                        {
                            EventSystem.current.SetSelectedGameObject(pressed);
                        }
                        handler();
                    });
                }
            }
        }

        /// <summary>
        /// The object name without the " (1)" or "(Clone)" that copies get.
        /// </summary>
        private static string BaseName(string objectName)
        {
            var name = objectName.Replace("(Clone)", string.Empty).Trim();
            var bracket = name.LastIndexOf(" (", StringComparison.Ordinal);
            return bracket > 0 && name.EndsWith(")", StringComparison.Ordinal) ? name.Substring(0, bracket) : name;
        }

        private static Transform FindChild(Transform parent, string childName)
        {
            foreach (Transform child in parent)
            {
                if (string.Equals(child.name, childName, StringComparison.OrdinalIgnoreCase))
                {
                    return child;
                }
                var found = FindChild(child, childName);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }
    }
}
