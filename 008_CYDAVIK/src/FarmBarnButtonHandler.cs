/*
 * Sends farm barn button clicks to the animal page manager.
 */
using UnityEngine;

[ButtonHandlerClass("FarmBarnButton")]
public class FarmBarnButtonHandler : ButtonHandler
{
	public override void OnButtonClicked(GameObject sender)
	{
		AnimalPageManager.instance.OnFarmBarnButtonClick();
	}
}
