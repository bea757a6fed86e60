/*
 * Marks a field or property for ViewInjector to fill from a child transform of the view, or from
 * the view's own transform when no path is given.
 */
namespace CYDAVIK.UIServices.V1.Core
{
    using CYDAVIK.UIServices.V1.Interfaces;
    using System;

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class ChildReferenceAttribute : Attribute
    {
        public string TransformPathOrKey;

        public string ContainerCategory;

        public ChildReferenceAttribute(string transformPathOrKey = null, string containerCategory = null)
        {
            this.TransformPathOrKey = transformPathOrKey;
            // Null becomes empty so the category can be passed straight to ViewFactory.Create.
            this.ContainerCategory = containerCategory ?? string.Empty;
        }
    }
}
