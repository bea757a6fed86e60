/*
 * Sends clicks on the facts button to the animal page manager.
 */
using UnityEngine;

[ButtonHandlerClass("AnimalFactsButton")]
public class AnimalFactsButtonHandler : ButtonHandler
{
	public override void OnButtonClicked(GameObject sender)
	{
		AnimalPageManager.instance.OnFactsButtonClick();
	}
}
