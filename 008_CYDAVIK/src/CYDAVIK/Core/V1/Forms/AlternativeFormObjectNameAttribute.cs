using System;

namespace CYDAVIK.Core.V1.Forms
{
    /// <summary>
    /// Gives a property another name under which a form finds its object.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public class AlternativeFormObjectNameAttribute : Attribute
    {
        public string Name { get; private set; }

        public AlternativeFormObjectNameAttribute(string name)
        {
            Name = name;
        }
    }
}
