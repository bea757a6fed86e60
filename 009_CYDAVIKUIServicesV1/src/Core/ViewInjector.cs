/*
 * Fills a view's fields and properties marked with ChildReferenceAttribute or
 * AssetReferenceAttribute. A child reference becomes the child GameObject, a component on it, or a
 * controller built by the view factory; an asset reference becomes an object loaded from
 * Resources. Each attribute key is first looked up in the factory's inject config for the bound
 * view type, and a stored path replaces the key when present. Reflection results are cached per
 * runtime type in static dictionaries, so each class is scanned once for the whole program.
 * ViewFactory calls Inject before Init, and building a child controller re-enters Inject for that
 * child's view.
 */
namespace CYDAVIK.UIServices.V1.Core
{
    using CYDAVIK.UIServices.V1.Interfaces;
    using System;
    using System.Collections.Generic;
    using System.Reflection;
    using UnityEngine;

    public class ViewInjector : IViewInjector
    {
        /// <summary>
        /// Keyed by the view's runtime type, which may be a subclass of the bound view type used
        /// for config lookups; only members that carry one of the two attributes are stored.
        /// </summary>
        private static readonly Dictionary<Type, List<FieldInfo>> CachedFields = new Dictionary<Type, List<FieldInfo>>();
        private static readonly Dictionary<Type, List<PropertyInfo>> CachedProperties = new Dictionary<Type, List<PropertyInfo>>();

        public void Inject(IViewFactory viewFactory, Type viewType, IView viewObject)
        {
            // Reflect over fields
            ReflectInjectFields(viewFactory, viewType, viewObject);

            // Reflect over properties
            ReflectInjectProperties(viewFactory, viewType, viewObject);
        }

        private void ReflectInjectFields(IViewFactory viewFactory, Type viewType, IView view)
        {
            // Filled on first use for each runtime type and never cleared.
            if (!CachedFields.ContainsKey(view.GetType()))
            {
                CachedFields.Add(view.GetType(), FindFieldsRecursive(view.GetType()));
            }

            for (int i = 0; i < CachedFields[view.GetType()].Count; i++)
            {
                FieldInfo field = CachedFields[view.GetType()][i];

                // Resolve child references
                ChildReferenceAttribute[] childRefAttribs = (ChildReferenceAttribute[]) field.GetCustomAttributes(typeof(ChildReferenceAttribute), true);
                if (childRefAttribs.Length > 0)
                {
                    // Example: if config maps "close" to "Panel/Close" for the view type, a member
                    // with ChildReference("close") is looked up at Panel/Close; without that
                    // entry, "close" itself is used as the path.
                    string configKey = childRefAttribs[0].TransformPathOrKey;
                    if (viewFactory.HasInjectConfig(viewType, childRefAttribs[0].TransformPathOrKey))
                    {
                        configKey = viewFactory.GetInjectConfig(viewType, childRefAttribs[0].TransformPathOrKey);
                    }

                    // The three type checks are not exclusive: a concrete ViewController subclass
                    // is both a Component and an IViewController, so it first receives
                    // GetComponent's result and is then overwritten with a factory-built
                    // controller; an interface that extends IViewController takes the same two
                    // steps.
                    if (typeof(GameObject).IsAssignableFrom(field.FieldType))
                    {
                        // Transform.Find takes a slash-separated path below this transform; a null
                        // or empty key means the view's own transform, and if nothing is found the
                        // member keeps its value.
                        Transform childTransform = !string.IsNullOrEmpty(configKey) ? view.Transform.Find(configKey) : view.Transform;
                        // Unity's bool conversion is false for null or destroyed transforms.
                        if (childTransform)
                        {
                            field.SetValue(view, childTransform.gameObject);
                        }
                    }

                    if (typeof(Component).IsAssignableFrom(field.FieldType) || field.FieldType.IsInterface)
                    {
                        Transform childTransform = !string.IsNullOrEmpty(configKey)? view.Transform.Find(configKey) : view.Transform;
                        if (childTransform)
                        {
                            // When no matching component exists, GetComponent yields null and that
                            // null is assigned, clearing any earlier value.
                            field.SetValue(view, childTransform.GetComponent(field.FieldType));
                        }
                    }

                    if (typeof(IViewController).IsAssignableFrom(field.FieldType))
                    {
                        Transform childTransform = !string.IsNullOrEmpty(configKey) ? view.Transform.Find(configKey) : view.Transform;
                        if (childTransform)
                        {
                            // The child controller is built on the child GameObject through
                            // ViewFactory.Create, which resolves and injects its view in turn, so
                            // nested references are filled depth-first; an unlinked controller
                            // type assigns null.
                            field.SetValue(view, viewFactory.Create(field.FieldType, childTransform.gameObject, childRefAttribs[0].ContainerCategory, childRefAttribs[0].ContainerCategory));
                        }
                    }
                }

                // Resolve asset references
                AssetReferenceAttribute[] assetRefAttribs = (AssetReferenceAttribute[])field.GetCustomAttributes(typeof(AssetReferenceAttribute), true);
                if (assetRefAttribs.Length > 0)
                {
                    // The key is remapped through the inject config in the same way as for child
                    // references.
                    string configKey = assetRefAttribs[0].AssetPathOrKey;
                    if (viewFactory.HasInjectConfig(viewType, assetRefAttribs[0].AssetPathOrKey))
                    {
                        configKey = viewFactory.GetInjectConfig(viewType, assetRefAttribs[0].AssetPathOrKey);
                    }

                    object resource = null;
                    // Only Resources references load anything here; for any other reference type,
                    // resource stays null.
                    switch (assetRefAttribs[0].ReferenceType)
                    {
                        case AssetReferenceType.Resources:
                            resource = Resources.Load(configKey, field.FieldType);
                            break;
                    }

                    // A missing asset or one of the wrong type leaves the member's current value
                    // in place.
                    if (resource != null)
                    {
                        field.SetValue(view, resource);
                    }
                }
            }
        }

        /// <summary>
        /// Mirrors ReflectInjectFields for properties, using the property type and SetValue with
        /// null index arguments, and keeps its own cache.
        /// </summary>
        private void ReflectInjectProperties(IViewFactory viewFactory, Type viewType, IView view)
        {
            if (!CachedProperties.ContainsKey(view.GetType()))
            {
                CachedProperties.Add(view.GetType(), FindPropertiesRecursive(view.GetType()));
            }

            for (int i = 0; i < CachedProperties[view.GetType()].Count; i++)
            {
                PropertyInfo field = CachedProperties[view.GetType()][i];

                // Resolve child references
                ChildReferenceAttribute[] childRefAttribs = (ChildReferenceAttribute[])field.GetCustomAttributes(typeof(ChildReferenceAttribute), true);
                if (childRefAttribs.Length > 0)
                {
                    string configKey = childRefAttribs[0].TransformPathOrKey;
                    if (viewFactory.HasInjectConfig(viewType, childRefAttribs[0].TransformPathOrKey))
                    {
                        configKey = viewFactory.GetInjectConfig(viewType, childRefAttribs[0].TransformPathOrKey);
                    }

                    if (typeof(GameObject).IsAssignableFrom(field.PropertyType))
                    {
                        Transform childTransform = !string.IsNullOrEmpty(configKey) ? view.Transform.Find(configKey) : view.Transform;
                        if (childTransform)
                        {
                            field.SetValue(view, childTransform.gameObject, null);
                        }
                    }

                    if (typeof(Component).IsAssignableFrom(field.PropertyType) || field.PropertyType.IsInterface)
                    {
                        Transform childTransform = !string.IsNullOrEmpty(configKey) ? view.Transform.Find(configKey) : view.Transform;
                        if (childTransform)
                        {
                            field.SetValue(view, childTransform.GetComponent(field.PropertyType), null);
                        }
                    }

                    if (typeof(IViewController).IsAssignableFrom(field.PropertyType))
                    {
                        Transform childTransform = !string.IsNullOrEmpty(configKey) ? view.Transform.Find(configKey) : view.Transform;
                        if (childTransform)
                        {
                            field.SetValue(view, viewFactory.Create(field.PropertyType, childTransform.gameObject, childRefAttribs[0].ContainerCategory, childRefAttribs[0].ContainerCategory), null);
                        }
                    }
                }

                // Resolve asset references
                AssetReferenceAttribute[] assetRefAttribs = (AssetReferenceAttribute[])field.GetCustomAttributes(typeof(AssetReferenceAttribute), true);
                if (assetRefAttribs.Length > 0)
                {
                    string configKey = assetRefAttribs[0].AssetPathOrKey;
                    if (viewFactory.HasInjectConfig(viewType, assetRefAttribs[0].AssetPathOrKey))
                    {
                        configKey = viewFactory.GetInjectConfig(viewType, assetRefAttribs[0].AssetPathOrKey);
                    }

                    object resource = null;
                    switch (assetRefAttribs[0].ReferenceType)
                    {
                        case AssetReferenceType.Resources:
                            resource = Resources.Load(configKey, field.PropertyType);
                            break;
                    }

                    if (resource != null)
                    {
                        field.SetValue(view, resource, null);
                    }
                }
            }
        }

        /// <summary>
        /// GetFields with DeclaredOnly returns one level at a time; recursing into BaseType picks
        /// up private fields declared in base classes, which a single flattened call would not
        /// return. Derived members come first, and the walk stops at the type whose base is object.
        /// </summary>
        private static List<FieldInfo> FindFieldsRecursive(Type type)
        {
            List<FieldInfo> fields = new List<FieldInfo>();
            FieldInfo[] derivedFields = type.GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly);
            for (int i = 0; i < derivedFields.Length; i++)
            {
                if (derivedFields[i].GetCustomAttributes(typeof(ChildReferenceAttribute), true).Length > 0 ||
                    derivedFields[i].GetCustomAttributes(typeof(AssetReferenceAttribute), true).Length > 0)
                {
                    if (!fields.Contains(derivedFields[i]))
                    {
                        fields.Add(derivedFields[i]);
                    }
                }
            }
            if (type.BaseType != typeof(object))
            {
                List<FieldInfo> baseTypeFields = FindFieldsRecursive(type.BaseType);
                for (int i = 0; i < baseTypeFields.Count; i++)
                {
                    if (!fields.Contains(baseTypeFields[i]))
                    {
                        fields.Add(baseTypeFields[i]);
                    }
                }
            }
            return fields;
        }

        /// <summary>
        /// Applies the same level-by-level walk as FindFieldsRecursive to properties.
        /// </summary>
        private static List<PropertyInfo> FindPropertiesRecursive(Type type)
        {
            List<PropertyInfo> fields = new List<PropertyInfo>();
            PropertyInfo[] derivedFields = type.GetProperties(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly);
            for (int i = 0; i < derivedFields.Length; i++)
            {
                if (derivedFields[i].GetCustomAttributes(typeof(ChildReferenceAttribute), true).Length > 0 ||
                    derivedFields[i].GetCustomAttributes(typeof(AssetReferenceAttribute), true).Length > 0)
                {
                    if (!fields.Contains(derivedFields[i]))
                    {
                        fields.Add(derivedFields[i]);
                    }
                }
            }
            if (type.BaseType != typeof(object))
            {
                List<PropertyInfo> baseTypeFields = FindPropertiesRecursive(type.BaseType);
                for (int i = 0; i < baseTypeFields.Count; i++)
                {
                    if (!fields.Contains(baseTypeFields[i]))
                    {
                        fields.Add(baseTypeFields[i]);
                    }
                }
            }
            return fields;
        }
    }
}
