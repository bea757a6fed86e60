/*
 * Fills members marked with InjectAttribute from the container. For each class from the object's
 * own type up to, but not including, object, it resolves every marked field and then every marked
 * property that has a setter, using the member's type and the attribute's Category.
 * InjectGameObject applies the same to the MonoBehaviours of one object or of its whole hierarchy.
 */
using System;
using System.Reflection;
using CYDAVIK.KrakenIoc.Core.V1.Interfaces;
using UnityEngine;

namespace CYDAVIK.KrakenIoc.Core.V1
{
    /// <summary>
    /// Sets every [Inject] field and property of an object from its container, walking up the
    /// class chain so that private members of base classes are filled too.
    /// </summary>
    public class Injector : IInjector
    {
        /// <summary>
        /// DeclaredOnly makes each class report only its own members. Walking BaseType therefore
        /// visits every member once and reaches private members of base classes, which one lookup
        /// on the derived type would not return.
        /// </summary>
        private const BindingFlags MemberFlags = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        private readonly IContainer _container;

        public Injector(IContainer container)
        {
            _container = container;
        }

        public void Inject(object target)
        {
            // A null target is ignored.
            if (target == null)
            {
                return;
            }

            for (Type type = target.GetType(); type != null && type != typeof(object); type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(MemberFlags))
                {
                    InjectAttribute attribute = (InjectAttribute) Attribute.GetCustomAttribute(field, typeof(InjectAttribute));
                    if (attribute != null)
                    {
                        field.SetValue(target, _container.Resolve(field.FieldType, attribute.Category));
                    }
                }

                foreach (PropertyInfo property in type.GetProperties(MemberFlags))
                {
                    InjectAttribute attribute = (InjectAttribute) Attribute.GetCustomAttribute(property, typeof(InjectAttribute));
                    // GetSetMethod(true) also accepts a private setter; properties without any
                    // setter are skipped silently.
                    if (attribute != null && property.GetSetMethod(true) != null)
                    {
                        property.SetValue(target, _container.Resolve(property.PropertyType, attribute.Category), null);
                    }
                }
            }
        }

        public void InjectGameObject(GameObject gameObject, bool recurseChildren = false)
        {
            // Passing true includes inactive children.
            MonoBehaviour[] behaviours = recurseChildren
                ? gameObject.GetComponentsInChildren<MonoBehaviour>(true)
                : gameObject.GetComponents<MonoBehaviour>();

            foreach (MonoBehaviour behaviour in behaviours)
            {
                Inject(behaviour);
            }
        }
    }
}
