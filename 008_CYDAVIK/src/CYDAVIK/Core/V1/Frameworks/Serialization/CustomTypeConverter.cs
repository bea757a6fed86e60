/*
 * Converts values to and from strings. ConvertTo flattens a value into components through
 * Components and joins them with the separator; ConvertFrom splits the text and rebuilds the type
 * fixed at construction. Numbers are formatted and parsed with the culture passed in, so writing
 * and reading must use the same culture, or a value written as 0,5 will not read back as 0.5.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using UnityEngine;

namespace CYDAVIK.Core.V1.Frameworks.Serialization
{
    /// <summary>
    /// Writes engine structs, grid points and lists of simple values as their components joined
    /// by ';' (a red Color gives "1;0;0;1") and reads them back.
    /// </summary>
    public class CustomTypeConverter : TypeConverter
    {
        private const char SEPARATOR = ';';

        /// <summary>
        /// The target type for ConvertFrom only. ConvertTo looks at the runtime type of the value
        /// it is given.
        /// </summary>
        private readonly Type m_type;

        public CustomTypeConverter(Type type)
        {
            m_type = type;
        }

        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string);
        }

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            return destinationType == typeof(string);
        }

        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            // A value that is none of the known structs is enumerated as it is, so a list holding
            // 2 and 3 becomes "2;3".
            return string.Join(SEPARATOR.ToString(), Components(value).Cast<object>().Select(item => Convert.ToString(item, culture)));
        }

        public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
        {
            var text = (string)value;
            // Null or empty text gives no parts. A list then comes back empty, but reading a
            // struct from it fails with an index error.
            var parts = string.IsNullOrEmpty(text) ? new string[0] : text.Split(SEPARATOR);
            Func<int, float> f = i => float.Parse(parts[i], culture);
            if (m_type == typeof(Color)) return new Color(f(0), f(1), f(2), f(3));
            if (m_type == typeof(Vector2)) return new Vector2(f(0), f(1));
            if (m_type == typeof(Vector3)) return new Vector3(f(0), f(1), f(2));
            if (m_type == typeof(Rect)) return new Rect(f(0), f(1), f(2), f(3));
            if (m_type == typeof(Point)) return new Point(int.Parse(parts[0], culture), int.Parse(parts[1], culture));
            // Any other target type is treated as a generic list: it is created empty and each
            // part is converted to its first generic argument. For example, "1;2" into List<int>
            // gives [1, 2].
            var list = (IList)Activator.CreateInstance(m_type);
            var itemType = m_type.GetGenericArguments()[0];
            foreach (var part in parts)
            {
                list.Add(Convert.ChangeType(part, itemType, culture));
            }
            return list;
        }

        private static IEnumerable Components(object value)
        {
            if (value is Color) { var c = (Color)value; return new object[] { c.r, c.g, c.b, c.a }; }
            if (value is Vector2) { var v = (Vector2)value; return new object[] { v.x, v.y }; }
            if (value is Vector3) { var v = (Vector3)value; return new object[] { v.x, v.y, v.z }; }
            if (value is Rect) { var r = (Rect)value; return new object[] { r.x, r.y, r.width, r.height }; }
            if (value is Point) { var p = (Point)value; return new object[] { p.x, p.y }; }
            // A string value is itself enumerable, so it would be written as its characters joined
            // by ';'.
            return (IEnumerable)value;
        }
    }
}
