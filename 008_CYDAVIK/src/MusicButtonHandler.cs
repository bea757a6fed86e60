/*
 * Sends music button clicks to the animal page manager.
 */
using UnityEngine;

[ButtonHandlerClass("AnimalMusicButton")]
public class MusicButtonHandler : ButtonHandler
{
	public override void OnButtonClicked(GameObject sender)
	{
		AnimalPageManager.instance.OnMusicButtonClick();
	}
}
