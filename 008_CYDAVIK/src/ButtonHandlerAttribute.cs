/*
 * Attributes that tag handler classes and methods with scene object names. BasePage.Awake maps
 * each ButtonHandlerClassAttribute group name to the class carrying it; OnHoverAttribute and
 * OnClickedAttribute share the objectName field of their base.
 */
using System;
using UnityEngine;

public class ButtonHandlerMethodAttribute: Attribute
{
    public string objectName;
    public ButtonHandlerMethodAttribute(string objectName)
    {
        this.objectName = objectName;
    }
}

public class OnHoverAttribute : ButtonHandlerMethodAttribute
{
    public OnHoverAttribute(string objectName) : base(objectName)
    { }
}

public class OnClickedAttribute : ButtonHandlerMethodAttribute
{
    public OnClickedAttribute(string objectName) : base(objectName)
    { }
}

public class ButtonHandlerClassAttribute : Attribute
{
    public string buttonGroupName;
    public ButtonHandlerClassAttribute(string buttonGroupName)
    {
        this.buttonGroupName = buttonGroupName;
    }
}
