using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using CYDAVIK.Core.V1.Frameworks.MonoMVC;
using UnityEngine;

namespace CYDAVIK.Core.V1.Frameworks.Serialization
{
    /// <summary>
    /// Base of the document loaders: finds the document folder, creates objects by type name and
    /// sets member values from their saved text.
    /// </summary>
    public abstract class LoadingStrategy
    {
        protected DocumentFolderType documentFolderType;

        /// <summary>
        /// The folder of the document being loaded, relative to the folder type's root.
        /// </summary>
        protected string documentPath;

        protected LoadingStrategy()
        {
        }

        public abstract SerializableObject LoadObjectInFolder(DocumentFolderType documentFolderType, string modelName, string subFolderName,
            string documentName, ref string errorMessage, Type recomendedType);

        /// <summary>
        /// Sets documentPath to modelName/subFolderName/documentName, skipping empty parts.
        /// </summary>
        protected void InitCurentDocPath(DocumentFolderType documentFolderType, string modelName, string subFolderName, string documentName)
        {
            this.documentFolderType = documentFolderType;
            documentPath = string.Empty;
            foreach (var part in new[] { modelName, subFolderName, documentName })
            {
                if (!string.IsNullOrEmpty(part))
                {
                    documentPath = Path.Combine(documentPath, part);
                }
            }
        }

        /// <summary>
        /// Creates the object whose type is named by the tag, in the given namespace when there is
        /// one; null (logged) when no such serializable type exists.
        /// </summary>
        protected SerializableObject CreateObjectByTagName(string tagName, string nameSpace)
        {
            var fullName = string.IsNullOrEmpty(nameSpace) ? tagName : nameSpace + "." + tagName;
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                var type = assembly.GetType(fullName);
                if (type != null && typeof(SerializableObject).IsAssignableFrom(type) && !type.IsAbstract)
                {
                    return (SerializableObject)Activator.CreateInstance(type);
                }
            }
            Debug.LogError("Can not create object with type name " + fullName);
            return null;
        }

        protected void SetValueFromField(SerializableObject obj, FieldInfo fieldInfo, string name, string value)
        {
            fieldInfo.SetValue(obj, ConvertValue(fieldInfo.FieldType, value));
        }

        protected void SetValueFromProperty(SerializableObject obj, PropertyInfo propertyInfo, string name, string value)
        {
            if (!propertyInfo.CanWrite)
            {
                Debug.LogError("Property " + name + " of " + obj.GetType().Name + " can not be set");
                return;
            }
            propertyInfo.SetValue(obj, ConvertValue(propertyInfo.PropertyType, value), null);
        }

        /// <summary>
        /// Turns saved text into a member value: a texture is loaded from the document folder by
        /// name, enums by name, registered types through their converter, the rest invariantly.
        /// </summary>
        protected object ConvertValue(Type type, string value)
        {
            if (type == typeof(string))
            {
                return value;
            }
            if (type == typeof(Texture2D))
            {
                return FileSystem.instance.LoadTextureForCurrentDocument(documentFolderType, documentPath, value);
            }
            if (type.IsEnum)
            {
                return Enum.Parse(type, value);
            }
            var converter = CustomTypeDescriptor.GetCustomConverter(type);
            if (converter != null)
            {
                return converter.ConvertFrom(null, CultureInfo.InvariantCulture, value);
            }
            return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
        }
    }
}
