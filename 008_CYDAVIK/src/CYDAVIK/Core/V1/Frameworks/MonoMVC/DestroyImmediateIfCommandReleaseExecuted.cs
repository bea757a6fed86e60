using System;

namespace CYDAVIK.Core.V1.Frameworks.MonoMVC
{
    /// <summary>
    /// The engine object in this member is destroyed when its command is released while executed,
    /// because nothing can undo the command any more.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public class DestroyImmediateIfCommandReleaseExecuted : Attribute
    {
    }
}
