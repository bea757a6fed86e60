/*
 * Extension that returns a type's fields for the given flags plus those found by repeating the
 * lookup on each base class up to, but not including, object. Entries with the same declaring type
 * and name are kept once, in order from most derived to base.
 */
using System.Collections.Generic;
using System.Reflection;


public static class LFExtension
{
    public static FieldInfo[] GetFieldInfosIncludingBaseClasses(this System.Type type, BindingFlags bindingFlags)
    {
        FieldInfo[] fields = type.GetFields(bindingFlags);
        // Direct subclasses of object need no walk.
        if (type.BaseType == typeof(object))
        {
            return fields;
        }
        else
        {
            List<FieldInfo> fieldInfos = new List<FieldInfo>(fields);
            // For Unity components the walk also passes through engine base classes such as
            // MonoBehaviour and Component.
            while (type.BaseType != typeof(object))
            {
                type = type.BaseType;
                fields = type.GetFields(bindingFlags);

                for (int i = 0; i < fields.Length; i++)
                {
                    var hasFieldInfo = false;
                    for (int j = 0; j < fieldInfos.Count; j++)
                    {
                        // Without DeclaredOnly a base's public fields show up again at its level
                        // with the same DeclaringType and name, and are skipped. For example,
                        // Base.f found from Derived is not added a second time when Base is
                        // queried.
                        var thisIsSameField = fieldInfos[j].DeclaringType == fields[i].DeclaringType && fieldInfos[j].Name == fields[i].Name;
                        if( thisIsSameField)
                        {
                            hasFieldInfo = true;
                            break;
                        }
                    }

                    if(!hasFieldInfo)
                    {
                        fieldInfos.Add(fields[i]);
                    }
                }
            }
            return fieldInfos.ToArray();
        }
    }
}
