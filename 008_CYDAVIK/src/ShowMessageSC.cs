using System;
using System.Collections.Generic;
using CYDAVIK.Core.Synapse.V1;
using UnityEngine;

/// <summary>
/// Opens a message window: the prefab named windowStyle (the default window when null), with
/// controllerType added when the prefab has no Window, given title, message, button labels,
/// images and arguments. The action stack records it; reversing it closes the message windows.
/// </summary>
public class ShowMessageSC : SynapseCommand, ISynapseReversalCommand
{
    public string message;
    public string title;
    public string windowStyle;
    public Action<string> callbackAction;
    public List<string> lables;
    public List<Texture2D> images;
    public Type controllerType;
    public List<object> arguments;
    public bool blockClose;

    /// <summary>
    /// Keeps the window where it is instead of shifting it beside the shell panel.
    /// </summary>
    public bool ignoreShellOffsetX;

    public ShowMessageSC() { }

    public ShowMessageSC(string message, string title = null, string windowStyle = null, Action<string> callbackAction = null,
        List<string> lables = null, List<Texture2D> images = null, Type windowType = null, bool blockClose = false)
    {
        this.message = message;
        this.title = title;
        this.windowStyle = windowStyle;
        this.callbackAction = callbackAction;
        this.lables = lables;
        this.images = images;
        this.controllerType = windowType;
        this.blockClose = blockClose;
    }

    public ShowMessageSC(string message, string title, WindowStyle windowStyle, Action<string> callbackAction = null,
        List<string> lables = null, List<Texture2D> images = null, Type windowType = null, bool blockClose = false)
        : this(message, title, WindowsManager.WindowStyleToPrefabName(windowStyle), callbackAction, lables, images, windowType, blockClose)
    {
    }

    public ShowMessageSC(string windowStyle, Type controllerType, List<object> arguments = null, bool blockClose = false)
    {
        this.windowStyle = windowStyle;
        this.controllerType = controllerType;
        this.arguments = arguments;
        this.blockClose = blockClose;
    }

    public ShowMessageSC(string windowStyle, Type controllerType, Action<string> callbackAction)
    {
        this.windowStyle = windowStyle;
        this.controllerType = controllerType;
        this.callbackAction = callbackAction;
    }

    public void ReverseThisCommand()
    {
        Transmitter.instance.Send(new HideAllMessageWindowsSC());
    }
}
