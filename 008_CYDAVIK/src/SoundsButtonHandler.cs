/*
 * Sends sounds button clicks to the animal page manager.
 */
using UnityEngine;

[ButtonHandlerClass("AnimalSoundsButton")]
public class SoundsButtonHandler : ButtonHandler
{
	public override void OnButtonClicked(GameObject sender)
	{
		AnimalPageManager.instance.OnSoundsButtonClick();
	}
}
