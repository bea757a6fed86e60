/*
 * Registered as a button handler whose click does nothing.
 */
using UnityEngine;
using CYDAVIK.Pages.V1;
using CYDAVIK.UI.V1;
using CYDAVIK.Core.Synapse.V1;

[ButtonHandlerClass("ReplayByClick")]
public class ReplayByClickHandler : ButtonHandler
{
    public override void OnButtonClicked(GameObject sender)
    {
    }
}
