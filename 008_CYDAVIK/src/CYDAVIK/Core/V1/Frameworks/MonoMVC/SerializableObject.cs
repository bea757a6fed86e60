using System;
using System.Reflection;
using UnityEngine;

namespace CYDAVIK.Core.V1.Frameworks.MonoMVC
{
    /// <summary>
    /// Base of every model object the framework saves, loads and binds to views. The loaders set
    /// public fields and properties by name and hand child objects back through Add.
    /// </summary>
    public class SerializableObject
    {
        public SerializableObject()
        {
        }

        public SerializableObject(int id)
        {
            this.id = id;
        }

        public int id { get; set; }

        public string name { get; set; }

        /// <summary>
        /// Id of the view prototype that shows this object (see ProtoViewFactory).
        /// </summary>
        public int protoId { get; set; }

        /// <summary>
        /// Folder whose files the loader reads as extra children of this object.
        /// </summary>
        public string importChild { get; set; }

        /// <summary>
        /// Puts a loaded child into the first empty public field or property of a type that takes
        /// it. Containers override this to keep their children by id.
        /// </summary>
        public virtual void Add(SerializableObject child)
        {
            if (child == null)
            {
                return;
            }
            var type = GetType();
            foreach (var field in type.GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                if (field.FieldType.IsInstanceOfType(child) && field.GetValue(this) == null)
                {
                    field.SetValue(this, child);
                    return;
                }
            }
            foreach (var property in type.GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                if (property.CanRead && property.CanWrite && property.GetIndexParameters().Length == 0
                    && property.PropertyType.IsInstanceOfType(child) && property.GetValue(this, null) == null)
                {
                    property.SetValue(this, child, null);
                    return;
                }
            }
            Debug.LogError("Can not add child " + child.GetType().Name + " to object " + type.Name + ": no free member of that type");
        }

        public override string ToString()
        {
            return string.Format("{0}:{1}", GetType().Name, id);
        }
    }
}
