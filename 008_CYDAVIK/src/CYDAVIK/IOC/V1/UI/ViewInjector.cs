/*
 * Fills a view's attributed fields and properties after the view is created.
 * ChildReferenceAttribute points a member at a descendant transform found by path, and the member
 * receives that GameObject, a component on it, or a child controller built through the view
 * factory. AssetReferenceAttribute loads the member's value from Resources or from an asset bundle
 * through the asset resolver. Before either lookup, the attribute's path or key is replaced by a
 * path from the factory's inject config when one is registered for the view type. Reflection
 * results are cached per runtime view type in static dictionaries that all injector instances
 * share.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

using CYDAVIK.IOC.V1.Assets;

using UnityEngine;

using Object = UnityEngine.Object;

namespace CYDAVIK.IOC.V1.UI
{
    /// <summary>
    /// Marks a member to receive a child of the view. A null or empty path means the view's own
    /// transform. When the member is a controller, the category serves as both the controller
    /// category and the view category.
    /// </summary>
    [AttributeUsage(
            AttributeTargets.Field |
            AttributeTargets.Property)]
    public class ChildReferenceAttribute : Attribute
    {
        public string TransformPathOrKey;
        public string ContainerCategory;

        public ChildReferenceAttribute(string transformPathOrKey = null, string containerCategory = null)
        {
            TransformPathOrKey = transformPathOrKey;
            // Null is stored as empty, and this value is what the factory then receives for both
            // categories.
            ContainerCategory = containerCategory ?? string.Empty;
        }
    }

    /// <summary>
    /// The one-argument constructor loads from Resources and the two-argument one from the named
    /// bundle. Either path or key can be replaced through the factory's inject config.
    /// </summary>
    [AttributeUsage(
            AttributeTargets.Field |
            AttributeTargets.Property)]
    public class AssetReferenceAttribute : Attribute
    {
        public string BundleName;
        public string AssetPathOrKey;
        public string ContainerCategory;
        public AssetReferenceType ReferenceType;

        public AssetReferenceAttribute(string resourcePathOrKey)
        {
            AssetPathOrKey = resourcePathOrKey;
            ReferenceType = AssetReferenceType.Resources;
        }

        public AssetReferenceAttribute(string bundleName, string assetPathOrKey)
        {
            BundleName = bundleName;
            AssetPathOrKey = assetPathOrKey;
            ReferenceType = AssetReferenceType.AssetBundle;
        }
    }

    [Obsolete("Relocated to CYDAVIK.UIServices.V1.Core.ViewInjector. When transitioning, update all usages within a context.")]
    public class ViewInjector : IViewInjector
    {
        private readonly IAssetResolver _assetResolver;

        #region Reflection Caching

        /// <summary>
        /// Holds the attributed fields of each concrete view type, including those declared on base
        /// classes. An entry is filled on the first injection of that type and is never cleared.
        /// </summary>
        private static readonly Dictionary<Type, List<FieldInfo>> CachedFields =
                new Dictionary<Type, List<FieldInfo>>();

        private static readonly Dictionary<Type, List<PropertyInfo>> CachedProperties =
                new Dictionary<Type, List<PropertyInfo>>();

        #endregion

        private ViewInjector(IAssetFactory assetFactory, IAssetResolver assetResolver)
        {
            _assetResolver = assetResolver;
        }

        /// <summary>
        /// Fields are injected before properties, so any property setter runs after the fields are
        /// already assigned.
        /// </summary>
        public void Inject(IViewFactory viewFactory, Type viewType, IView viewObject)
        {
            ReflectInjectFields(viewFactory, viewType, viewObject);
            ReflectInjectProperties(viewFactory, viewType, viewObject);
        }

        /// <summary>
        /// viewType is the type under which inject-config paths are looked up, while the member
        /// list comes from the object's runtime type. The two can differ, for example an interface
        /// view type and its concrete MonoBehaviour.
        /// </summary>
        private void ReflectInjectFields(IViewFactory viewFactory, Type viewType, IView view)
        {
            //cache the fields for faster reflection
            if (!CachedFields.ContainsKey(view.GetType()))
            {
                CachedFields.Add(
                        view.GetType(),
                        FindFieldsRecursive(view.GetType()));
            }

            for (int i = 0, fieldCount = CachedFields[view.GetType()].Count; i < fieldCount; i++)
            {
                var field = CachedFields[view.GetType()][i];

                // Only the first attribute of each kind on a member is used.
                var childReferences = (ChildReferenceAttribute[]) field.GetCustomAttributes(typeof(ChildReferenceAttribute), true);
                if (childReferences.Length > 0)
                {
                    var path = childReferences[0].TransformPathOrKey;
                    // Example: with [ChildReference("Title")] and SetInjectConfig(viewType,
                    // "Title", "Header/Label"), the search uses Header/Label instead of Title.
                    if (viewFactory.HasInjectConfig(viewType, childReferences[0].TransformPathOrKey))
                    {
                        path = viewFactory.GetInjectConfig(viewType, childReferences[0].TransformPathOrKey);
                    }

                    // The three type checks below are independent. A member whose type is an
                    // interface that extends IViewController passes both the second and the third,
                    // and the controller created by the third overwrites the component set by the
                    // second.
                    if (typeof(GameObject).IsAssignableFrom(field.FieldType))
                    {
                        // Transform.Find returns null when no descendant matches the path. The
                        // Unity null check that follows then leaves the field untouched instead of
                        // clearing it.
                        var target = !string.IsNullOrEmpty(path)
                                ? view.transform.Find(path)
                                : view.transform;
                        
                        if (target)
                        {
                            field.SetValue(view, target.gameObject);
                        }
                    }

                    if (typeof(Component).IsAssignableFrom(field.FieldType) || field.FieldType.IsInterface)
                    {
                        var target = !string.IsNullOrEmpty(path)
                                ? view.transform.Find(path)
                                : view.transform;
                        
                        if (target)
                        {
                            // GetComponent with an interface type returns the first attached
                            // component that implements it, or null, and null is stored as well.
                            field.SetValue(view, target.GetComponent(field.FieldType));
                        }
                    }

                    if (typeof(IViewController).IsAssignableFrom(field.FieldType))
                    {
                        var target = !string.IsNullOrEmpty(path)
                                ? view.transform.Find(path)
                                : view.transform;
                        
                        if (target)
                        {
                            // If the field's type has no Link, the factory logs an error and
                            // returns null, and that null is stored in the field.
                            field.SetValue(
                                    view,
                                    viewFactory.Create(field.FieldType, target.gameObject, childReferences[0].ContainerCategory, childReferences[0].ContainerCategory)
                                );
                        }
                    }
                }

                // A member may carry both attributes. The asset reference is applied after the
                // child reference and overwrites it whenever it yields a non-null value.
                var assetReferences = (AssetReferenceAttribute[]) field.GetCustomAttributes(typeof(AssetReferenceAttribute), true);
                if (assetReferences.Length > 0)
                {
                    var path = assetReferences[0].AssetPathOrKey;
                    if (viewFactory.HasInjectConfig(viewType, assetReferences[0].AssetPathOrKey))
                    {
                        path = viewFactory.GetInjectConfig(viewType, assetReferences[0].AssetPathOrKey);
                    }

                    object value = null;

                    // Any other ReferenceType value leaves value null, so nothing is assigned.
                    switch (assetReferences[0].ReferenceType)
                    {
                        case AssetReferenceType.Resources:
                            value = _assetResolver.FromResources(field.FieldType, path);
                            break;
                        case AssetReferenceType.AssetBundle:
                            value = _assetResolver.FromBundle(
                                    field.FieldType,
                                    assetReferences[0].BundleName,
                                    path);
                            break;
                    }

                    // A missing or failed asset leaves the field's existing value in place.
                    if (value != null)
                    {
                        field.SetValue(view, value);
                    }
                }
            }
        }

        /// <summary>
        /// Works like ReflectInjectFields but on properties, with the same path override,
        /// independent type checks and overwrite order. SetValue is called with a null index, which
        /// suits non-indexed properties.
        /// </summary>
        private void ReflectInjectProperties(IViewFactory viewFactory, Type viewType, IView view)
        {
            if (!CachedProperties.ContainsKey(view.GetType()))
            {
                CachedProperties.Add(view.GetType(), FindPropertiesRecursive(view.GetType()));
            }

            for (int i = 0, len = CachedProperties[view.GetType()].Count; i < len; i++)
            {
                var property = CachedProperties[view.GetType()][i];

                var childReferences = (ChildReferenceAttribute[]) property
                        .GetCustomAttributes(typeof(ChildReferenceAttribute), true);
                if (childReferences.Length > 0)
                {
                    var path = childReferences[0].TransformPathOrKey;
                    if (viewFactory.HasInjectConfig(viewType, childReferences[0].TransformPathOrKey))
                    {
                        path = viewFactory.GetInjectConfig(viewType, childReferences[0].TransformPathOrKey);
                    }

                    if (typeof(GameObject).IsAssignableFrom(property.PropertyType))
                    {
                        var target = !string.IsNullOrEmpty(path)
                                ? view.transform.Find(path)
                                : view.transform;
                        
                        if (target)
                        {
                            property.SetValue(view, target.gameObject, null);
                        }
                    }

                    if (typeof(Component).IsAssignableFrom(property.PropertyType) || property.PropertyType.IsInterface)
                    {
                        var target = !string.IsNullOrEmpty(path)
                                ? view.transform.Find(path)
                                : view.transform;

                        if (target)
                        {
                            property.SetValue(view, target.GetComponent(property.PropertyType), null);
                        }
                    }

                    if (typeof(IViewController).IsAssignableFrom(property.PropertyType))
                    {
                        var target = !string.IsNullOrEmpty(path)
                            ? view.transform.Find(path)
                            : view.transform;
                        
                        if (target)
                        {
                            property.SetValue(
                                view,
                                viewFactory.Create(property.PropertyType, target.gameObject, childReferences[0].ContainerCategory, childReferences[0].ContainerCategory),
                                null
                            );
                        }
                    }
                }

                var assetReferences = (AssetReferenceAttribute[]) property
                        .GetCustomAttributes(typeof(AssetReferenceAttribute), true);
                if (assetReferences.Length > 0)
                {
                    var path = assetReferences[0].AssetPathOrKey;
                    if (viewFactory.HasInjectConfig(viewType, assetReferences[0].AssetPathOrKey))
                    {
                        path = viewFactory.GetInjectConfig(viewType, assetReferences[0].AssetPathOrKey);
                    }

                    object value = null;

                    switch (assetReferences[0].ReferenceType)
                    {
                        case AssetReferenceType.Resources:
                            value = _assetResolver.FromResources(property.PropertyType, path);
                            break;
                        case AssetReferenceType.AssetBundle:
                            value = _assetResolver.FromBundle(
                                    property.PropertyType,
                                    assetReferences[0].BundleName,
                                    path);
                            break;
                    }

                    if (value != null)
                    {
                        property.SetValue(view, value, null);
                    }
                }
            }
        }

        /// <summary>
        /// Collects attributed fields declared on the type, then on each base class up to
        /// System.Object, with derived ones first. DeclaredOnly is used at each level because
        /// GetFields on a derived type does not return private fields declared on its bases.
        /// Without walking up the base classes, private attributed fields in a base view would
        /// never be injected.
        /// </summary>
        private static List<FieldInfo> FindFieldsRecursive(Type type)
        {
            var fields = new List<FieldInfo>();

            var typeCache = type.GetFields(BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly);
            for (int i = 0, fieldCount = typeCache.Length; i < fieldCount; i++)
            {
                if (typeCache[i].GetCustomAttributes(typeof(ChildReferenceAttribute), true).Length > 0 ||
                    typeCache[i].GetCustomAttributes(typeof(AssetReferenceAttribute), true).Length > 0)
                {
                    // Contains keeps the same FieldInfo from being added twice when levels are
                    // merged.
                    if (!fields.Contains(typeCache[i]))
                    {
                        fields.Add(typeCache[i]);
                    }
                }
            }

            // Recursion stops at the class whose base is System.Object. For a MonoBehaviour view,
            // this means the walk also passes through Unity's base classes.
            if (type.BaseType != typeof(object))
            {
                var baseTypeFields = FindFieldsRecursive(type.BaseType);
                for (int i = 0, len = baseTypeFields.Count; i < len; i++)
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
        /// Uses the same base-class walk and de-duplication as FindFieldsRecursive, applied to
        /// properties.
        /// </summary>
        private static List<PropertyInfo> FindPropertiesRecursive(Type type)
        {
            var properties = new List<PropertyInfo>();

            var typeCache =
                    type.GetProperties(BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public | BindingFlags.DeclaredOnly);
            for (int i = 0, propCount = typeCache.Length; i < propCount; i++)
            {
                if (typeCache[i].GetCustomAttributes(typeof(ChildReferenceAttribute), true).Length > 0 ||
                    typeCache[i].GetCustomAttributes(typeof(AssetReferenceAttribute), true).Length > 0)
                {
                    if (!properties.Contains(typeCache[i]))
                    {
                        properties.Add(typeCache[i]);
                    }
                }
            }

            if (type.BaseType != typeof(object))
            {
                var baseTypeProperties = FindPropertiesRecursive(type.BaseType);
                for (int i = 0, len = baseTypeProperties.Count; i < len; i++)
                {
                    if (!properties.Contains(baseTypeProperties[i]))
                    {
                        properties.Add(baseTypeProperties[i]);
                    }
                }
            }

            return properties;
        }
    }
}
