/*
 * Sends play/pause clicks to the FactPlayer singleton.
 */
using UnityEngine;

[ButtonHandlerClass("PlayPauseButton")]
public class FactPlayPauseButtonHandler: ButtonHandler
{
	public override void OnButtonClicked(GameObject sender)
	{
		FactPlayer.instance.OnPlayPauseButtonClick();
	}
}
