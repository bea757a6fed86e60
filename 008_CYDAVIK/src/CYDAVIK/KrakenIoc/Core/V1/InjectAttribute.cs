using System;

namespace CYDAVIK.KrakenIoc.Core.V1
{
    /// <summary>
    /// Marks a field or property (public or not, also in a base class) that the container fills.
    /// The category picks a keyed binding, e.g. [Inject("Home")]; null means the plain binding.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class InjectAttribute : Attribute
    {
        public string Category { get; private set; }

        public InjectAttribute()
        {
        }

        public InjectAttribute(string category)
        {
            Category = category;
        }
    }
}
