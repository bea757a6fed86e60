/*
 * Logs a marker, then asks the animal page manager to move to the next animal.
 */
using UnityEngine;

[ButtonHandlerClass("ForwardArrowButton")]
public class NextAnimalButtonHandler : ButtonHandler
{
    public override void OnButtonClicked(GameObject sender)
    {
        Debug.Log(">>>>>>>>>>>>");
        AnimalPageManager.instance.OnNextAnimalButtonClick();
    }
}
