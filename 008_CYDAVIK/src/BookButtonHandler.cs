/*
 * Sends book button clicks to the animal page manager.
 */
using UnityEngine;

[ButtonHandlerClass("AnimalBookButton")]
public class BookButtonHandler : ButtonHandler
{
	public override void OnButtonClicked(GameObject sender)
	{
		AnimalPageManager.instance.OnBookButtonClick();
	}
}
