/*
 * Sends clicks on the art activities button to the animal page manager.
 */
using UnityEngine;

[ButtonHandlerClass("AnimalArtActivitiesButton")]
public class ArtActivitiesButtonHandler : ButtonHandler
{
	public override void OnButtonClicked(GameObject sender)
	{
		AnimalPageManager.instance.OnArtActivitiesButtonClick();
	}
}
