/*
 * Sends games button clicks to the animal page manager.
 */
using UnityEngine;

[ButtonHandlerClass("AnimalGamesButton")]
public class GamesButtonHandler : ButtonHandler
{
	public override void OnButtonClicked(GameObject sender)
	{
		AnimalPageManager.instance.OnGamesButtonClick();
	}
}
