using System;
using System.Collections.Generic;
using UnityEngine;

namespace CYDAVIK.Core.V1.Frameworks.Serialization
{
    /// <summary>
    /// Tells which member types are saved through a CustomTypeConverter: Color, Vector2, Vector3,
    /// Rect, Point and List of simple values.
    /// </summary>
    public static class CustomTypeDescriptor
    {
        private static readonly Dictionary<Type, CustomTypeConverter> s_converters = new Dictionary<Type, CustomTypeConverter>();

        /// <summary>
        /// Null for types saved as plain text.
        /// </summary>
        public static CustomTypeConverter GetCustomConverter(Type type)
        {
            CustomTypeConverter converter;
            if (!s_converters.TryGetValue(type, out converter))
            {
                converter = IsConverted(type) ? new CustomTypeConverter(type) : null;
                s_converters[type] = converter;
            }
            return converter;
        }

        private static bool IsConverted(Type type)
        {
            if (type == typeof(Color) || type == typeof(Vector2) || type == typeof(Vector3) || type == typeof(Rect) || type == typeof(Point))
            {
                return true;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var itemType = type.GetGenericArguments()[0];
                return itemType.IsPrimitive || itemType == typeof(string);
            }
            return false;
        }
    }
}
