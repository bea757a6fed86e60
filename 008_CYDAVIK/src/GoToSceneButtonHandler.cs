/*
 * A tap requests navigation to the scene named after this button's game object.
 */
using UnityEngine;
using CYDAVIK.Core.Synapse.V1;

[ButtonHandlerClass("GoToScene")]
public class GoToSceneButtonHandler : ButtonHandler
{
    public override void OnButtonClicked(GameObject sender)
    {
        Transmitter.instance.Send<NavigationEventRequestedSC>(new NavigationEventRequestedSC(name));
    }
}
