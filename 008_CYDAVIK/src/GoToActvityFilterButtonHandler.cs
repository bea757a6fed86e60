/*
 * Registered as a button handler whose click does nothing.
 */
using UnityEngine;
using CYDAVIK.Assets.V2;
using CYDAVIK.Pages.V1;
using CYDAVIK.UnityAudio.V1;

[ButtonHandlerClass("GoToActvityFilter")]
public class GoToActvityFilterButtonHandler : ButtonHandler
{
    public override void OnButtonClicked(GameObject sender)
    {
    }
}
