using System;

namespace CYDAVIK.Core.V1.Frameworks.MonoMVC
{
    /// <summary>
    /// Marks a method of a BindedObject as the click handler of the buttons with this object name.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public class BindedHandlerForButton : Attribute
    {
        public BindedHandlerForButton(string buttonName)
        {
            this.buttonName = buttonName;
        }

        public string buttonName { get; private set; }
    }
}
