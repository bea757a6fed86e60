/*
 * Asks the animal page manager to move to the previous animal.
 */
using UnityEngine;

[ButtonHandlerClass("BackArrowButton")]
public class PreviousAnimalButtonHandler : ButtonHandler
{
    public override void OnButtonClicked(GameObject sender)
    {
        AnimalPageManager.instance.OnPreviousAnimalButtonClick();
    }
}
